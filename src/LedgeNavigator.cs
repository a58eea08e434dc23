/*
 * Keeps two transforms moving together, this object and bodyNavigator, through its setters. While
 * active, it also places the hand IK targets on this object's pose plus per-hand offsets every
 * frame. myTransform is assigned in Start, so the setters need Start to have run first.
 */
using UnityEngine;

public partial class LedgeNavigator : MonoBehaviour {

    public bool isActive = false;

    [System.Serializable]
    public class ledgeIKOffset
    {
        // ledgeIKOffset.position allows you to move the hands up/down or left/right while it is gripping onto the ledge
        public Vector3 position;
        // ledgeIKOffset.euler allows you to fix rotation problems from the ledgeIK
        public Vector3 eulerAngles;
    }

    [Header("Ik Handlers")]
    public Transform rightHandIK;
    public Transform lefttHandIk;
    public Transform rightFootIK;
    public Transform lefttFootIk;

    [Space(5)]
    [Header("Offset Control")]
    public ledgeIKOffset rightHandOffset;
    public ledgeIKOffset leftHandOffset;

    [Header("Position")]
    [Space(10)]
    public Transform bodyNavigator;
    public Transform myTransform { get; private set; }

    public void Start()
    {
        myTransform = this.transform;
        startScale = myTransform.lossyScale;
    }

    public void SetLocalEuler(Vector3 value)
    {
        myTransform.localEulerAngles = value;

        bodyNavigator.localEulerAngles = value;
    }

    public void SetEuler(Vector3 value)
    {
        myTransform.eulerAngles = value;
        bodyNavigator.eulerAngles = value;
    }

    /// <summary>
    /// Both transforms are reparented, but only this object's local rotation is reset to zero.
    /// </summary>
    public void SetParent(Transform newParent)
    {
        myTransform.SetParent(newParent);
        bodyNavigator.SetParent(newParent);
        myTransform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// The body takes the y and z offsets while keeping its own x. This object keeps its x and gets
    /// zero y and z. Example: with the body at (0.3, 1.2, -0.4), calling (0.5, 0.2) gives body
    /// (0.3, 0.5, 0.2) and this object (x, 0, 0).
    /// </summary>
    public void SetOffsetLedgeNavigator(float yOfffset, float zOffset)
    {
        bodyNavigator.localPosition = new Vector3(bodyNavigator.localPosition.x, yOfffset, zOffset);
        myTransform.localPosition = new Vector3(myTransform.localPosition.x, 0, 0);
    }

    /// <summary>
    /// Here both transforms share the same x; only the body is offset in y and z.
    /// </summary>
    public void SetOffsetLedgeNavigator(float xOffset, float yOfffset, float zOffset)
    {
        bodyNavigator.localPosition = new Vector3(xOffset, yOfffset, zOffset);
        myTransform.localPosition = new Vector3(xOffset, 0, 0);
    }

    public void SetPosition(Vector3 position)
    {
        myTransform.position = position;
        bodyNavigator.position = position;
    }

    /// <summary>
    /// Only the hand targets are driven; the foot IK transforms are left untouched.
    /// </summary>
    public void Update()
    {
        if (isActive)
        {
            UpdateIkHandlers(lefttHandIk, leftHandOffset);
            UpdateIkHandlers(rightHandIK, rightHandOffset);
        }
    }

    private void UpdateIkHandlers(Transform ikTransform, ledgeIKOffset ledgeIKOffset)
    {
        // This forces this object's local rotation back to zero each frame, so its world rotation
        // always matches its parent's.
        if (myTransform.localEulerAngles != Vector3.zero)
        {
            myTransform.localEulerAngles = Vector3.zero;
        }

        // The offset is rotated into this object's frame. An offset of (0, 0.1, 0) moves the hand
        // 0.1 units along this object's up axis.
        ikTransform.position = myTransform.position + (myTransform.rotation * ledgeIKOffset.position);
        // localEulerAngles is zero here, so only the offset's eulerAngles turn the hand.
        ikTransform.rotation = myTransform.rotation * Quaternion.Euler(myTransform.localEulerAngles + ledgeIKOffset.eulerAngles);
    }

    /* Helper methods */
    public void SetActive(bool active)
    {
        isActive = active;
    }
}
