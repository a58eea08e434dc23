// Stand-in for UnityEngine.Animator and AnimatorStateInfo: no controller asset exists, so states are
// just names. Parameters are kept, Play/CrossFade set a layer's state, normalizedTime grows with time.
// With no clips the pose is the bones' rest pose, written each frame as the engine writes the animated
// pose (so bone turns made after the animator, in LateUpdate, do not build up). Root motion is zero
// but for target matching: MatchTarget moves the root (the GameObject) to the target over its window
// of the base layer's current state, as root motion (deltaPosition/deltaRotation, applied by
// ApplyBuiltinRootMotion, or by the animator itself when applyRootMotion is on and no script takes
// OnAnimatorMove).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal int m_ShortHash, m_FullHash;
        internal float m_NormalizedTime;

        /// <summary>True for the state's name, for a path ending in ".name" ("Base Layer.Jump") and for their hashes.</summary>
        public bool IsName(string name)
        {
            if (m_ShortHash == 0 || name == null) return false;
            if (m_Name != null && (name == m_Name || name.EndsWith("." + m_Name))) return true;
            int h = Animator.StringToHash(name);
            return h == m_ShortHash || h == m_FullHash;
        }

        public int shortNameHash => m_ShortHash;
        public float normalizedTime => m_NormalizedTime;
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public enum AvatarTarget { Root }

    /// <summary>The body bones, numbered as the engine numbers them (fingers left out).</summary>
    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
        LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand
    }

    public struct MatchTargetWeightMask
    {
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }

        /// <summary>The weight of each world axis of the position match.</summary>
        public Vector3 positionXYZWeight { get; set; }
        public float rotationWeight { get; set; }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        static readonly List<Animator> s_Live = new List<Animator>();
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

        static Animator()
        {
            EngineLoop.OnAnimate += AdvanceAll;
            EngineLoop.OnReset += () => s_Live.Clear();
        }

        [Serializable]
        class StateRun
        {
            public int hash;
            public float time;
            public float length => 1f;
        }

        [Serializable]
        class Layer
        {
            public StateRun current, next;
            public float transitionLeft;
        }

        readonly List<Layer> m_Layers = new List<Layer>();
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, float> m_FloatVelocity = new Dictionary<int, float>();
        readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        readonly Dictionary<int, List<StateMachineBehaviour>> m_Behaviours = new Dictionary<int, List<StateMachineBehaviour>>();

        public Animator() { s_Live.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public bool isMatchingTarget => m_Match != null;
        public Vector3 deltaPosition => m_DeltaPosition;
        public Quaternion deltaRotation => m_DeltaRotation;

        // ---------------------------------------------------------------- host-facing set-up

        /// <summary>Attaches a StateMachineBehaviour to a state of this animator, as the controller asset would.</summary>
        public void AddStateBehaviour(string stateName, StateMachineBehaviour behaviour)
        {
            int h = StringToHash(stateName);
            if (!m_Behaviours.TryGetValue(h, out List<StateMachineBehaviour> list)) m_Behaviours[h] = list = new List<StateMachineBehaviour>();
            list.Add(behaviour);
        }

        // ---------------------------------------------------------------- hashes and parameters

        /// <summary>A stable hash (CRC-32 of the UTF-8 bytes): the same string gives the same int in every run.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            int h = (int)~crc;
            if (name != null) s_Names[h] = name;
            return h;
        }

        public void SetFloat(string name, float value)
        {
            int id = StringToHash(name);
            m_Floats[id] = value;
            m_FloatVelocity[id] = 0f;
        }

        /// <summary>Moves the value towards the target, smoothed over dampTime (a critically damped spring).</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            int id = StringToHash(name);
            m_FloatVelocity.TryGetValue(id, out float v);
            m_Floats[id] = Mathf.SmoothDamp(GetFloat(id), value, ref v, dampTime, float.PositiveInfinity, deltaTime);
            m_FloatVelocity[id] = v;
        }
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out float f) ? f : 0f;

        public void SetInteger(string name, int value) => m_Ints[StringToHash(name)] = value;

        public void SetBool(string name, bool value) => m_Bools[StringToHash(name)] = value;

        // ---------------------------------------------------------------- layers and states

        Layer GetLayer(int index)
        {
            if (index < 0) index = 0;
            while (m_Layers.Count <= index) m_Layers.Add(new Layer());
            return m_Layers[index];
        }

        public void SetLayerWeight(int layerIndex, float weight) => GetLayer(layerIndex);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(GetLayer(layerIndex).current, layerIndex);
        public bool IsInTransition(int layerIndex) => GetLayer(layerIndex).next != null;

        AnimatorStateInfo Info(StateRun run, int layerIndex)
        {
            if (run == null) return new AnimatorStateInfo();
            s_Names.TryGetValue(run.hash, out string name);
            string layerName = layerIndex <= 0 ? "Base Layer" : "Layer " + layerIndex;
            return new AnimatorStateInfo
            {
                m_Name = name,
                m_ShortHash = run.hash,
                m_FullHash = name != null ? StringToHash(layerName + "." + name) : run.hash,
                m_NormalizedTime = run.time / run.length,
            };
        }

        public void Play(string stateName) => Play(StringToHash(stateName), -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(StringToHash(stateName), layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);

        /// <summary>Switches at once; without a time, a state that is already current (not in transition) goes on.</summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Layer l = GetLayer(layer);
            int index = Math.Max(layer, 0);
            bool keep = float.IsNegativeInfinity(normalizedTime) && l.next == null && l.current != null && l.current.hash == stateNameHash;
            if (keep) return;
            StateRun run = new StateRun { hash = stateNameHash };
            run.time = float.IsInfinity(normalizedTime) ? 0f : normalizedTime * run.length;
            SetCurrent(l, run, index);
        }

        // The state becomes current at once: the old ones exit, the new one enters.
        void SetCurrent(Layer l, StateRun run, int index)
        {
            StateRun oldCurrent = l.current, oldNext = l.next;
            l.current = run;
            l.next = null;
            l.transitionLeft = 0f;
            Exit(oldNext, index);
            Exit(oldCurrent, index);
            Enter(run, index);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
            => CrossFade(StringToHash(stateName), normalizedTransitionDuration, -1, float.NegativeInfinity, 0f);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
            => CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, float.NegativeInfinity, 0f);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset, float normalizedTransitionTime)
            => CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, normalizedTimeOffset, normalizedTransitionTime);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration)
            => CrossFade(stateHashName, normalizedTransitionDuration, -1, float.NegativeInfinity, 0f);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer)
            => CrossFade(stateHashName, normalizedTransitionDuration, layer, float.NegativeInfinity, 0f);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
            => CrossFade(stateHashName, normalizedTransitionDuration, layer, normalizedTimeOffset, 0f);

        /// <summary>The duration is a fraction of the current state's length (1 s).</summary>
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset, float normalizedTransitionTime)
        {
            StateRun from = GetLayer(layer).current;
            float seconds = normalizedTransitionDuration * (from != null ? from.length : 1f);
            StartTransition(stateHashName, seconds, layer, normalizedTimeOffset);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer, float fixedTimeOffset, float normalizedTransitionTime)
            => StartTransition(StringToHash(stateName), fixedTransitionDuration, layer, fixedTimeOffset, true);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer, float fixedTimeOffset)
            => StartTransition(stateHashName, fixedTransitionDuration, layer, fixedTimeOffset, true);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer, float fixedTimeOffset, float normalizedTransitionTime)
            => StartTransition(stateHashName, fixedTransitionDuration, layer, fixedTimeOffset, true);

        // A transition of `seconds` to the state (restarted at the offset, even if it is the current
        // one): the layer is in transition until then, and the state is current after.
        void StartTransition(int hash, float seconds, int layer, float offset, bool offsetInSeconds = false)
        {
            Layer l = GetLayer(layer);
            int index = Math.Max(layer, 0);
            StateRun run = new StateRun { hash = hash };
            float start = float.IsInfinity(offset) ? 0f : offset;
            run.time = offsetInSeconds ? start : start * run.length;
            if (l.current == null || seconds <= 0f)
            {
                SetCurrent(l, run, index);
                return;
            }
            StateRun replaced = l.next;
            l.next = run;
            l.transitionLeft = seconds;
            Exit(replaced, index);
            Enter(run, index);
        }

        // ---------------------------------------------------------------- root motion and target matching

        // A target match: the base layer's state it runs in, the target, the weights, the window end
        // and the normalized time up to which it has moved the root.
        class Match
        {
            public StateRun run;
            public Vector3 position;
            public Quaternion rotation;
            public MatchTargetWeightMask mask;
            public float target, done;
            public bool complete;
        }

        [NonSerialized] Match m_Match;
        Vector3 m_DeltaPosition;
        Quaternion m_DeltaRotation = Quaternion.identity;

        /// <summary>Moves the GameObject by this frame's root motion (target matching only).</summary>
        public void ApplyBuiltinRootMotion()
        {
            transform.position += m_DeltaPosition;
            transform.rotation *= m_DeltaRotation;
        }

        /// <summary>
        /// Matches the root (the GameObject's position: AvatarTarget.Root) to the target: from the
        /// start time to the target time of the base layer's current state it moves there linearly from
        /// where it is, per world axis by the position weights and by the rotation weight toward the
        /// rotation. One match at a time: a call while one runs, or after its window, is dropped; a
        /// change of state ends it.
        /// </summary>
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime)
        {
            StateRun run = GetLayer(0).current;
            if (m_Match != null || run == null) return;
            float now = run.time / run.length;
            if (now >= targetNormalizedTime) return;
            m_Match = new Match
            {
                run = run, position = matchPosition, rotation = matchRotation, mask = weightMask,
                target = targetNormalizedTime, done = Math.Max(now, startNormalizedTime),
            };
        }

        /// <summary>Stops the match; with completeMatch the root reaches the target on the next frame.</summary>
        public void InterruptMatchTarget(bool completeMatch)
        {
            if (m_Match == null) return;
            if (completeMatch) m_Match.complete = true;
            else m_Match = null;
        }

        // This frame's share of the match: the rest of the way times the part of the window left that
        // the frame covers.
        void StepMatch()
        {
            m_DeltaPosition = Vector3.zero;
            m_DeltaRotation = Quaternion.identity;
            if (m_Match == null) return;
            StateRun run = GetLayer(0).current;
            if (run != m_Match.run) { m_Match = null; return; }
            float now = run.time / run.length;
            if (!m_Match.complete && now <= m_Match.done) return;
            float f = m_Match.complete ? 1f : Mathf.Clamp01((now - m_Match.done) / (m_Match.target - m_Match.done));
            m_Match.done = now;
            m_DeltaPosition = Vector3.Scale(m_Match.position - transform.position, m_Match.mask.positionXYZWeight) * f;
            Quaternion goal = Quaternion.Slerp(transform.rotation, m_Match.rotation, m_Match.mask.rotationWeight);
            m_DeltaRotation = Quaternion.Inverse(transform.rotation) * Quaternion.Slerp(transform.rotation, goal, f);
            if (f >= 1f) m_Match = null;
        }

        // ---------------------------------------------------------------- IK (accepted)

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }

        /// <summary>The descendant (or this object) named after the bone ("Head", "LeftHand"), or null.</summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => FindNamed(transform, humanBoneId.ToString());

        static Transform FindNamed(Transform t, string name)
        {
            if (t.name == name) return t;
            foreach (Transform child in t)
            {
                Transform found = FindNamed(child, name);
                if (found != null) return found;
            }
            return null;
        }

        // ---------------------------------------------------------------- the frame

        static void AdvanceAll(float dt)
        {
            s_Live.RemoveAll(a => a.m_Destroyed);
            foreach (Animator a in s_Live.ToArray())
                if (!a.m_Destroyed && a.enabled && a.gameObject != null && a.gameObject.activeInHierarchy) a.Advance(dt);
        }

        void Advance(float dt)
        {
            for (int i = 0; i < m_Layers.Count; i++)
            {
                Layer l = m_Layers[i];
                if (l.current != null) l.current.time += dt;
                if (l.next != null)
                {
                    l.next.time += dt;
                    l.transitionLeft -= dt;
                    if (l.transitionLeft <= 0f)
                    {
                        StateRun old = l.current;
                        l.current = l.next;
                        l.next = null;
                        l.transitionLeft = 0f;
                        Exit(old, i);
                    }
                }
                Notify(l.current, i, (b, info) => b.OnStateUpdate(this, info, i));
                Notify(l.next, i, (b, info) => b.OnStateUpdate(this, info, i));
            }
            if (m_Destroyed || !gameObject.activeInHierarchy) return;
            WritePose();
            StepMatch();
            if (!SendToScripts("OnAnimatorMove", null) && applyRootMotion) ApplyBuiltinRootMotion();
            SendToScripts("OnAnimatorIK", 0);
        }

        // The bones (descendants named after HumanBodyBones) with the local pose they had when the
        // animator first played.
        [NonSerialized] List<(Transform bone, Vector3 position, Quaternion rotation)> m_Pose;

        void WritePose()
        {
            if (m_Pose == null)
            {
                m_Pose = new List<(Transform, Vector3, Quaternion)>();
                foreach (HumanBodyBones b in Enum.GetValues(typeof(HumanBodyBones)))
                {
                    Transform t = GetBoneTransform(b);
                    if (t != null && t != transform) m_Pose.Add((t, t.localPosition, t.localRotation));
                }
            }
            foreach (var (bone, position, rotation) in m_Pose)
                if (bone != null) { bone.localPosition = position; bone.localRotation = rotation; }
        }

        // True when a script took the message.
        bool SendToScripts(string message, object arg)
        {
            bool taken = false;
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled && mb.m_EnableCalled && EngineLoop.CallMessage(mb, message, arg)) taken = true;
            return taken;
        }

        void Enter(StateRun run, int layer) => Notify(run, layer, (b, info) => b.OnStateEnter(this, info, layer));
        void Exit(StateRun run, int layer) => Notify(run, layer, (b, info) => b.OnStateExit(this, info, layer));

        void Notify(StateRun run, int layer, Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            if (run == null || !m_Behaviours.TryGetValue(run.hash, out List<StateMachineBehaviour> list)) return;
            AnimatorStateInfo info = Info(run, layer);
            foreach (StateMachineBehaviour b in list.ToArray())
            {
                try { call(b, info); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }
    }

    /// <summary>A script on an animator state: the host attaches it with Animator.AddStateBehaviour.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}

namespace UnityEngine.Animations
{
    /// <summary>The game's files name this namespace in a using line and call nothing from it.</summary>
    internal static class NamespaceMarker { }
}
