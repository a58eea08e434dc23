/*
 * Handles a dead player: it ends weapon use, plays the "Die" animation and makes the body fall
 * under gravity until grounded. Owner and network copies share the fall routine, while network
 * copies also pause position and rotation sync while enabled.
 */
using UnityEngine;

public class DeadAbility : Ability
{
    public bool grounded;

    public float gravity = 20f;
    public float terminalVelocity = 20f;

    /// <summary>
    /// Each frame subtracts gravity times deltaTime and clamps between -terminalVelocity and 10;
    /// with the defaults at 0.02 s per frame that is 0.4 per frame, reaching -20 after 50 frames.
    /// </summary>
    private void FallControl()
    {
        grounded = playerController.isGrounded(0.20f);

        if (!grounded)
        {
            moveDirection.y -= gravity * Time.deltaTime;

            moveDirection.y = Mathf.Clamp(moveDirection.y, -terminalVelocity, 10);
        }
        else
            moveDirection = Vector3.zero;

        playerController.Translate(moveDirection * Time.deltaTime);
    }

    protected override void UpdateAbility()
    {
        FallControl();
    }

    protected override void Network_UpdateAbility()
    {
        FallControl();
    }

    /// <summary>
    /// owner is true only from AbilityEnabled, so reload and weapon switching are changed only for
    /// the local player.
    /// </summary>
    void EnableInit(bool owner)
    {
        if(owner)
        {
            playerInventory.CanSwitchWeapon(false);
            playerInventory.CancelReload();
        }
        moveDirection = Vector3.zero;
        playerInventory.ClearThrow();
        playerInventory.CancelAllWeaponIKInvoke();
        playerAnimator.SetHandIK(false);
        playerInventory.FreeArm(true);
        playerAnimator.CrossFade("Die", 0.1f);
    }

    protected override void AbilityEnabled()
    {
        playerAnimator.enableLookAt(false);
        EnableInit(true);
        GameCameraRig.GetInstance().CameraReset();
    }

    protected override void AbilityDisabled()
    {
        playerInventory.FreeArm(false);
    }

    protected override void Network_AbilityEnabled()
    {
        networkPlayer.ShouldUpdatePosition(false);
        networkPlayer.ShouldUpdateRotation(false);
        EnableInit(false);
    }

    protected override void Network_AbilityDisabled()
    {
        networkPlayer.ShouldUpdatePosition(true);
        networkPlayer.ShouldUpdateRotation(true);
        playerInventory.FreeArm(false);
    }
}
