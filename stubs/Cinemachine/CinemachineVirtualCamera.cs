// Stand-in for Cinemachine's CinemachineVirtualCamera (package not available here; nothing is called on it).
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
    }
}
