/*
 * Loads a trail prefab from Resources by id, returning null when none exists.
 */
using UnityEngine;

namespace MiniGame
{
    public class SetBallTrail :  MonoBehaviour
    {
        public GameObject GetTrail(string id)
        {
            return Resources.Load<GameObject>("Trails/particle_system_perfect_trail_" + id);
        }
    }
}
