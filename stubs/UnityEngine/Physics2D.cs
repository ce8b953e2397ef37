// Stands in for the Unity engine's 2D physics, plainly: bodies move by MovePosition, velocity and
// gravity, hinge joints hold their anchor on the connected body, and overlapping circles send
// OnTriggerEnter2D. There is no collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Impulse = 1
    }

    public static class Physics2D
    {
        private static readonly Vector2 gravity = new Vector2(0, -9.81f);
        private static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Step(float dt)
        {
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            List<HingeJoint2D> joints = new List<HingeJoint2D>();
            List<CircleCollider2D> circles = new List<CircleCollider2D>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is Rigidbody2D body)
                        bodies.Add(body);
                    else if (c is HingeJoint2D joint && joint.enabled)
                        joints.Add(joint);
                    else if (c is CircleCollider2D circle && circle.enabled)
                        circles.Add(circle);
                }
            }
            foreach (Rigidbody2D body in bodies)
                body.Step(dt, gravity);
            foreach (HingeJoint2D joint in joints)
                joint.Hold();
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            foreach (CircleCollider2D trigger in circles)
            {
                // No Rigidbody2D is needed on either object, so two bare trigger circles still
                // report a contact, whereas Unity sends OnTriggerEnter2D only when at least one of
                // the pair has a Rigidbody2D.
                if (!trigger.isTrigger)
                    continue;
                foreach (CircleCollider2D other in circles)
                {
                    if (other == trigger || !trigger.Overlaps(other))
                        continue;
                    (int, int) pair = trigger.id < other.id ? (trigger.id, other.id) : (other.id, trigger.id);
                    if (!now.Add(pair) || touching.Contains(pair))
                        continue;
                    Engine.SendTo(trigger.gameObject, "OnTriggerEnter2D", other);
                    Engine.SendTo(other.gameObject, "OnTriggerEnter2D", trigger);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        internal static void Clear()
        {
            touching.Clear();
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float gravityScale = 1;
        public Vector2 velocity;
        public float angularVelocity;
        private bool sleeping;
        private bool moving;
        private Vector2 moveTarget;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void MovePosition(Vector2 target)
        {
            moveTarget = target;
            moving = true;
        }

        /// <summary>
        /// An impulse on a body of mass 1.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force;
            sleeping = false;
        }

        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }

        internal void Step(float dt, Vector2 gravity)
        {
            if (moving)
            {
                moving = false;
                sleeping = false;
                position = moveTarget;
                return;
            }
            if (sleeping)
                return;
            if (!isKinematic)
                velocity += gravity * gravityScale * dt;
            position += velocity * dt;
            transform.Rotate(0, 0, angularVelocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>
        /// Fitted to the sprite, as Unity does when the collider is added beside a SpriteRenderer.
        /// </summary>
        internal override void OnAdded()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null)
            {
                Bounds b = sr.sprite.bounds;
                offset = b.center;
                radius = Mathf.Max(b.extents.x, b.extents.y);
            }
        }

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(offset), Vector3.one * WorldRadius * 2); }
        }

        internal bool Overlaps(CircleCollider2D other)
        {
            return (bounds.center - other.bounds.center).magnitude < WorldRadius + other.WorldRadius;
        }
    }

    public class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public Vector2 anchor;
        private Vector2 connectedAnchor;
        private Rigidbody2D configuredFor;

        internal override void OnEnabledChanged()
        {
            configuredFor = null;
        }

        internal void Hold()
        {
            if (connectedBody == null)
                return;
            if (configuredFor != connectedBody)
            {
                configuredFor = connectedBody;
                connectedAnchor = connectedBody.transform.InverseTransformPoint(transform.TransformPoint(anchor));
            }
            Vector3 target = connectedBody.transform.TransformPoint(connectedAnchor);
            // The body is moved so that its anchor lands on the target, and its velocity is then
            // zeroed on every step, so a hinged body never swings under gravity as it would on a
            // Unity hinge.
            transform.position += target - transform.TransformPoint(anchor);
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (body != null)
                body.velocity = Vector2.zero;
        }
    }
}
