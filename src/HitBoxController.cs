/*
 * Keeps a player's hitboxes in step with an enabled flag. InitializePlayerHitbox stores the
 * network player and marks the hitboxes enabled. Disable acts only when the requested state
 * changes. On going from disabled to enabled, it pushes the stored player's team to every hitbox,
 * so it needs InitializePlayerHitbox to have run first.
 */
using UnityEngine;

public class HitboxController : MonoBehaviour
{
    public HitBox[] allHitBox;
    private NetworkPlayer networkPlayer;
    private int myTeam = 0;

    public bool isDisabled = true;

    public void InitializePlayerHitbox(bool proxy, PlayerController pController, DamageReceiver dmgReciever, NetworkPlayer netPlayer)
    {
        Animator pAnim = pController.myTransform.GetComponent<Animator>();
        networkPlayer = netPlayer;

        isDisabled = false;
    }

    public void Disable(bool disable, NetworkPlayer netPlayer)
    {
        if (disable == isDisabled)
        {
            return;
        }

        if (isDisabled && !disable)  //Enable Hitbox
        {
            for (int i = 0; i < allHitBox.Length; i++)
            {
                allHitBox[i].InitializeHitBox(networkPlayer.myTeam);
            }
        }

        isDisabled = disable;
    }
}
