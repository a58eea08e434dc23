using UnityEngine;

public partial class GunBullet
{
    // Where the shooter stood when firing; the hit box is told the damage came from here.
    Vector3 shootPosition;

    // Where the bullet left the muzzle; the range is measured from here.
    Vector3 startingPosition;

    Vector3 velocity;
}
