// Stand-ins for Unity's Animator (states on one-second placeholder clips), NavMeshAgent (open ground,
// straight paths) and ParticleSystem (play/stop, modules that write through, trigger colliders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        [NonSerialized] readonly Dictionary<int, string> states = new Dictionary<int, string>();
        [NonSerialized] readonly Dictionary<int, float> times = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        /// <summary>
        /// Unity hashes names with its own function, so these ids agree with each other but not
        /// with the values Unity gives.
        /// </summary>
        public static int StringToHash(string name)
        {
            int h = 17;
            foreach (char ch in name) h = unchecked(h * 31 + ch);
            return h;
        }

        public void Play(string stateName) { Play(stateName, 0); }
        public void Play(string stateName, int layer)
        {
            // Unity's Play treats layer -1 as the first layer holding the state; here any negative
            // layer plays on layer 0.
            if (layer < 0) layer = 0;
            states[layer] = stateName;
            times[layer] = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            string s;
            states.TryGetValue(layer, out s);
            return new AnimatorStateInfo { state = s, normalizedTime = s == null ? 0 : times[layer] };
        }

        /// <summary>
        /// True for any state id once a controller is set, unlike Unity, which checks that the
        /// layer holds that state.
        /// </summary>
        public bool HasState(int layer, int stateID) { return runtimeAnimatorController != null; }

        public void SetFloat(int id, float value) { floats[id] = value; }
        /// <summary>
        /// dampTime and deltaTime are ignored and the value is set at once, where Unity moves it
        /// toward the value over dampTime.
        /// </summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime) { floats[id] = value; }
        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }

        // a played state runs for a second of scaled time, stays one more frame once complete, then its layer leaves it
        internal void Advance(float dt)
        {
            foreach (int layer in new List<int>(states.Keys))
            {
                if (states[layer] == null) continue;
                if (times[layer] >= 1f) states[layer] = null;
                else times[layer] += dt * speed;
            }
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public struct MinMaxCurve
    {
        public float constant;
        public MinMaxCurve(float constant) { this.constant = constant; }
        public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
    }

    public class ParticleSystem : Component
    {
        public float shapeRadius = 1f;
        public int maxParticles = 1000;
        public float startDelay;
        public float duration = 5f;
        public float time;
        [NonSerialized] bool playing;
        [NonSerialized] readonly List<Component> triggerColliders = new List<Component>();

        public bool isPlaying { get { return playing; } }

        public struct ShapeModule
        {
            internal ParticleSystem system;
            public float radius { get { return system.shapeRadius; } set { system.shapeRadius = value; } }
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public int maxParticles { get { return system.maxParticles; } set { system.maxParticles = value; } }
            public MinMaxCurve startDelay { get { return system.startDelay; } set { system.startDelay = value.constant; } }
            public float duration { get { return system.duration; } }
        }

        public struct TriggerModule
        {
            internal ParticleSystem system;
            public void SetCollider(int index, Component collider)
            {
                List<Component> list = system.triggerColliders;
                while (list.Count <= index) list.Add(null);
                list[index] = collider;
            }
        }

        public ShapeModule shape { get { return new ShapeModule { system = this }; } }
        public MainModule main { get { return new MainModule { system = this }; } }
        public TriggerModule trigger { get { return new TriggerModule { system = this }; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Family(withChildren)) p.playing = true;
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        /// <summary>
        /// stopBehavior is ignored, where Unity's StopEmittingAndClear also removes live particles.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Family(withChildren)) p.playing = false;
        }

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        // while a system plays with trigger colliders set, its object gets OnParticleTrigger each physics step
        internal static void SendTriggers()
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (ParticleSystem p in go.GetComponents<ParticleSystem>())
                {
                    if (!p.playing) continue;
                    p.time += Time.deltaTime;
                    // One non-null collider sends the message every step without testing any
                    // particle, where Unity sends it only when particles meet the trigger's
                    // conditions.
                    if (p.triggerColliders.Exists(c => c != null)) Engine.SendToObject(go, "OnParticleTrigger");
                }
            }
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public bool updatePosition = true;
        [NonSerialized] Vector3 position;
        [NonSerialized] Vector3 target;
        [NonSerialized] bool hasPath;

        public Vector3 nextPosition { get { return position; } set { position = value; } }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        public float remainingDistance
        {
            get
            {
                if (!hasPath) return 0f;
                Vector3 d = target - position;
                d.y = 0;
                return d.magnitude;
            }
        }

        public Vector3 desiredVelocity
        {
            get
            {
                if (remainingDistance <= stoppingDistance) return Vector3.zero;
                Vector3 d = target - position;
                d.y = 0;
                return d.normalized * speed;
            }
        }

        // open ground: the agent turns toward where it is heading
        internal void Advance()
        {
            // Only reads the transform and never moves it, unlike Unity, whose agent moves the
            // transform along its path when updatePosition is true.
            if (updatePosition) position = transform.position;
            Vector3 v = desiredVelocity;
            if (updateRotation && v.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(v);
        }
    }
}
