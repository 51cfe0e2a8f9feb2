/*
 * Declares no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace MiniGame
{
    public class LaunchBallController : MonoBehaviour
    {
    }
}
