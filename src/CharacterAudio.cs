using UnityEngine;

/// <summary>
/// Footsteps of a character model: while enabled, every stepDistance walked on the ground it finds
/// the ground below and lets AudioManager play that surface's step sound. PlayerController enables
/// it for the local player and disables it for remote ones.
/// </summary>
public class CharacterAudio : MonoBehaviour
{
    public LayerMask groundLayers;
    //Distance walked between two steps
    public float stepDistance = 1.5f;
    public float groundCheckDistance = 0.5f;

    private PlayerController playerController;
    private Vector3 lastStepPosition;

    public void EnableComponent(PlayerController _playerController)
    {
        playerController = _playerController;
        lastStepPosition = transform.position;
        enabled = true;
    }

    public void DisableComponent(PlayerController _playerController)
    {
        playerController = _playerController;
        enabled = false;
    }

    void Update()
    {
        if (playerController == null || !playerController.isGrounded())
            return;

        Vector3 walked = transform.position - lastStepPosition;
        walked.y = 0;
        if (walked.magnitude < stepDistance)
            return;

        lastStepPosition = transform.position;

        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out hit, groundCheckDistance, groundLayers))
        {
            AudioImpactObject footStepObject = new AudioImpactObject(transform, hit.collider);

            // Terrain has no material name, so the texture under the player names it.
            if (footStepObject.isTerrain)
            {
                footStepObject.name = AudioManager.GetInstance().GetMainTextureName(AudioManager.GetInstance().GetMainTexture(footStepObject));
            }

            AudioManager.GetInstance().PlayFootFallSound(footStepObject);
        }
    }
}
