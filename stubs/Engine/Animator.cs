// Stands in for UnityEngine.Animator: parameters, and what the controller asset gives (root motion, clip events, IK pass).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        class RootMotion { public string parameter; public Vector3 velocity; }

        [Serializable]
        class ClipEvent { public string parameter; public bool value; public float delay; public string method; }

        [SerializeField] List<RootMotion> _rootMotion = new List<RootMotion>();
        [SerializeField] List<ClipEvent> _events = new List<ClipEvent>();
        [SerializeField] bool _runsIK;
        [SerializeField] string _stillOn, _stillOff;
        bool _still;
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        readonly List<(double due, string method)> _pending = new List<(double, string)>();
        readonly Vector3[] _ikPositions = new Vector3[4];
        readonly Quaternion[] _ikRotations = new Quaternion[4];
        readonly float[] _ikPositionWeights = new float[4], _ikRotationWeights = new float[4];

        public bool RunsIK { set { _runsIK = value; } }

        public void AddRootMotion(string floatParameter, Vector3 localVelocity) => _rootMotion.Add(new RootMotion { parameter = floatParameter, velocity = localVelocity });

        /// <summary>A state without root motion, entered on one trigger and left on the other.</summary>
        public void SetStillState(string enter, string leave)
        {
            _stillOn = enter;
            _stillOff = leave;
        }

        public void AddEvent(string parameter, bool value, float delay, string method)
            => _events.Add(new ClipEvent { parameter = parameter, value = value, delay = delay, method = method });

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0;
        public bool GetBool(string name) => _bools.TryGetValue(name, out var v) && v;

        public void SetBool(string name, bool value)
        {
            bool old = GetBool(name);
            _bools[name] = value;
            if (old != value) Fire(name, value);
        }

        public void SetTrigger(string name)
        {
            _bools[name] = true;
            if (name == _stillOn) _still = true;
            if (name == _stillOff) _still = false;
            Fire(name, true);
        }

        /// <summary>
        /// IK goals set here are only stored and nothing in this class reads them back, whereas
        /// Unity applies them to the avatar in its IK solve.
        /// </summary>
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => _ikPositions[(int)goal] = goalPosition;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => _ikRotations[(int)goal] = goalRotation;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => _ikPositionWeights[(int)goal] = value;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => _ikRotationWeights[(int)goal] = value;

        void Fire(string parameter, bool value)
        {
            foreach (var e in _events)
                if (e.parameter == parameter && e.value == value) _pending.Add((EngineHost._time + e.delay, e.method));
        }

        /// <summary>The frame's animation step: root motion, due clip events, then the IK pass.</summary>
        internal void Step()
        {
            Vector3 v = Vector3.zero;
            // Root motion here is the sum of the registered velocities, each scaled by its float
            // parameter, rather than being read from animation clips as in Unity.
            foreach (var m in _rootMotion) v += m.velocity * GetFloat(m.parameter);
            Vector3 delta = transform.rotation * v * Time.deltaTime;
            if (delta != Vector3.zero && !_still)
            {
                var cc = GetComponent<CharacterController>();
                if (cc != null && cc.enabled) cc.Move(delta);
                else transform.position += delta;
            }
            foreach (var p in _pending.ToArray())
            {
                if (p.due > EngineHost._time + 1e-6) continue;
                _pending.Remove(p);
                if (!_destroyed) gameObject.SendMessage(p.method);
            }
            if (_runsIK)
                foreach (var c in gameObject._components.ToArray())
                    if (c is MonoBehaviour b && b._onEnabled) EngineHost.Call(b, "OnAnimatorIK", 0);
        }
    }

    /// <summary>
    /// Only LeftHand is defined in this stub, whereas Unity's enum also has LeftFoot, RightFoot and
    /// RightHand.
    /// </summary>
    public enum AvatarIKGoal { LeftHand }
}
