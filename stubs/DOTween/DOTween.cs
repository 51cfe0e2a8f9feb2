// Stand-in for the DOTween package's DG.Tweening namespace (package not available here; files only import it).
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
