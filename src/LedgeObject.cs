/*
 * Describes a climbable ledge: editor buttons probe the scene on the ledge's own layer to record
 * neighbor ledges, corner ledges on each side and a pivot ledge behind it, and runtime queries
 * pick the neighbor that the player's input points at. Positions along a ledge are local x from
 * -0.5 to 0.5; clampPosition enforces that span and LedgeNeighbor.range filters on it.
 * getLedgeNeighbor stores the index it chose and getLedgeDirection reads that index back once, so
 * they must be called in that order for the same ledge. The probes overwrite or clear plain
 * serialized fields.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;

public class LedgeObject : MonoBehaviour
{
    public enum LedgeType
    {
        Default,
        AirLedge
    }
 
    public LedgeType ledgeType;
    public bool drawDebug;
    public Material materialToSet;

    [Space(5)]
    public bool isTopLedge;
    /// <summary>
    /// Decides which selection loop getLedgeNeighbor uses, and whether other ledges aim at this one
    /// through clampPosition or at its centre.
    /// </summary>
    public bool canMoveOnLedge = true;
    public bool hasCorners = true;
    [Space(5)]
    [ShowIf("hasCorners", true)]
    public bool hasLeftCornerOut;
    [ShowIf("hasLeftCornerOut", true)]
    public CornerNeighbor leftCornerOut;
    [ShowIf("hasCorners", true), Space(3)]
    public bool hasLeftCornerIn;
    [ShowIf("hasLeftCornerIn", true)]
    public CornerNeighbor leftCornerIn;
    [ShowIf("hasCorners", true), Space(3)]
    public bool hasRightCornerOut;
    [ShowIf("hasRightCornerOut", true)]
    public CornerNeighbor rightCornerOut;
    [ShowIf("hasCorners", true), Space(3)]
    public bool hasRightCornerIn;
    [ShowIf("hasRightCornerIn", true)]
    public CornerNeighbor rightCornerIn;
    [ShowIf("canMoveOnLedge", true), Space(3)]
    public bool hasPivotLedge;
    [ShowIf("hasPivotLedge", true)]
    public LedgeObject pivorLedge;


    // Neighbors //
    [Space(10)]
    public bool hasNeighbors;
    [ShowIf("hasNeighbors", true)]
    public float range = 3f;
    [ShowIf("hasNeighbors", true)]
    public List<LedgeNeighbor> allNeighbors;

    /// <summary>
    /// Added to lossyScale for the neighbor box cast and its gizmo, widening the box by 2 units in
    /// x and y but not in z.
    /// </summary>
    private Vector3 rangeScaleOffset = new Vector3(2f, 2f, 0f);
    /// <summary>
    /// Index chosen by the last getLedgeNeighbor call; -1 when nothing was chosen or after
    /// getLedgeDirection has consumed it.
    /// </summary>
    private int cachedIndex = -1;
    private Transform cubeee;
    private Bounds bounds;

    void Start()
    {
        // World-space collider bounds taken once; this needs a BoxCollider on the object and does
        // not follow later moves.
        bounds = GetComponent<BoxCollider>().bounds;
    }

    #region Neighbors

    [ButtonGroup, ShowIf("hasNeighbors", true)]
    public void FindLedge()
    {
        // The box starts 2 units behind the ledge and sweeps forward for range units, catching
        // only colliders on this object's layer; its half extents are half of lossyScale plus the
        // offset.
        RaycastHit[] hits = Physics.BoxCastAll(transform.position - transform.forward * 2, (transform.lossyScale + rangeScaleOffset) / 2, transform.forward, transform.rotation, range, 1 << gameObject.layer);

        // Temporary transform aligned with this ledge, so that hit offsets can be read in the
        // ledge's own frame; it is destroyed at the end.
        Transform trans = new GameObject().transform;

        // The list is replaced only when something is hit, so a sweep with no hits keeps the
        // earlier neighbors.
        if (hits.Length > 0)
        {
            allNeighbors = new List<LedgeNeighbor>();
        }

        for (int i = 0; i < hits.Length; i++)
        {
            // Skips this ledge and any ledge facing more than 60 degrees away from it.
            if (hits[i].transform == transform ||
                Vector3.Angle(transform.forward, hits[i].transform.forward) > 60)
            {
                continue;
            }
            var ledge = hits[i].transform.GetComponent<LedgeObject>();

            if (ledge == null)
            {
                continue;
            }

            LedgeNeighbor neighborObject= new LedgeNeighbor();
            neighborObject.neighbor = ledge;

            Vector2 tempDir = Vector2.zero;
            trans.forward = transform.forward;
            trans.position = transform.position;

            // Movable neighbors are aimed at the exact hit point and fixed ones at their centre;
            // converting to Vector2 drops local z and keeps the right and up offset.
            if (ledge.canMoveOnLedge)
            {
                Vector2 hitPosition = trans.InverseTransformPoint(hits[i].point);
                Vector2 thisPos = trans.InverseTransformPoint(transform.position);

                tempDir = hitPosition - thisPos;
            }
            else
            {
                Vector2 hitPosition = trans.InverseTransformPoint(ledge.transform.position);
                Vector2 thisPos = trans.InverseTransformPoint(transform.position);

                tempDir = hitPosition - thisPos;
            }
            neighborObject.relativeDirection = tempDir.normalized;

            allNeighbors.Add(neighborObject);
        }
        
        if (trans.gameObject)
        {
            DestroyImmediate(trans.gameObject);
        }
        // This method can set hasNeighbors true but never sets it false.
        if (allNeighbors.Count >0)
        {
            hasNeighbors = true;
        }
       
    }

    #endregion

    #region Corners


    [ButtonGroup, ShowIf("hasCorners", true)]
    public void FindConers()
    {
        RaycastHit hit;

        // Probe starts sit 0.4 past each end of the ledge (half its x scale out), 0.3 forward for
        // outer corners and 0.3 back for inner ones. Example: an x scale of 4 puts them 2.4 units
        // from the centre.
        Vector3 startPointRightOut = transform.position + transform.right * (transform.lossyScale.x / 2 + .4f) + transform.forward * 0.3f;
        Vector3 startPointLeftOut = transform.position + -transform.right * (transform.lossyScale.x / 2 + .4f) + transform.forward * 0.3f;

        Vector3 startPointRightIn = transform.position + transform.right * (transform.lossyScale.x / 2 + .4f) + -transform.forward * 0.3f;
        Vector3 startPointLeftIn = transform.position + -transform.right * (transform.lossyScale.x / 2 + .4f) + -transform.forward * 0.3f;
        // RIGHT OUT

        bool corneroutRight = Physics.Raycast(startPointRightOut, -transform.right, out hit, .65f, 1<<gameObject.layer);

        // Outer probes cast back toward the ledge's end and inner probes cast away from it, each
        // 0.65 units long on this layer; a hit ledge facing 150 degrees or more away is rejected.
        hasRightCornerOut = corneroutRight;
        if (corneroutRight && Vector3.Angle(transform.forward, hit.transform.forward) < 150)
        {         
            try
            {
                if (rightCornerOut == null)
                {
                    rightCornerOut = new CornerNeighbor();
                }
                rightCornerOut.corner = hit.transform.GetComponent<LedgeObject>();
                rightCornerOut.cornerPosition = hit.point;
            }
            catch
            {
                Debug.Log(hit.transform.name);
                hasRightCornerOut = false;
            }
        }
        else
        {         
            if (rightCornerOut != null)
            {
                rightCornerOut = null;
            }
            hasRightCornerOut = false;
        }

        // LEFT OUT

        bool cornerOutLeft = Physics.Raycast(startPointLeftOut, transform.right, out hit, .65f, 1<<gameObject.layer);

        hasLeftCornerOut = cornerOutLeft;
        if (hasLeftCornerOut && Vector3.Angle(transform.forward, hit.transform.forward) < 150)
        {           
            try
            {
                if (leftCornerOut == null)
                {
                    leftCornerOut = new CornerNeighbor();
                }
                leftCornerOut.corner = hit.transform.GetComponent<LedgeObject>();
                leftCornerOut.cornerPosition = hit.point;
            }
            catch
            {
                Debug.Log(hit.transform.name);
            }
        }
        else
        {            
            if (leftCornerOut != null)
            {
                leftCornerOut = null;
            }
            hasLeftCornerOut = false;
        }

        // RIGHT IN
        bool cornerInRight = Physics.Raycast(startPointRightIn, transform.right, out hit, .65f, 1<<gameObject.layer);
        hasRightCornerIn = cornerInRight;
        if (hasRightCornerIn && Vector3.Angle(transform.forward, hit.transform.forward) < 150)
        {         
            if (rightCornerIn == null)
            {
                rightCornerIn = new CornerNeighbor();
            }
            rightCornerIn.corner = hit.transform.GetComponent<LedgeObject>();
            rightCornerIn.cornerPosition = hit.point;
        }
        else
        {            
            if (rightCornerIn != null)
            {
                rightCornerIn = null;
            }
            hasRightCornerIn = false;
        }

        // LEFT IN

        bool cornerInLeft = Physics.Raycast(startPointLeftIn, -transform.right, out hit, .65f, 1<<gameObject.layer);
        hasLeftCornerIn = cornerInLeft;
        if (hasLeftCornerIn && Vector3.Angle(transform.forward, hit.transform.forward) < 150)
        {
            
            if (leftCornerIn == null)
            {
                leftCornerIn = new CornerNeighbor();
            }
            leftCornerIn.corner = hit.transform.GetComponent<LedgeObject>();
            leftCornerIn.cornerPosition = hit.point;
        }
        else
        {
            
            if (leftCornerIn != null)
            {
                leftCornerIn = null;
            }
            hasLeftCornerIn = false;
        }

        // A pivot flag with no pivot reference is also cleared here.
        if (hasPivotLedge && pivorLedge == null)
        {
            hasPivotLedge = false;
        }

        // True when any of the four probes found a corner.
        hasCorners = hasLeftCornerIn || hasLeftCornerOut || hasRightCornerIn || hasRightCornerOut;

    }
    #endregion
    #region Mesh

    [ButtonGroup("MeshRenderer")]
    public void HideLedgeMesh()
    {
        // Only the first child's MeshRenderer is affected; nothing happens if the ledge has no
        // children.
        if (transform.childCount > 0)
        {
            var mesh = transform.GetChild(0).GetComponent<MeshRenderer>();
            if (mesh)
            {
                mesh.enabled = false;
            }
        }
    }
    [ButtonGroup("MeshRenderer")]
    public void ShowLedgeMesh()
    {
        if (transform.childCount > 0)
        {
            var mesh = transform.GetChild(0).GetComponent<MeshRenderer>();
            if (mesh != null)
            {
                mesh.enabled = true;
            }
        }
    }
    [ButtonGroup("MeshRenderer")]
    public void SetLedgeMeshMaterial()
    {
        if (materialToSet != null)
        {
            var mesh = transform.GetChild(0).GetComponent<MeshRenderer>();
            if (mesh != null)
            {
                mesh.material = materialToSet;
            }
        }
    }

    #endregion
    public void ClearLedgeNeigbors()
    {
        // Air ledges keep their corner and neighbor data.
        if (ledgeType == LedgeType.AirLedge)
        {
            return;
        }

        hasCorners = false;
        hasLeftCornerIn = false;
        hasLeftCornerOut = false;
        hasRightCornerIn = false;
        hasRightCornerOut = false;

        leftCornerIn = null;
        leftCornerOut = null;
        rightCornerIn = null;
        rightCornerOut = null;

        hasNeighbors = false;
        // The list is emptied in place, not replaced.
        allNeighbors.Clear();
    }

    #region Pivot

    public void FindPivot()
    {
        RaycastHit hit;
        // The ray starts 1.25 forward in local units, so its start scales with the ledge's z
        // scale, and it casts 2 units back through the ledge on this layer.
        bool hasHit = Physics.Raycast(transform.TransformPoint(Vector3.forward * 1.25f), -transform.forward, out hit, 2f, 1<<gameObject.layer);
        // A ray that hits this ledge itself found no pivot.
        hasPivotLedge = hasHit && hit.transform != transform;
        if (hasPivotLedge)
        {
            if (hit.transform != transform)
            {
                pivorLedge = hit.transform.GetComponent<LedgeObject>();
            }
        }
        else
        {
            if (pivorLedge != null)
            {
                pivorLedge = null;
            }
        }
    }

    #endregion

    /// <summary>
    /// Draws a unit wire cube through the combined gizmo matrix so that it takes the given
    /// position, rotation and scale, and restores the matrix so that later gizmos are unaffected.
    /// </summary>
    public static void DrawCube(Vector3 position, Quaternion rotation, Vector3 scale)
    {
        // build the matrix
        Matrix4x4 mat = Matrix4x4.TRS(position, rotation, scale);

        // save the old matrix
        Matrix4x4 oldMat = Gizmos.matrix;

        // draw the cube
        Gizmos.matrix *= mat;
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);

        // reset the matrix
        Gizmos.matrix = oldMat;
    }

    private void OnDrawGizmosSelected()
    {
        if (!drawDebug)
        {
            return;
        }

        Gizmos.color = Color.green;

        if (hasNeighbors)
        {

            DrawCube(transform.position, transform.rotation, transform.lossyScale + rangeScaleOffset);

            // Empty slots or destroyed neighbors throw on .transform, and the catch skips them.
            if (allNeighbors != null && allNeighbors.Count > 0)
            {
                Gizmos.color = Color.red;
                for (int i = 0; i < allNeighbors.Count; i++)
                {
                    try
                    {
                        Transform neighborTransform = allNeighbors[i].neighbor.transform;
                        Gizmos.DrawSphere(neighborTransform.position, 0.1f);
                    }
                    catch
                    {

                    }
                }
            }
        }
        Gizmos.color = Color.blue;

        // Corner and pivot spheres mark the linked ledge's centre, not the stored hit point.
        if (hasLeftCornerIn)
            Gizmos.DrawSphere(leftCornerIn.corner.transform.position, 0.1f);

        if (hasRightCornerIn)
            Gizmos.DrawSphere(rightCornerIn.corner.transform.position, 0.1f);

        if (hasLeftCornerOut)
            Gizmos.DrawSphere(leftCornerOut.corner.transform.position, 0.1f);

        if (hasRightCornerOut)
            Gizmos.DrawSphere(rightCornerOut.corner.transform.position, 0.1f);

        if (hasPivotLedge)
            Gizmos.DrawSphere(pivorLedge.transform.position, 0.1f);
    }
    //******* METHODS *******//
    /// <summary>
    /// Returns the ledge, out of any neighbor ledges, that is in the direction of the input.
    /// </summary>
    public LedgeObject getLedgeNeighbor(Vector2 inputDirection, float relativePosition, Transform player)
    {
        // Only a candidate scoring above 0, within 90 degrees of the input, can win, so null means
        // nothing lay in that direction.
        int index = -1;
        float bestDot = 0f;

        if (canMoveOnLedge)
        {
            for (int i = 0; i < allNeighbors.Count; i++)
            {
                // relativePosition is the player's local x on this ledge; a neighbor counts only
                // when that x falls inside the neighbor's range.
                bool isInDomain = this.isInDomain(relativePosition, allNeighbors[i].range);
                if (!isInDomain)
                {
                    continue;
                }

                Vector3 delta = Vector3.zero;

                if (allNeighbors[i].neighbor.canMoveOnLedge)
                {
                    // Aims at the point on the neighbor nearest the player's spot, pushed 1.5
                    // units along the input, clamped to the neighbor's ends and with local y
                    // zeroed.
                    Vector3 clampedLedgePosition = allNeighbors[i].neighbor.clampPosition(transform.TransformPoint(Vector3.right * relativePosition), inputDirection.x, true);
                    Vector2 point = player.InverseTransformPoint(clampedLedgePosition);
                    Vector2 origin = player.InverseTransformPoint(transform.TransformPoint(Vector3.right * relativePosition));

                    Vector2 relativeDirection = point - origin;

                    // Mathf.Sign returns 1 for zero, so zero input counts as rightward here and a
                    // neighbor lying to the left is rejected.
                    if (Mathf.Sign(relativeDirection.x) != Mathf.Sign(inputDirection.x))
                    {
                        continue;
                    }

                    allNeighbors[i].relativeDirection = relativeDirection;

                    delta = clampedLedgePosition - transform.TransformPoint(Vector3.right * relativePosition);
                    // Neighbors 2.51 or more world units away are out of reach.
                    if (delta.magnitude < 2.51f)
                    {
                        allNeighbors[i].relativeDirection = relativeDirection;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    Vector2 point = player.InverseTransformPoint(allNeighbors[i].neighbor.transform.position);
                    Vector2 origin = player.InverseTransformPoint(transform.TransformPoint(Vector3.right * relativePosition));

                    Vector2 relativeDirection = point - origin;

                    // For fixed neighbors the side check is skipped when either x component is
                    // zero.
                    if (inputDirection.x != 0 && relativeDirection.x != 0 && Mathf.Sign(relativeDirection.x) != Mathf.Sign(inputDirection.x))
                    {
                        continue;
                    }

                    allNeighbors[i].relativeDirection = relativeDirection;

                    delta = allNeighbors[i].neighbor.transform.position - transform.TransformPoint(Vector3.right * relativePosition);
                    if (delta.magnitude < 2.51f)
                    {
                        allNeighbors[i].relativeDirection = relativeDirection;
                    }
                    else
                    {
                        continue;
                    }
                }

                // The 1.5 factor scales every score alike, so it changes neither the ranking nor
                // the above-zero test. Example: input (1,0) against directions (0.8,0.6) and
                // (0.6,0.8) scores 1.2 and 0.9, so the first direction wins.
                float dot = Vector2.Dot(inputDirection.normalized, allNeighbors[i].relativeDirection.normalized * 1.5f);
                if (dot > bestDot)
                {
                    index = i;
                    bestDot = dot;
                }
            }
            // Kept for getLedgeDirection.
            cachedIndex = index;
            return index == -1 ? null : allNeighbors[index].neighbor;
        }

        // On a ledge that can't be moved along, offsets are measured from its centre, there is no
        // reach limit, and fixed neighbors keep their stored relativeDirection.
        for (int i = 0; i < allNeighbors.Count; i++)
        {
            bool isInDomain = this.isInDomain(relativePosition, allNeighbors[i].range);
            if (!isInDomain)
            {
                continue;
            }

            if (allNeighbors[i].neighbor.canMoveOnLedge)
            {
                Vector2 point = player.InverseTransformPoint(allNeighbors[i].neighbor.clampPosition(transform.position, inputDirection.x, true));
                Vector2 origin = player.InverseTransformPoint(transform.position);
                Vector2 relativeDirection = point - origin;

                // Stored before the side check, so a neighbor that is then rejected still has its
                // direction overwritten.
                allNeighbors[i].relativeDirection = relativeDirection;
                if (inputDirection.x != 0 && relativeDirection.x != 0 && Mathf.Sign(relativeDirection.x) != Mathf.Sign(inputDirection.x))
                {
                    continue;
                }
            }

            float dot = Vector2.Dot(inputDirection.normalized, allNeighbors[i].relativeDirection.normalized);
            if (dot > bestDot)
            {
                index = i;
                bestDot = dot;
            }
        }
        cachedIndex = index;
        return index == -1 ? null : allNeighbors[index].neighbor;
    }

    public Vector2 getLedgeDirection(LedgeObject ledge)
    {
        Vector2 relativeDirection = Vector2.zero;
        // Returns the direction only for the ledge chosen by the last getLedgeNeighbor call;
        // otherwise it logs a warning and returns zero.
        if (cachedIndex > -1 && allNeighbors[cachedIndex].neighbor == ledge)
        {
            relativeDirection = allNeighbors[cachedIndex].relativeDirection;
            cachedIndex = -1; //Can't let this linger...
        }
        else
        {
            Debug.LogWarning("Eeer, whats up Doc");
        }
        return relativeDirection;
    }

    /// <summary>
    /// Returns a point in global coordinates.
    /// </summary>
    public Vector3 clampPosition(Vector3 worldPosition, float xInputDirection = 0, bool clearY_axis = false)
    {
        // Shifts the point 1.5 world units along the ledge per unit of input, converts it to local
        // space and clamps local x to the ends at ±0.5. Example: with an x scale of 4 and the
        // point at local x 0.2, input 1 adds 0.375 to give 0.575, which clamps to 0.5.
        Vector3 localClampedPosition = transform.InverseTransformPoint(worldPosition + transform.right * xInputDirection * 1.5f);
        localClampedPosition.x = Mathf.Clamp(localClampedPosition.x, -0.5f, 0.5f);
        if (clearY_axis)
        {
            localClampedPosition.y = 0f;
        }

        return transform.TransformPoint(localClampedPosition);
    }

    private bool isInDomain(float xPosition, Vector2 range)
    {
        // Inclusive at both ends.
        return xPosition >= range.x && xPosition <= range.y;
    }

    public string GetAngle(Dictionary<Vector2, string> transferPair, Vector2 direction)
    {
        string animationString = string.Empty;
        float bestDot = 0f;
        // Picks the entry whose key best matches the direction and needs a dot above 0.65, about
        // 49 degrees; returns an empty string when none qualifies or the dictionary is empty.
        foreach (var pair in transferPair)
        {
            float dotProdoct = Vector2.Dot(pair.Key.normalized, direction.normalized);
            if (dotProdoct > 0.65f && dotProdoct > bestDot)
            {
                animationString = pair.Value;
                bestDot = dotProdoct;
            }
        }
        return animationString;
    }

    [System.Serializable]
    public class LedgeNeighbor
    {
        public LedgeObject neighbor;
        public Vector2 relativeDirection;
        /// <summary>
        /// Part of this ledge's local x, from -0.5 to 0.5, in which the neighbor can be chosen; the
        /// default is the whole ledge.
        /// </summary>
        [MinMaxSlider(-.5f, .5f)]
        public Vector2 range = new Vector2(-.5f, .5f);
    }

    #region Corners related methods
    public bool hasCornerNeighbor(bool right)
    {
        if (right)
        {
            // Needs both the flag and the reference, for either the inner or the outer corner on
            // that side.
            return hasCorners && ((hasRightCornerIn && rightCornerIn != null) || (hasRightCornerOut && rightCornerOut != null));
        }
        else
        {
            return hasCorners && ((hasLeftCornerIn && leftCornerIn != null) || (hasLeftCornerOut && leftCornerOut != null));
        }
    }

    /// <summary>
    /// Can return null when that corner was cleared or never found.
    /// </summary>
    public CornerNeighbor GetCornerLedge(bool right, bool cornerIn)
    {
        if (right)
        {
            if (cornerIn)
            {
                return rightCornerIn;
            }
            else
            {
                return rightCornerOut;
            }
        }
        else
        {
            if (cornerIn)
            {
                return leftCornerIn;
            }
            else
            {
                return leftCornerOut;
            }
        }
    }

    [System.Serializable]
    public class CornerNeighbor
    {
        public LedgeObject corner;
        public Vector3 cornerPosition;
    }

    #endregion
}
