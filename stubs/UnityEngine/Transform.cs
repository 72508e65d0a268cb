// Stand-in for Unity's Transform and RectTransform: a parent/child hierarchy whose world pose
// follows from the local poses. Not Unity itself.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value.normalized; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 lossyScale => parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform == null ? value.normalized : (Quaternion.Inverse(parentTransform.rotation) * value.normalized).normalized;
        }

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// Scale is applied on the point's own axes before rotation, so under a rotated child of a
        /// non-uniformly scaled parent this gives other points than Unity, whose matrices can
        /// shear.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>Rotates about the object's own axes.</summary>
        public void Rotate(Vector3 eulers) => localRotation = localRot * Quaternion.Euler(eulers);

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            GameObject go = gameObject;
            bool wasRunning = go.live && go.activeInHierarchy;
            Vector3 worldPos = position, worldScale = lossyScale;
            Quaternion worldRot = rotation;
            SceneManagement.SceneData scene = root.gameObject.sceneData;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (newParent == null) go.sceneData = scene;
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(worldScale.x / ps.x, worldScale.y / ps.y, worldScale.z / ps.z);
            }
            bool running = go.live && go.activeInHierarchy;
            if (!wasRunning && running) Engine.Activate(go);
            else if (wasRunning && !running) Engine.Deactivate(go);
        }

        /// <summary>
        /// Only direct children with exactly this name match: a path with '/' finds nothing,
        /// whereas Unity's Transform.Find follows it down the hierarchy.
        /// </summary>
        public Transform Find(string childName)
        {
            foreach (Transform child in children)
                if (child.gameObject.name == childName) return child;
            return null;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal void CopyFrom(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
            localScl = other.localScl;
        }

        internal void Attach(Transform newParent)
        {
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        internal void Detach()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        internal void ReplaceWith(Transform other)
        {
            other.CopyFrom(this);
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            other.parentTransform = parentTransform;
            foreach (Transform child in children) child.parentTransform = other;
            other.children.AddRange(children);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
