// Stand-in for Unity's Handheld (engine not available here; a vibration is logged).
namespace UnityEngine
{
    public class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Vibrate");
        }
    }
}
