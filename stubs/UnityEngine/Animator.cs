// Stands in for the engine's UnityEngine.Animator with AnimatorStateInfo, AvatarTarget and MatchTargetWeightMask (parameters and current states only; nothing animates).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A body part that MatchTarget can match.</summary>
    public enum AvatarTarget
    {
        Root = 0,
        Body = 1,
        LeftFoot = 2,
        RightFoot = 3,
        LeftHand = 4,
        RightHand = 5
    }

    /// <summary>Which position axes (and how much rotation) MatchTarget matches.</summary>
    public struct MatchTargetWeightMask
    {
        /// <summary>Per axis: 0 leaves the axis, 1 matches it.</summary>
        public Vector3 positionXYZWeight;
        /// <summary>0 leaves the rotation, 1 matches it.</summary>
        public float rotationWeight;

        /// <summary>A mask of position axis weights and a rotation weight.</summary>
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }
    }

    /// <summary>The state an Animator layer is in.</summary>
    public struct AnimatorStateInfo
    {
        private readonly int m_nameHash;
        private readonly float m_normalizedTime;

        internal AnimatorStateInfo(int nameHash, float normalizedTime)
        {
            m_nameHash = nameHash;
            m_normalizedTime = normalizedTime;
        }

        /// <summary>Animator.StringToHash of the state's name (0 before any Play).</summary>
        public int nameHash
        {
            get { return m_nameHash; }
        }

        /// <summary>Time in the state in loops of its length (1 s here).</summary>
        public float normalizedTime
        {
            get { return m_normalizedTime; }
        }

        /// <summary>Length of the state in seconds (1 here).</summary>
        public float length
        {
            get { return 1f; }
        }

        /// <summary>True when the state has the name (or "Layer.Name").</summary>
        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == m_nameHash;
        }
    }

    /// <summary>Keeps the animation parameters by name and hash and the current state of each layer.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();
        private readonly Dictionary<int, int> m_states = new Dictionary<int, int>();
        private readonly Dictionary<int, float> m_stateStartTimes = new Dictionary<int, float>();
        private readonly Dictionary<int, float> m_layerWeights = new Dictionary<int, float>();

        /// <summary>Playback speed multiplier.</summary>
        public float speed { get; set; } = 1f;

        /// <summary>Whether animation would move the root.</summary>
        public bool applyRootMotion { get; set; } = true;

        /// <summary>Root movement of the last frame (nothing animates here: zero).</summary>
        public Vector3 deltaPosition
        {
            get { return Vector3.zero; }
        }

        /// <summary>Layers of the controller (settable by the host: the controller asset is not here; default 1).</summary>
        public int layerCount { get; set; } = 1;

        /// <summary>A stable hash of a name (FNV-1a), as used for parameter and state ids.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name ?? "")
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        /// <summary>Sets a bool parameter.</summary>
        public void SetBool(string name, bool value)
        {
            m_parameters[StringToHash(name)] = value;
        }

        /// <summary>Sets a bool parameter by id.</summary>
        public void SetBool(int id, bool value)
        {
            m_parameters[id] = value;
        }

        /// <summary>A bool parameter (false when unset).</summary>
        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        /// <summary>A bool parameter by id (false when unset).</summary>
        public bool GetBool(int id)
        {
            object value;
            return m_parameters.TryGetValue(id, out value) && Convert.ToBoolean(value);
        }

        /// <summary>Sets a float parameter.</summary>
        public void SetFloat(string name, float value)
        {
            m_parameters[StringToHash(name)] = value;
        }

        /// <summary>Sets a float parameter by id.</summary>
        public void SetFloat(int id, float value)
        {
            m_parameters[id] = value;
        }

        /// <summary>Sets a float parameter, damping ignored (set at once).</summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            m_parameters[id] = value;
        }

        /// <summary>Sets a float parameter, damping ignored (set at once).</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            m_parameters[StringToHash(name)] = value;
        }

        /// <summary>A float parameter (0 when unset).</summary>
        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        /// <summary>A float parameter by id (0 when unset).</summary>
        public float GetFloat(int id)
        {
            object value;
            return m_parameters.TryGetValue(id, out value) ? Convert.ToSingle(value) : 0f;
        }

        /// <summary>Sets an int parameter.</summary>
        public void SetInteger(string name, int value)
        {
            m_parameters[StringToHash(name)] = value;
        }

        /// <summary>Sets an int parameter by id.</summary>
        public void SetInteger(int id, int value)
        {
            m_parameters[id] = value;
        }

        /// <summary>An int parameter (0 when unset).</summary>
        public int GetInteger(string name)
        {
            return GetInteger(StringToHash(name));
        }

        /// <summary>An int parameter by id (0 when unset).</summary>
        public int GetInteger(int id)
        {
            object value;
            return m_parameters.TryGetValue(id, out value) ? Convert.ToInt32(value) : 0;
        }

        /// <summary>Sets a trigger; it stays set until ResetTrigger (no transitions consume it here).</summary>
        public void SetTrigger(string name)
        {
            m_parameters[StringToHash(name)] = true;
        }

        /// <summary>Sets a trigger by id.</summary>
        public void SetTrigger(int id)
        {
            m_parameters[id] = true;
        }

        /// <summary>Clears a trigger.</summary>
        public void ResetTrigger(string name)
        {
            m_parameters[StringToHash(name)] = false;
        }

        /// <summary>Clears a trigger by id.</summary>
        public void ResetTrigger(int id)
        {
            m_parameters[id] = false;
        }

        /// <summary>Sets a layer's weight.</summary>
        public void SetLayerWeight(int layerIndex, float weight)
        {
            m_layerWeights[layerIndex] = weight;
        }

        /// <summary>A layer's weight (1 for the base layer, else 0 until set).</summary>
        public float GetLayerWeight(int layerIndex)
        {
            float weight;
            return m_layerWeights.TryGetValue(layerIndex, out weight) ? weight : (layerIndex == 0 ? 1f : 0f);
        }

        /// <summary>The current state of the layer.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int state;
            float start;
            m_states.TryGetValue(layerIndex, out state);
            m_stateStartTimes.TryGetValue(layerIndex, out start);
            return new AnimatorStateInfo(state, (Time.time - start) * speed);
        }

        /// <summary>Advances the animator by deltaTime (used while the game's time is paused): states' times move on.</summary>
        public void Update(float deltaTime)
        {
            foreach (int layer in new List<int>(m_stateStartTimes.Keys))
            {
                m_stateStartTimes[layer] -= deltaTime;
            }
        }

        /// <summary>States change at once here, so never in a transition.</summary>
        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        /// <summary>Makes the named state current on the layer (-1: base layer).</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>Makes the state (by hash) current on the layer (-1: base layer).</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            int index = layer < 0 ? 0 : layer;
            m_states[index] = stateNameHash;
            m_stateStartTimes[index] = Time.time - normalizedTime / (speed != 0f ? speed : 1f);
        }

        /// <summary>Changes to the named state (at once here).</summary>
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = 0f)
        {
            Play(stateName, layer, normalizedTime);
        }

        /// <summary>Moves the transform to where the animation would end matched (at once here), by the mask.</summary>
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime = 1f)
        {
            Vector3 position = transform.position;
            Vector3 weights = weightMask.positionXYZWeight;
            transform.position = new Vector3(
                Mathf.Lerp(position.x, matchPosition.x, weights.x),
                Mathf.Lerp(position.y, matchPosition.y, weights.y),
                Mathf.Lerp(position.z, matchPosition.z, weights.z));
            if (weightMask.rotationWeight > 0f)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, matchRotation, weightMask.rotationWeight);
            }
        }
    }
}
