using UnityEngine;

public partial class LedgeNavigator
{
    // The navigator's world scale when it started.
    private Vector3 startScale;
}
