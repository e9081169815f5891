// Stand-in for the game engine's (UnityEngine) 2D physics: box colliders, trigger enters (sent by
// the frame loop) and point raycasts.
using System;
using System.Linq;

namespace UnityEngine
{
    // A box of the given size, centred on its object.
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Holds(Vector2 point)
        {
            Vector3 centre = transform.position;
            return Math.Abs(point.x - centre.x) <= size.x / 2 && Math.Abs(point.y - centre.y) <= size.y / 2;
        }

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }
    }

    public class Collision2D
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    // Only the zero direction is used: a ray is a point. Every collider is on the default layer.
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = 0, int layerMask = 1)
        {
            return RaycastAll(origin, direction, distance).FirstOrDefault();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = 0)
        {
            return Engine.Live<Collider2D>().Where(c => c.Holds(origin)).Select(c => new RaycastHit2D { collider = c }).ToArray();
        }
    }
}
