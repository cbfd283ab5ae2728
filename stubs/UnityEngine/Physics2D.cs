// A plain stand-in for the game engine's 2D physics, not the engine: axis-aligned boxes (a circle
// counts as its square), gravity and push-out for dynamic bodies, contact messages and shape casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force, Impulse
    }

    public enum RigidbodyType2D
    {
        Dynamic, Kinematic, Static
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1f;
        public float mass = 1f;
        internal Vector2 force;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                this.force += force;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        public Bounds bounds
        {
            // The box is centred on the transform and never grows with rotation, unlike Unity,
            // whose bounds enclose a rotated collider.
            get { return new Bounds(transform.position, Size); }
        }

        internal virtual Vector2 Size
        {
            get { return Vector2.zero; }
        }

        internal bool Live
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Size
        {
            get { return size; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Size
        {
            get { return new Vector2(radius * 2, radius * 2); }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask layerMask)
        {
            this.layerMask = layerMask;
            useLayerMask = true;
        }
    }

    public static class Physics2D
    {
        static readonly Vector2 Gravity = new Vector2(0, -9.81f);

        const float Touch = 0.001f;
        const float MaxMove = 0.25f;
        static List<(Collider2D a, Collider2D b)> contacts = new List<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders()
        {
            return Engine.objects.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.Live).ToList();
        }

        // Overlap of two boxes on each axis; negative where they are apart.
        static Vector2 Overlap(Bounds a, Bounds b)
        {
            return new Vector2(Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x),
                               Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y));
        }

        internal static void Step()
        {
            float dt = Time.deltaTime;
            List<Collider2D> colliders = Colliders();
            foreach (Rigidbody2D body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList())
            {
                if (body.bodyType != RigidbodyType2D.Dynamic)
                {
                    continue;
                }
                body.velocity += (Gravity * body.gravityScale + body.force / body.mass) * dt;
                body.force = Vector2.zero;
                Vector2 move = body.velocity * dt;
                int steps = Math.Max(1, (int)Math.Ceiling(move.magnitude / MaxMove));
                for (int i = 0; i < steps; i++)
                {
                    body.transform.position += (Vector3)(move / steps);
                    PushOut(body, colliders);
                }
            }
            UpdateContacts(colliders);
        }

        // Moves a dynamic body out of each solid collider along the shallowest axis and takes away
        // the velocity into it.
        static void PushOut(Rigidbody2D body, List<Collider2D> colliders)
        {
            foreach (Collider2D own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
            {
                foreach (Collider2D other in colliders.Where(c => !c.isTrigger && c.attachedRigidbody != body))
                {
                    Bounds a = own.bounds, b = other.bounds;
                    Vector2 overlap = Overlap(a, b);
                    if (overlap.x <= 0 || overlap.y <= 0)
                    {
                        continue;
                    }
                    if (overlap.x < overlap.y)
                    {
                        float side = a.center.x < b.center.x ? -1 : 1;
                        body.transform.position += new Vector3(side * overlap.x, 0);
                        if (body.velocity.x * side < 0)
                        {
                            body.velocity.x = 0;
                        }
                    }
                    else
                    {
                        float side = a.center.y < b.center.y ? -1 : 1;
                        body.transform.position += new Vector3(0, side * overlap.y);
                        if (body.velocity.y * side < 0)
                        {
                            body.velocity.y = 0;
                        }
                    }
                }
            }
        }

        static void UpdateContacts(List<Collider2D> colliders)
        {
            var now = new List<(Collider2D a, Collider2D b)>();
            Rigidbody2D[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = bodies[i], bodyB = bodies[j];
                    Vector2 overlap = Overlap(a.bounds, b.bounds);
                    if ((bodyA != null || bodyB != null) && bodyA != bodyB && overlap.x >= -Touch && overlap.y >= -Touch)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
            {
                contacts.Remove(pair);
                if (!pair.a.destroyed && !pair.b.destroyed)
                {
                    Notify(pair.a, pair.b, "Exit");
                }
            }
            foreach (var pair in now.Where(p => !contacts.Contains(p)))
            {
                contacts.Add(pair);
                Notify(pair.a, pair.b, "Enter");
            }
        }

        static void Notify(Collider2D a, Collider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Send(a, b, trigger, phase);
            Send(b, a, trigger, phase);
        }

        // Messages go to the collider's object and to its body's object if that is another.
        static void Send(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            object argument = other;
            if (!trigger)
            {
                Bounds a = self.bounds, b = other.bounds;
                Vector2 overlap = Overlap(a, b);
                Vector2 normal = overlap.x < overlap.y ? new Vector2(a.center.x < b.center.x ? -1 : 1, 0)
                                                       : new Vector2(0, a.center.y < b.center.y ? -1 : 1);
                ContactPoint2D[] points = phase == "Enter" ? new[] { new ContactPoint2D { normal = normal } } : new ContactPoint2D[0];
                argument = new Collision2D { collider = other, contacts = points };
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            List<GameObject> receivers = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                receivers.Add(body.gameObject);
            }
            foreach (GameObject receiver in receivers)
            {
                foreach (MonoBehaviour behaviour in receiver.components.OfType<MonoBehaviour>().ToList())
                {
                    behaviour.Send(message, argument);
                }
            }
        }

        public static int BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance)
        {
            results.Clear();
            // The angle argument is ignored, so the cast box is never rotated, unlike Unity.
            Vector2 end = origin + direction.normalized * distance;
            // The search area is one box around start and end, so for a diagonal direction it also
            // covers corners the moving box never passes through, unlike Unity's swept shape.
            Vector2 sweptSize = new Vector2(size.x + Math.Abs(end.x - origin.x), size.y + Math.Abs(end.y - origin.y));
            Bounds swept = new Bounds((origin + end) * 0.5f, sweptSize);
            foreach (Collider2D collider in Colliders())
            {
                bool layerPasses = !contactFilter.useLayerMask || (contactFilter.layerMask & (1 << collider.gameObject.layer)) != 0;
                Vector2 overlap = Overlap(swept, collider.bounds);
                if ((contactFilter.useTriggers || !collider.isTrigger) && layerPasses && overlap.x >= 0 && overlap.y >= 0)
                {
                    // The distance is measured to the collider's centre, not to where the moving
                    // box first touches it as in Unity, where a collider already touching at the
                    // origin gives zero.
                    Vector2 toCollider = (Vector2)collider.bounds.center - origin;
                    results.Add(new RaycastHit2D { collider = collider, distance = toCollider.magnitude });
                }
            }
            results.Sort((x, y) => x.distance.CompareTo(y.distance));
            return results.Count;
        }

        public static int CircleCast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance)
        {
            return BoxCast(origin, new Vector2(radius * 2, radius * 2), 0f, direction, contactFilter, results, distance);
        }
    }
}
