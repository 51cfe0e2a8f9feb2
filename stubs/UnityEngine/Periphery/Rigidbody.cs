// Stand-in for Unity's Rigidbody (engine not available here; only the angular velocity is kept).
namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity { get; set; } = 7f;

        public Vector3 angularVelocity { get; set; }

        /// <summary>
        /// The body is unrotated with unit inertia here: Force and Acceleration act over this frame's
        /// deltaTime, Impulse and VelocityChange at once; the result is capped at maxAngularVelocity.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Vector3 change = mode == ForceMode.Force || mode == ForceMode.Acceleration ? torque * Time.deltaTime : torque;
            angularVelocity = Vector3.ClampMagnitude(angularVelocity + change, maxAngularVelocity);
        }
    }
}
