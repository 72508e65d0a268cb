// Stand-in for Unity's physics, plain: colliders are world boxes taken from their mesh and
// transform, rigidbodies fall by gravity and move by their velocity each fixed step, a body that
// comes down onto a solid collider rests on its top (no other solid collisions), and trigger enters
// are sent when a pair with a trigger begins to overlap. Not Unity itself.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };
        int mask;

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int m) => new LayerMask { mask = m };

        /// <summary>Layers get their numbers from their names on first use.</summary>
        public static int NameToLayer(string name)
        {
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (m, n) => m | 1 << NameToLayer(n));
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Bounds LocalBounds => new Bounds();

        public Bounds bounds => WorldBox(transform, LocalBounds);

        internal static Bounds WorldBox(Transform transform, Bounds local)
        {
            Vector3 lo = local.min, hi = local.max;
            Bounds world = new Bounds(transform.TransformPoint(lo), Vector3.zero);
            for (int i = 1; i < 8; i++)
                world.Encapsulate(new Bounds(transform.TransformPoint(new Vector3(
                    (i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)), Vector3.zero));
            return world;
        }

        internal bool InPlay => enabled && !destroyed && gameObject.live && gameObject.activeInHierarchy;
    }

    public class MeshCollider : Collider
    {
        public bool convex;
        public Mesh sharedMesh;

        internal override Bounds LocalBounds => (sharedMesh ?? GetComponent<MeshFilter>()?.mesh)?.bounds ?? new Bounds();
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;

        public void AddForceAtPosition(Vector3 force, Vector3 position) => velocity += force / mass * Time.fixedDeltaTime;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        // Unity's default contact offset: a bottom this little below a top still lands on it.
        const float contactOffset = 0.01f;

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction)
        {
            var box = new Bounds(center, halfExtents * 2f);
            return Colliders().Any(c => (layerMask & 1 << c.gameObject.layer) != 0
                && (!c.isTrigger || queryTriggerInteraction == QueryTriggerInteraction.Collide) && c.bounds.Overlaps(box));
        }

        static Collider[] Colliders() =>
            Engine.LiveObjects().SelectMany(go => go.components.OfType<Collider>()).Where(c => c.InPlay).ToArray();

        internal static void Step()
        {
            Collider[] colliders = Colliders();
            foreach (Rigidbody body in Engine.LiveObjects().SelectMany(go => go.components.OfType<Rigidbody>()).ToArray())
                Fall(body, colliders);

            Bounds[] boxes = colliders.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !boxes[i].Overlaps(boxes[j])) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b));
                }
            touching = now;
            foreach (var (a, b) in entered)
            {
                SendTrigger(a.gameObject, b);
                SendTrigger(b.gameObject, a);
            }
        }

        /// <summary>Gravity, then the move; a box that comes down onto the top of a solid collider of
        /// another object rests on the highest such top and loses its downward velocity.</summary>
        static void Fall(Rigidbody body, Collider[] colliders)
        {
            body.velocity += gravity * Time.fixedDeltaTime;
            Collider own = body.GetComponent<Collider>();
            Vector3 start = body.transform.position;
            Bounds before = own != null ? own.bounds : new Bounds();
            body.transform.position += body.velocity * Time.fixedDeltaTime;
            if (body.velocity.y >= 0 || own == null || !own.InPlay) return;
            Bounds after = own.bounds;
            float? top = null;
            foreach (Collider solid in colliders)
            {
                Bounds b = solid.bounds;
                if (!solid.isTrigger && solid.gameObject != body.gameObject && before.min.y >= b.max.y - contactOffset
                    && after.min.y < b.max.y && after.min.x < b.max.x && b.min.x < after.max.x
                    && after.min.z < b.max.z && b.min.z < after.max.z && (top == null || b.max.y > top))
                    top = b.max.y;
            }
            if (top == null) return;
            // Measured from the start of the step, so a body that already rests keeps its height exactly.
            body.transform.position = new Vector3(body.transform.position.x, start.y + (top.Value - before.min.y), body.transform.position.z);
            body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
        }

        static void SendTrigger(GameObject target, Collider other)
        {
            if (!target.live || !target.activeInHierarchy) return;
            foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToArray())
                if (mb.isActiveAndEnabled) Engine.Send(mb, "OnTriggerEnter", other);
        }

        internal static void Reset() => touching.Clear();
    }
}
