// Stand-in for the post-processing package's UnityEngine.PostProcessing GraphicsUtils (package not available here).
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }
    }
}
