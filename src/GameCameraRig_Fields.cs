using Sirenix.OdinInspector;
using UnityEngine;

public partial class GameCameraRig
{
    // The follow speed kept between frames by SmoothDamp.
    private Vector3 cameraVelocity;

    public partial class CameraSettings
    {
        // The camera's local offset from the rotational pivot; the abilities change it when
        // aiming and in cover.
        [BoxGroup("Camera Options")]
        public Vector3 currentOffset;
    }
}
