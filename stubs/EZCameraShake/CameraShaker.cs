// Stand-in for EZCameraShake's CameraShaker: ShakeOnce keeps the last shake's values (no camera
// moves here).
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        /// <summary>The last ShakeOnce call's values, and how many shakes were asked for.</summary>
        public float Magnitude { get; private set; }
        public float Roughness { get; private set; }
        public float FadeInTime { get; private set; }
        public float FadeOutTime { get; private set; }
        public int ShakeCount { get; private set; }

        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            FadeInTime = fadeInTime;
            FadeOutTime = fadeOutTime;
            ShakeCount++;
        }
    }
}
