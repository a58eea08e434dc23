/*
 * Cover state for aiming from the middle: Enter crossfades to the middle aim clip and raises the
 * weapon, and Exit lowers it and returns to the stationary cover clip, where a lastDir of 1 picks
 * right and any other value picks left.
 */
using RogueAgents.States;
using RogueAgents.States.CoverAbilityStates;

namespace RogueAgents.States.CoverAbilityStates
{
	public class Net_AimCenter : Cover_Network_MovementState 
	{
		public Net_AimCenter(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, CoverAbility _coverAbility): base(_playerAnimator, _networkPlayer, _coverAbility){}

		public override void Enter() {
            playerAnimator.CrossFade("Cover Aim Middle", 0.1f);
			coverAbility.AimWeapon(true);
		}


		public override void Exit() {
			if(coverAbility.lastDir == 1)
				playerAnimator.CrossFade("Cover Stationary Right",0.15f);
			else
				playerAnimator.CrossFade("Cover Stationary Left", 0.15f);

			coverAbility.AimWeapon(false);
		}

		public override void Update() {
		}
	}
}
