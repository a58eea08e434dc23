/*
 * Holds per-collider footstep settings read by AudioImpactObject. material_ID chooses the renderer
 * material, with zero or below meaning the first one. stepHandleType chooses between the material
 * name and the main texture name.
 */
using UnityEngine;

public class vFootStepHandler : MonoBehaviour
{
    [SerializeField, Tooltip("Use this to select a specific material or texture if your mesh has multiple materials, the footstep will play only the selected index.")]
    private int materialIndex;
    public StepHandleType stepHandleType;

    public int material_ID
    {
        get
        {
            return this.materialIndex;
        }
    }

    public enum StepHandleType
    {
        materialName,
        textureName
    }
}
