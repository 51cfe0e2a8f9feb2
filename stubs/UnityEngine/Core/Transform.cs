// Stand-in for Unity's Transform and RectTransform (the engine is not available here). Nothing
// rotates; UI positions are screen pixels.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Vector3 scale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public Transform GetChild(int index) { return children[index]; }
        public int GetSiblingIndex() { return parentTransform == null ? Engine.roots.IndexOf(go) : parentTransform.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            // A root Transform keeps its place here, whereas Unity reorders root objects within
            // the scene.
            if (parentTransform == null)
            {
                return;
            }
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Mathf.Clamp(index, 0, parentTransform.children.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            bool was = Engine.IsLive(go) && go.activeInHierarchy;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(go);
            }
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else if (!go.isPrefabAsset)
            {
                Engine.roots.Add(go);
            }
            // Only the position is carried over: localScale is left as it is, so lossyScale
            // changes under a scaled parent, whereas Unity also keeps world rotation and scale.
            if (worldPositionStays)
            {
                position = world;
            }
            bool now = Engine.IsLive(go) && go.activeInHierarchy;
            if (!was && now)
            {
                Engine.Activate(go);
            }
            else if (was && !now)
            {
                Engine.Deactivate(go);
            }
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Vector3 lossyScale { get { return parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPos); }
            set
            {
                if (parentTransform == null)
                {
                    localPos = value;
                    return;
                }
                var s = parentTransform.lossyScale;
                var d = value - parentTransform.position;
                localPos = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal virtual void CopyFrom(Transform src)
        {
            localPos = src.localPos;
            scale = src.scale;
        }

        /// <summary>Swaps a GameObject's Transform for another kind (AddComponent&lt;RectTransform&gt;).</summary>
        internal static Transform Replace(GameObject go, Type type)
        {
            var old = go.transform;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.go = go;
            t.CopyFrom(old);
            t.parentTransform = old.parentTransform;
            t.children = old.children;
            foreach (var c in t.children)
            {
                c.parentTransform = t;
            }
            if (t.parentTransform != null)
            {
                t.parentTransform.children[t.parentTransform.children.IndexOf(old)] = t;
            }
            go.components[0] = t;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            // This is localPosition here, whereas in Unity anchoredPosition is measured from the
            // anchors.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Here the size is always sizeDelta, whereas in Unity stretched anchors add the parent's
        /// size to it.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        /// <summary>Bottom-left, top-left, top-right, bottom-right, in world (screen) space.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            var s = lossyScale;
            var p = position;
            fourCornersArray[0] = p + new Vector3(r.xMin * s.x, r.yMin * s.y, 0);
            fourCornersArray[1] = p + new Vector3(r.xMin * s.x, r.yMax * s.y, 0);
            fourCornersArray[2] = p + new Vector3(r.xMax * s.x, r.yMax * s.y, 0);
            fourCornersArray[3] = p + new Vector3(r.xMax * s.x, r.yMin * s.y, 0);
        }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            if (src is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
                pivot = r.pivot;
            }
        }
    }
}
