// Stand-in for Unity's Handheld (engine not available here; vibrations are counted and logged).
namespace UnityEngine
{
    public class Handheld
    {
        /// <summary>Stand-in host API: how many times Vibrate was called.</summary>
        public static int VibrateCount;

        static Handheld()
        {
            Engine.Resetting += () => VibrateCount = 0;
        }

        public static void Vibrate()
        {
            VibrateCount++;
            Debug.Log("Vibrate");
        }
    }
}
