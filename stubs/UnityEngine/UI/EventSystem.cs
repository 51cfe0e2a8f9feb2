// Stand-in for Unity's UnityEngine.EventSystems EventSystem, PointerEventData and RaycastResult (engine not available here).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        /// <summary>
        /// Fills raycastResults with every active object holding an enabled raycast-target Graphic
        /// whose screen rectangle holds eventData.position, topmost (latest in hierarchy order)
        /// first. A CanvasGroup with blocksRaycasts off hides everything below it.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<KeyValuePair<List<int>, GameObject>>();
            var corners = new Vector3[4];
            // Unlike Unity, this stub tests every Graphic directly. Unity's RaycastAll asks only
            // the registered raycasters, so there a graphic whose canvas has no GraphicRaycaster
            // is never hit.
            foreach (Graphic graphic in FindObjectsOfType<Graphic>())
            {
                RectTransform rt = graphic.transform as RectTransform;
                if (!graphic.isActiveAndEnabled || !graphic.raycastTarget || rt == null || !BlocksRaycasts(rt))
                {
                    continue;
                }
                rt.GetWorldCorners(corners);
                Vector2 p = eventData.position;
                if (p.x >= corners[0].x && p.x <= corners[2].x && p.y >= corners[0].y && p.y <= corners[2].y)
                {
                    hits.Add(new KeyValuePair<List<int>, GameObject>(HierarchyOrder(rt), graphic.gameObject));
                }
            }
            hits.Sort((a, b) => CompareOrder(b.Key, a.Key));
            foreach (var hit in hits)
            {
                raycastResults.Add(new RaycastResult { gameObject = hit.Value });
            }
        }

        static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Sibling indices from the root down to t.</summary>
        static List<int> HierarchyOrder(Transform t)
        {
            var order = new List<int>();
            for (; t != null; t = t.parent)
            {
                order.Insert(0, t.GetSiblingIndex());
            }
            return order;
        }

        static int CompareOrder(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
            {
                if (a[i] != b[i])
                {
                    return a[i].CompareTo(b[i]);
                }
            }
            return a.Count.CompareTo(b.Count);
        }
    }

    public class PointerEventData
    {
        /// <summary>
        /// The argument is ignored in this stub, whereas Unity's PointerEventData keeps it as its
        /// event system.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    /// <summary>
    /// Only gameObject is held here, unlike Unity's RaycastResult, which also carries module,
    /// distance and depth.
    /// </summary>
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
