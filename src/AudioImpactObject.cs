/*
 * Works out a surface name for the collider a transform is standing on, for choosing a footstep
 * sound. The constructor reads the collider's Terrain, vFootStepHandler and Renderer once. If the
 * collider has no renderer or material, name stays empty. With a handler, its index picks the
 * material and its type picks either the material name or the main texture name. Without a
 * handler, the first material's name is used. isTerrain reports whether a Terrain was found.
 */
using UnityEngine;

/// <summary>
/// Use this Class to get all data from the Collider you are walking on.
/// </summary>
public class AudioImpactObject
{
    public string name;
    public Transform sender;
    public Collider ground;
    public Terrain terrain;
    public vFootStepHandler stepHandle;
    public Renderer renderer;

    public AudioImpactObject(Transform sender, Collider ground)
    {
        name = string.Empty;
        this.sender = sender;
        this.ground = ground;
        terrain = ground.GetComponent<Terrain>();
        stepHandle = ground.GetComponent<vFootStepHandler>();
        renderer = ground.GetComponent<Renderer>();

        if (renderer && renderer.material)
        {
            var matIndex = 0;
            name = string.Empty;

            if (stepHandle != null)
            {
                // Index 0 stays the default, so a handler ID of zero or below reads the first
                // material.
                if (stepHandle.material_ID > 0)
                    matIndex = stepHandle.material_ID;
            }
            if (stepHandle)
            {
                switch (stepHandle.stepHandleType)
                {
                    case vFootStepHandler.StepHandleType.materialName:
                        name = renderer.materials[matIndex].name;
                        break;
                    case vFootStepHandler.StepHandleType.textureName:
                        name = renderer.materials[matIndex].mainTexture.name;
                        break;
                }
            }
            else
            {
                name = renderer.materials[matIndex].name;
            }
        }
    }

    public bool isTerrain
    {
        get { return terrain != null; }
    }
}
