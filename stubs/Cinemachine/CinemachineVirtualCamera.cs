// Stand-in for Cinemachine: the virtual camera is a plain component (enabled, transform); nothing
// drives the real camera from it here.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour { }
}
