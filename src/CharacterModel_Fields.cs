using Sirenix.OdinInspector;
using UnityEngine;

public partial class CharacterModel
{
    // The CharacterController centre that goes with scaledHeight.
    [FoldoutGroup("Colliders")]
    public Vector3 scaledCenter;

    public partial class RigidComponent
    {
        // The joint's connected anchor as the model was built, so it can be put back.
        public Vector3 ConnectedAnchorDefault;
    }
}
