// Stand-in for Unity's UnityEngine.Animator: no poses, only which state plays and since when, so
// that animation events fire at their time. Stand-in-only: `defaultState` (played when the
// Animator becomes active: its object activated or the component re-enabled) and `AddEvent`
// (registered by prefab builders in place of the events stored in Unity's animation clips;
// delivered through gameObject.SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        private class AnimEvent
        {
            public string state;
            public float time;
            public string function;
            public object parameter;
        }

        public string defaultState;
        private List<AnimEvent> events = new List<AnimEvent>();
        private string state;          // the playing state, null for none
        private float elapsed;         // scaled seconds into the state
        private float firedTo;         // events before this time have fired
        private bool firedToIncl;      // and those exactly at it too
        private int playCount;

        public void AddEvent(string state, float time, string function, object parameter = null)
        {
            int i = events.FindLastIndex(e => e.time <= time) + 1;   // kept in time order, ties as added
            events.Insert(i, new AnimEvent { state = state, time = time, function = function, parameter = parameter });
        }

        // Unity's default normalizedTime (-infinity) keeps a state already playing; a given one
        // restarts it at that fraction of the state's length (here: its last event's time).
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (stateName == state) return;
                normalizedTime = 0f;
            }
            float length = 0f;
            foreach (AnimEvent e in events)
                if (e.state == stateName) length = Mathf.Max(length, e.time);
            Begin(stateName, normalizedTime * length);
        }

        private void Begin(string stateName, float start)
        {
            state = stateName;
            elapsed = firedTo = start;
            firedToIncl = false;
            playCount++;
        }

        // Like Unity's Animator, becoming active (object activated or component enabled) starts over
        // in the default state; a Play call right after that replaces it.
        internal override void EngineOnEnable()
        {
            if (string.IsNullOrEmpty(defaultState)) state = null;
            else Begin(defaultState, 0f);
        }

        internal override void EngineUpdate()
        {
            if (state == null) return;

            elapsed += Time.deltaTime;
            var due = events.FindAll(e => e.state == state && e.time <= elapsed
                && (e.time > firedTo || (e.time == firedTo && !firedToIncl)));
            firedTo = elapsed;
            firedToIncl = true;
            int startCount = playCount;
            foreach (AnimEvent e in due)
            {
                gameObject.SendMessage(e.function, e.parameter);
                // A callback that replays, disables or deactivates the Animator ends this pass.
                if (playCount != startCount || !enabled || !gameObject.activeInHierarchy) return;
            }
        }
    }
}
