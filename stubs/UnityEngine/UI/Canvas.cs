// Stand-in for Unity's Canvas and CanvasGroup (engine not available here).
namespace UnityEngine
{
    /// <summary>The root of a UI; enabled comes from Behaviour.</summary>
    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>
    /// alpha is stored for the host to read; interactable and blocksRaycasts apply to the objects
    /// below it (Selectable.IsInteractable, EventSystem.RaycastAll).
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }
}
