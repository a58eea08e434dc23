using UnityEngine;

public partial class PlayerAnimator
{
    // The root motion velocity of the last step, handed to the CharacterController.
    private Vector3 playerVelocity;

    public partial class IkHandler
    {
        // The goal's target position, used when no ikTransform is set.
        public Vector3 position;
    }
}
