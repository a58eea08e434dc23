// Stand-in for UnityEngine.Cloth: holds the capsule colliders the cloth would be kept out of (no simulation).
namespace UnityEngine
{
    public class Cloth : Component
    {
        public CapsuleCollider[] capsuleColliders { get; set; } = new CapsuleCollider[0];
    }
}
