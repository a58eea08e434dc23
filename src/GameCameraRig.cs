/*
 * Runs a third-person camera rig as a singleton. The root follows the target with SmoothDamp, a
 * pivot two levels down turns with the input yaw and pitch, and the main camera sits at an offset
 * that a sphere cast pulls in when walls block it. Control runs follow, rotation, aim-point
 * placement and recoil in whichever of Update, LateUpdate or FixedUpdate matches updateFrame,
 * while the wall check runs every Update. Kick lowers the camera's pitch target, and Invoke timers
 * bring it back.
 */
using System;
using UnityEngine;
using ControlFreak2;
using EZCameraShake;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;

public partial class GameCameraRig : Singleton<GameCameraRig>
{
    /// <summary>
    /// Chooses which Unity callback passes true to Control; the other two pass false.
    /// </summary>
    public enum UpdateFrame
    {
        Update,
        LateUpdate,
        FixedUpdate
    }

    [FoldoutGroup("Global Option")]
    public Transform target;

    [FoldoutGroup("Global Option")]
    public CameraShaker shaker;
    [FoldoutGroup("Global Option")]
    public Transform aimTarget;

    [FoldoutGroup("Global Option")]
    public Transform hitPositionTransform;
    [FoldoutGroup("Global Option")]
    public Camera mainCamera;
    [FoldoutGroup("Global Option")]
    public LayerMask WallLayers;

    [FoldoutGroup("Global Option")]
    public bool raycastAim = true;

    /// <summary>
    /// Multiplies the raw input axes. It switches between the default and aim values as Aim
    /// toggles.
    /// </summary>
    [FoldoutGroup("Global Option")]
    public float sensitivity;

    [FoldoutGroup("Camera State")]
    public CameraPositionState cameraPosition;

    [FoldoutGroup("Camera State")]
    public UpdateFrame updateFrame = UpdateFrame.FixedUpdate;

    [FoldoutGroup("Camera State")]
    public CameraMode cameraMode;

    [FoldoutGroup("Settings")]
    [SerializeField]
    public CameraSettings cameraSettings;

    [SerializeField]
    [FoldoutGroup("Settings")]
    public MovementSettings movement;

    [SerializeField]
    public KickSettings kickSettings;

    [FoldoutGroup("Settings")]
    public LayerMask hitLayer;

    [HideInInspector]
    public bool isActive = false;

    public enum CameraMode
    {
        ThirdPerson
    };

    public enum CameraPositionState
    {
        Right,
        Left,
        Center
    };

    /// <summary>
    /// Child 0 of the rig's root; its own child 0 is the pivot. Both are set in SingletonAwake.
    /// </summary>
    private Transform holderTransform;
    private Transform rotationalPivot;
    private Transform mainCamT;
    private Transform camShaker;

    /// <summary>
    /// Accumulated yaw (newX, wrapped to 0–360) and pitch (newY, clamped), in degrees.
    /// </summary>
    private float newX, newY = 0.0f;


    /// <summary>
    /// Subtracted from the pitch on every control step until EndKick sets it to zero.
    /// </summary>
    private float kickAmount = 0;

    /// <summary>
    /// Target local X angle of the camera in KickControl. It goes negative with each kick, climbs
    /// back through SlowKick, and is reset to 0 by EndKick.
    /// </summary>
    private float kickCount = 0;

    /// <summary>
    /// Follow speed saved at startup, restored by SetCameraSpeed when given a negative value.
    /// </summary>
    private float cacheCameraSpeed = -1;

    private bool isAiming = false;

    private bool hitCollisionEnabled = true;

    /// <summary>
    /// When true, MoveCamUp eases the camera toward a wall hit instead of snapping.
    /// </summary>
    public bool useLerp = false;

    [Serializable]
    public partial class CameraSettings
    {
        /// <summary>
        /// Pitch limits in degrees for newY.
        /// </summary>
        [BoxGroup("Camera Options")]
        public float minClampAngle = -30f;
        [BoxGroup("Camera Options")]
        public float maxClampAngle = 70f;
        /// <summary>
        /// Slerp rate for the pivot, multiplied by deltaTime.
        /// </summary>
        [BoxGroup("Camera Options")]
        public float rotationSpeed = 15f;
        [BoxGroup("Camera Options")]
        public float defaultSensitivity = 1f;
        [BoxGroup("Camera Options")]
        public float aimSensitivity = 1f;
        /// <summary>
        /// Radius of the sphere cast in ProcessCameraPosition.
        /// </summary>
        [BoxGroup("Camera Options")]
        public float maxCheckDist = 0.1f;
        [BoxGroup("Visual Options")]
        public float hidwMeshWhenDistance = 0.5f;
    }

    [Serializable]
    public class MovementSettings
    {
        /// <summary>
        /// Used as the SmoothDamp smooth time after multiplying by deltaTime, so larger values make
        /// the follow slower.
        /// </summary>
        public float movementLerpSpeed = 50f;
        public float offsetLerpSpeed = 10f;
    }

    [Serializable]
    public class KickSettings
    {
        public float cameraAxisLerpSpeed = 10f;
        public float kickAmount = 1f;
        public float reduceKickWaitTime = 0.05f;
        public float reduceKickCountWaitTime = 0.05f;
        /// <summary>
        /// Added to kickCount on each SlowKick.
        /// </summary>
        public float reduceKickSpeed = 0.3f;
    }

    // Initialization
    protected override void SingletonAwake()
    {
        // Expects mainCamera to be assigned, and the child layout described at holderTransform.
        mainCamT = mainCamera.transform;
        holderTransform = transform.GetChild(0);
        rotationalPivot = holderTransform.GetChild(0);

        //Cache speed
        cacheCameraSpeed = movement.movementLerpSpeed;
    }
    /// <summary>
    /// Turns the rig on only if a target was already assigned. Both sensitivities are loaded from
    /// PlayerPrefs, defaulting to 1.
    /// </summary>
    void Start()
    {
        if (target)
            SetActive(true);

        cameraSettings.defaultSensitivity = PlayerPrefs.GetFloat("CameraSensitivity", 1.0f);
        cameraSettings.aimSensitivity = PlayerPrefs.GetFloat("CameraAimSensitivity", 1.0f);
        sensitivity = cameraSettings.defaultSensitivity;
    }

    void FixedUpdate()
    {
        if (target && Application.isPlaying)
            Control(updateFrame == UpdateFrame.FixedUpdate);
    }

    void Update()
    {
        if (target)
        {
            // The wall check runs every frame, whatever updateFrame says.
            ProcessCameraPosition();
            Control(updateFrame == UpdateFrame.Update);
        }
    }

    private void LateUpdate()
    {
        if (target)
            Control(updateFrame == UpdateFrame.LateUpdate);
    }

    public Transform getPivotTransform()
    {
        return rotationalPivot;
    }

    /// <summary>
    /// The new value takes effect at once only when not aiming; otherwise it is used after
    /// Aim(false). SetAimSensitivity mirrors this.
    /// </summary>
    public void SetSensitivity(float _sensitivity)
    {
        cameraSettings.defaultSensitivity = _sensitivity;
        if (!isAiming)
        {
            sensitivity = cameraSettings.defaultSensitivity;
        }
    }

    public void SetAimSensitivity(float _sensitivity)
    {
        cameraSettings.aimSensitivity = _sensitivity;
        if (isAiming)
        {
            sensitivity = cameraSettings.aimSensitivity;
        }
    }

    public void SetActive(bool active)
    {
        isActive = active;
    }

    /// <summary>
    /// Snaps the rig onto the target, takes the yaw from the target and sets the pitch to 10. It
    /// does not call SetActive.
    /// </summary>
    public void SetTargetTransform(Transform _target)
    {
        target = _target;
        if (target != null)
        {
            transform.position = target.position;
            transform.rotation = Quaternion.identity;
            cameraMode = CameraMode.ThirdPerson;
        
            newX = _target.eulerAngles.y;
            newY = 10;
        }
    }

    /// <summary>
    /// Clearing target stops every per-frame step. The root, pivot and camera are then snapped onto
    /// the given transform.
    /// </summary>
    public void SetContraint(Transform _target)
    {
        target = null;
        transform.position = _target.position;
        transform.rotation = _target.rotation;
        rotationalPivot.position = _target.position;
        rotationalPivot.rotation = _target.rotation;
        mainCamera.transform.position = _target.position;
        mainCamera.transform.rotation = _target.rotation;
    }

    public void Aim(bool aim)
    {
        isAiming = aim;
        sensitivity = aim ? cameraSettings.aimSensitivity : cameraSettings.defaultSensitivity;
        // While aiming, PositionHitTarget skips its raycast and puts aimTarget 20 units ahead.
        raycastAim = !aim;
    }

    public void enableHitCollision(bool enable)
    {
        hitCollisionEnabled = enable;
    }

    /// <summary>
    /// Example: with kickSettings.kickAmount 1 and a kick of 0.5, kickCount drops by 2. Kicks that
    /// come before EndKick add up, and EndKick cancels any SlowKick still pending.
    /// </summary>
    public void Kick(float _kickAmount)
    {
        kickAmount = _kickAmount;

        kickCount -= kickSettings.kickAmount + 2 * _kickAmount;

        //Invoke slowdown method
        Invoke("SlowKick", kickSettings.reduceKickWaitTime);

        Invoke("EndKick", kickSettings.reduceKickCountWaitTime);
    }

    public void Shake(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
    {
        shaker.ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime);
    }

    public void SetCameraOffset(Vector3 _offset)
    {
        cameraSettings.currentOffset = _offset;
    }

    public void SetCameraSpeed(float amount = -1)
    {
        if (amount < 0)
        {
            movement.movementLerpSpeed = cacheCameraSpeed;
        }
        else
        {
            movement.movementLerpSpeed = amount;
        }
    }

    public Vector3 getCurrentOffset()
    {
        return cameraSettings.currentOffset;
    }

    public void SetUpdateFrame(UpdateFrame _frame)
    {
        updateFrame = _frame;
    }

    public Transform getAimTarget()
    {
        return aimTarget;
    }

    /// <summary>
    /// Derived from the pitch: newY -20 gives 20, 5 gives 5, and any value of 10 or more gives 0.
    /// </summary>
    public float getThrowForce()
    {
        if (newY < 0.0f)
        {
            return -newY;
        }
        else if (newY < 10.0f)
        {
            return newY;
        }
        return 0;
    }

    /// <summary>
    /// Casts through the screen centre of Camera.main against WallLayers. It returns that direction
    /// scaled to the hit distance, or scaled to 100 when nothing is hit within 100.
    /// </summary>
    public Vector3 getThrowDirection()
    {
        RaycastHit hit;
        Ray camRay = (Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0)));
        if (Physics.Raycast(camRay, out hit, 100, WallLayers))
        {
            return Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0)).direction.normalized * hit.distance;
        }
        Debug.DrawRay(camRay.origin, camRay.direction * 70, Color.red);
        return Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0)).direction.normalized * 100;
    }

    public Transform getFarTarget()
    {
        return hitPositionTransform;
    }

    public Transform getMainCameraT()
    {
        return mainCamera.transform;
    }

    public Transform getPivot()
    {
        return null;
    }

    public void Control(bool hasControl)
    {
        if (hasControl)
        {
            FollowTarget();

            RotateCamera();

            PositionHitTarget();

            KickControl();
        }
    }

    private void TargetPlayer()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player)
        {
            target = player.transform;
        }
    }

    /// <summary>
    /// Each call moves the camera only part of the way toward cameraPos, so reaching the offset
    /// takes several frames.
    /// </summary>
    void PositionCamera(Vector3 cameraPos)
    {
        if (!mainCamera)
            return;

        mainCamT.localPosition = Vector3.Lerp(mainCamT.localPosition, cameraPos, Time.deltaTime * movement.offsetLerpSpeed);
    }

    void FollowTarget()
    {
        //Follow nearest target
        if (target != null)
        {
            transform.position = Vector3.SmoothDamp(
                    transform.position, target.position,
                    ref cameraVelocity, movement.movementLerpSpeed * Time.deltaTime
                );
        }       
    }
    private void PositionHitTarget()
    {
        RaycastHit hit;      
        // Casts from hitPositionTransform along the camera's forward, up to 70 units, on hitLayer.
        if (hitCollisionEnabled && raycastAim && Physics.Raycast(hitPositionTransform.position, mainCamT.forward, out hit, 70, hitLayer))
        {
            aimTarget.position = hit.point;
        }
        else
        {
            // A local position, so "20 ahead" is measured in aimTarget's parent space.
            aimTarget.localPosition = new Vector3(0, 0, 20);
        }
    }

    /// <summary>
    /// Rewrites the camera's local rotation as pitch only, so any local Y or Z rotation on the
    /// camera is cleared on every control step.
    /// </summary>
    private void KickControl()
    {
        var newRot = Mathf.LerpAngle(mainCamT.localEulerAngles.x, kickCount, Time.deltaTime * kickSettings.cameraAxisLerpSpeed);

        mainCamT.localEulerAngles = Vector3.right * newRot;
    }

    void EndKick()
    {
        CancelInvoke("SlowKick");
        kickAmount = 0;
        kickCount = 0;
    }

    void SlowKick()
    {
        kickCount += kickSettings.reduceKickSpeed;
    }

    /// <summary>
    /// Does nothing until SetActive(true). The pivot's local Z rotation is kept, and only X and Y
    /// follow the slerped target.
    /// </summary>
    void RotateCamera()
    {
        if (!rotationalPivot || !isActive)
            return;

        //Rotation of the pitch Pivot
        float Y = CF2Input.GetAxis("Mouse Y");
        float X = CF2Input.GetAxis("Mouse X");

        newX += X * sensitivity;
        newY -= Y * sensitivity;

        newX = Mathf.Repeat(newX, 360);
        newY -= kickAmount;
        newY = Mathf.Clamp(newY, // Clamp the y Rotation
            cameraSettings.minClampAngle, cameraSettings.maxClampAngle);

        Vector3 camEuler = new Vector3(
            newY, newX,
            0);

        Quaternion smoothed = Quaternion.Slerp(rotationalPivot.localRotation,
            Quaternion.Euler(camEuler), Time.deltaTime * cameraSettings.rotationSpeed);

        rotationalPivot.localRotation = Quaternion.Euler(smoothed.eulerAngles.x, smoothed.eulerAngles.y, rotationalPivot.localEulerAngles.z);
    }

    /// <summary>
    /// Runs one lerp step toward the offset, not a snap.
    /// </summary>
    public void CameraReset()
    {
        PositionCamera(cameraSettings.currentOffset);
    }

    /// <summary>
    /// Casts a sphere from the pivot toward the camera's current position, over |currentOffset.z|.
    /// On a hit the camera is set at the hit distance along that line; otherwise it eases back to
    /// the offset.
    /// </summary>
    void ProcessCameraPosition()
    {
        if (!rotationalPivot || !mainCamera)
            return;

        RaycastHit hit;
        Vector3 dirTmp = mainCamT.position - rotationalPivot.position;
        var targetDist = Mathf.Abs(cameraSettings.currentOffset.z);
        var maxDist = cameraSettings.maxCheckDist;
        // Camera to near objects handle code
        if (Physics.SphereCast(rotationalPivot.position, maxDist, dirTmp, out hit, targetDist, WallLayers))
        {
            MoveCamUp(hit.distance, rotationalPivot.position, dirTmp);
        }
        else
        {
            PositionCamera(cameraSettings.currentOffset);
        }
    }
    void MoveCamUp(float hitDist, Vector3 pivotPos, Vector3 dir)
    {
        // A world position, unlike the local offset used by PositionCamera.
        var constraintPos = pivotPos + (dir.normalized * hitDist);

        var pos = constraintPos;
        if (useLerp)
        {
            // Eases at 2.5 times offsetLerpSpeed.
            pos = Vector3.Lerp(mainCamT.position, constraintPos, Time.deltaTime * movement.offsetLerpSpeed * 2.5f);
        }
        mainCamT.position = pos;
    }

    void CheckMeshRenderer()
    {
        if (!mainCamera || !target)
            return;

        var meshRnds = target.GetComponentsInChildren<SkinnedMeshRenderer>();
        var cameraPos = mainCamT.position;
        var playerPos = target.position;
        var dist = Vector3.Distance(cameraPos, (playerPos + target.up));
        if (meshRnds.Length > 0)
        {
            for (int i = 0; i < meshRnds.Length; i++)
            {
                if (dist <= cameraSettings.hidwMeshWhenDistance)
                {
                    meshRnds[i].enabled = false;
                }
                else
                {
                    meshRnds[i].enabled = true;
                }
            }
        }
    }
}
