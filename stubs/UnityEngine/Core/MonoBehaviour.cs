// Stand-in for Unity's UnityEngine.MonoBehaviour (base of game scripts: coroutines, Invoke by name) and
// the coroutine types Coroutine and WaitForSeconds (a routine yields WaitForSeconds or null).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
        }

        // Calls the method (public or private, no parameter) after time seconds of scaled time.
        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.PendingInvoke { target = this, method = Lifecycle.Find(GetType(), methodName), at = Time.timeD + time });
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        internal int lastStepFrame = -1;
        double waitUntil = -1;     // scaled time

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready { get { return Time.timeD + 1e-5 >= waitUntil; } }

        // Runs the routine to its next yield and records how long it waits.
        internal void Step()
        {
            lastStepFrame = Time.frameCount;
            waitUntil = -1;
            bool more = false;
            Lifecycle.Call(() => more = routine.MoveNext());
            if (!more || done) { done = true; return; }
            if (routine.Current is WaitForSeconds w) waitUntil = Time.timeD + w.seconds;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
