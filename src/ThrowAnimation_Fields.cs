using UnityEngine;

public partial class ThrowAnimation
{
    // The throw direction this animation is made for, relative to the player; only x and z are
    // compared.
    public Vector3 direction;
}
