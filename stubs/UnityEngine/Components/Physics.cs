// Stand-in for Unity's UnityEngine.Physics: a plain step run once a frame by the Host with the
// scaled delta time. Each Rigidbody on an active object falls (gravity) and moves by its velocity;
// the colliders on its own object, taken as axis-aligned boxes (rotation and scale ignored), are
// checked against every other collider on an active object. Triggers send
// OnTriggerEnter/OnTriggerExit(Collider) when an overlap begins/ends; a solid collider met while
// falling or resting puts the body on top of it and bounces it (the larger bounciness of the two
// materials; a rebound under 1 unit/s stops it) and sends OnCollisionEnter(Collision) when the
// contact begins. Messages go to the rigidbody's object.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        private const float Gravity = 9.81f, TouchGap = 1e-4f, RestSpeed = 1f;

        private class Contacts
        {
            public HashSet<Collider> triggers = new HashSet<Collider>();
            public HashSet<Collider> solids = new HashSet<Collider>();
        }

        private static readonly Dictionary<Rigidbody, Contacts> contacts = new Dictionary<Rigidbody, Contacts>();

        public static void Simulate(float step)
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            // Bodies no longer live and active lose their contacts silently, as in Unity.
            var live = new HashSet<Rigidbody>(bodies);
            foreach (Rigidbody rb in new List<Rigidbody>(contacts.Keys))
                if (!live.Contains(rb)) contacts.Remove(rb);

            foreach (Rigidbody rb in bodies)
            {
                if (!rb.gameObject.activeInHierarchy) continue;   // deactivated by an earlier body's message
                if (!contacts.TryGetValue(rb, out Contacts was)) contacts[rb] = was = new Contacts();
                Step(rb, step, was);
            }
        }

        private static void Step(Rigidbody rb, float step, Contacts was)
        {
            GameObject go = rb.gameObject;
            var own = new List<Collider>();
            var others = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                (c.gameObject == go ? own : others).Add(c);

            Vector3 v = rb.velocity;
            if (rb.useGravity) v.y -= Gravity * step;
            Vector3 from = rb.transform.position;
            Vector3 pos = from + v * step;

            // Solid contacts: lift the body onto the highest solid it overlaps while not rising.
            var solids = new HashSet<Collider>();
            float top = float.NegativeInfinity, bounce = 0f;
            if (v.y <= 0f)
            {
                foreach (Collider a in own)
                {
                    if (a.isTrigger) continue;
                    foreach (Collider b in others)
                    {
                        if (b.isTrigger || !Landing(a, from, pos, b)) continue;
                        solids.Add(b);
                        // the object's y that puts this collider's bottom on b's top
                        float bTop = b.WorldCenter(b.transform.position).y + b.HalfExtents.y;
                        top = Mathf.Max(top, bTop - (a.LocalCenter.y - a.HalfExtents.y));
                        bounce = Mathf.Max(bounce, Bounciness(a), Bounciness(b));
                    }
                }
                if (solids.Count > 0)
                {
                    pos.y = top;
                    v.y = -v.y * bounce;
                    if (Mathf.Abs(v.y) < RestSpeed) v.y = 0f;
                }
            }
            rb.velocity = v;
            rb.transform.position = pos;

            var triggers = new HashSet<Collider>();
            foreach (Collider a in own)
                foreach (Collider b in others)
                    if ((a.isTrigger || b.isTrigger) && Overlap(a, pos, b)) triggers.Add(b);

            // Exits only for colliders still there; one disabled or deactivated is forgotten quietly.
            var left = new List<Collider>();
            foreach (Collider b in was.triggers)
                if (!triggers.Contains(b) && others.Contains(b)) left.Add(b);
            var entered = new List<Collider>();
            foreach (Collider b in triggers)
                if (!was.triggers.Contains(b)) entered.Add(b);
            var landed = new List<Collider>();
            foreach (Collider b in solids)
                if (!was.solids.Contains(b)) landed.Add(b);
            was.triggers = triggers;
            was.solids = solids;

            foreach (Collider b in left) Send(go, "OnTriggerExit", b);
            foreach (Collider b in entered) Send(go, "OnTriggerEnter", b);
            foreach (Collider b in landed) Send(go, "OnCollisionEnter", new Collision(b));
        }

        private static float Bounciness(Collider c) { return c.material != null ? c.material.bounciness : 0f; }

        private static bool Overlap(Collider a, Vector3 aPos, Collider b)
        {
            Vector3 ac = a.WorldCenter(aPos), ah = a.HalfExtents;
            Vector3 bc = b.WorldCenter(b.transform.position), bh = b.HalfExtents;
            return Mathf.Abs(ac.x - bc.x) < ah.x + bh.x
                && Mathf.Abs(ac.z - bc.z) < ah.z + bh.z
                && Mathf.Abs(ac.y - bc.y) < ah.y + bh.y;
        }

        // While not rising: x/z overlap at the new position and the box swept down over the step
        // meets b's height (touching its top counts), so a fast fall cannot pass through.
        private static bool Landing(Collider a, Vector3 from, Vector3 to, Collider b)
        {
            Vector3 ac = a.WorldCenter(to), ah = a.HalfExtents;
            Vector3 bc = b.WorldCenter(b.transform.position), bh = b.HalfExtents;
            float top0 = a.WorldCenter(from).y + ah.y, bottom1 = ac.y - ah.y;
            return Mathf.Abs(ac.x - bc.x) < ah.x + bh.x
                && Mathf.Abs(ac.z - bc.z) < ah.z + bh.z
                && bottom1 < bc.y + bh.y + TouchGap && top0 > bc.y - bh.y;
        }

        private static void Send(GameObject go, string message, object value)
        {
            if (go.activeInHierarchy) go.SendMessage(message, value);
        }
    }
}
