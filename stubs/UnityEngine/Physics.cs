// A stand-in for Unity: plain 2D physics with no collision response. Bodies move by their
// velocity; colliders are axis-aligned boxes and circles, scaled by the transform.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>
        /// The body turns at once in this stub, unlike Unity, which applies MoveRotation during the
        /// next physics step.
        /// </summary>
        public void MoveRotation(float angle) => transform.rotation = new Quaternion(angle);
        public void SetRotation(Quaternion rotation) => transform.rotation = rotation;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Vector2 center => transform.position;

        /// <summary>
        /// The point of the shape nearest to point: point itself when inside.
        /// </summary>
        internal abstract Vector2 Closest(Vector2 point);

        /// <summary>
        /// How far along the normalized direction the ray meets the shape, or -1.
        /// </summary>
        internal abstract float Cast(Vector2 origin, Vector2 direction);

        internal bool OverlapsCircle(Vector2 point, float radius) => (Closest(point) - point).magnitude <= radius;

        internal bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D circle)
            {
                return OverlapsCircle(circle.center, circle.worldRadius);
            }
            if (this is CircleCollider2D mine)
            {
                return other.OverlapsCircle(center, mine.worldRadius);
            }
            Vector2 a = ((BoxCollider2D)this).halfSize;
            Vector2 b = ((BoxCollider2D)other).halfSize;
            Vector2 gap = center - other.center;
            return MathF.Abs(gap.x) <= a.x + b.x && MathF.Abs(gap.y) <= a.y + b.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 halfSize => new Vector2(size.x * MathF.Abs(transform.lossyScale.x), size.y * MathF.Abs(transform.lossyScale.y)) / 2;

        internal override Vector2 Closest(Vector2 point)
        {
            Vector2 c = center;
            Vector2 h = halfSize;
            return new Vector2(Mathf.Clamp(point.x, c.x - h.x, c.x + h.x), Mathf.Clamp(point.y, c.y - h.y, c.y + h.y));
        }

        internal override float Cast(Vector2 origin, Vector2 direction)
        {
            float near = 0;
            float far = float.MaxValue;
            float[] o = { origin.x, origin.y };
            float[] d = { direction.x, direction.y };
            float[] min = { center.x - halfSize.x, center.y - halfSize.y };
            float[] max = { center.x + halfSize.x, center.y + halfSize.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (MathF.Abs(d[axis]) < 1e-6f)
                {
                    if (o[axis] < min[axis] || o[axis] > max[axis])
                    {
                        return -1;
                    }
                    continue;
                }
                float t1 = (min[axis] - o[axis]) / d[axis];
                float t2 = (max[axis] - o[axis]) / d[axis];
                near = MathF.Max(near, MathF.Min(t1, t2));
                far = MathF.Min(far, MathF.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float worldRadius => radius * MathF.Max(MathF.Abs(transform.lossyScale.x), MathF.Abs(transform.lossyScale.y));

        internal override Vector2 Closest(Vector2 point)
        {
            Vector2 offset = point - center;
            return offset.magnitude <= worldRadius ? point : center + offset.normalized * worldRadius;
        }

        internal override float Cast(Vector2 origin, Vector2 direction)
        {
            Vector2 m = origin - center;
            float b = Vector2.Dot(m, direction);
            float c = Vector2.Dot(m, m) - worldRadius * worldRadius;
            if (c <= 0)
            {
                return 0;
            }
            float discriminant = b * b - c;
            return b > 0 || discriminant < 0 ? -1 : -b - MathF.Sqrt(discriminant);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest enabled collider on layerMask that the ray meets within distance; a ray
        /// that starts inside a collider meets it at once.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 unit = direction.normalized;
            Collider2D nearest = Colliders(layerMask)
                .Select(c => (collider: c, at: c.Cast(origin, unit)))
                .Where(hit => hit.at >= 0 && hit.at <= distance)
                .OrderBy(hit => hit.at)
                .FirstOrDefault().collider;
            return new RaycastHit2D { collider = nearest };
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => c.OverlapsCircle(point, radius)).ToArray();
        }

        private static System.Collections.Generic.IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return Engine.ActiveObjects
                .Where(o => (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.components)
                .OfType<Collider2D>()
                .Where(c => c.enabled);
        }
    }
}
