// Stand-in for SensorToolkit's sensors. RangeSensor: Pulse() detects the GameObjects whose colliders
// lie within SensorRange on DetectsOnLayers (Physics.OverlapSphere, triggers included). TriggerSensor:
// detects the GameObjects whose colliders are inside its own trigger collider, from the physics
// stand-in's OnTriggerEnter/OnTriggerExit (so the engine's rules hold: one side needs a Rigidbody or
// a CharacterController), and raises OnDetected when an object starts being detected and OnLostDetection
// when it stops; with EnableTagFilter only the AllowedTags count.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace SensorToolkit
{
    public class RangeSensor : MonoBehaviour
    {
        public float SensorRange = 10f;
        public LayerMask DetectsOnLayers = ~0;

        readonly List<GameObject> m_Detected = new List<GameObject>();

        public void Pulse()
        {
            m_Detected.Clear();
            foreach (Collider c in Physics.OverlapSphere(transform.position, SensorRange, DetectsOnLayers, QueryTriggerInteraction.Collide))
                if (c.gameObject != gameObject && !m_Detected.Contains(c.gameObject)) m_Detected.Add(c.gameObject);
        }

        /// <summary>The objects the last Pulse detected, less those destroyed since.</summary>
        public List<GameObject> GetDetected() => m_Detected.Where(g => g).ToList();
    }

    public class TriggerSensor : MonoBehaviour
    {
        /// <summary>Raised when an object starts being detected (the editor wires listeners here).</summary>
        public UnityEvent OnDetected = new UnityEvent();
        /// <summary>Raised when an object detected stops being detected.</summary>
        public UnityEvent OnLostDetection = new UnityEvent();
        /// <summary>With the filter on, only colliders with one of the allowed tags are detected.</summary>
        public bool EnableTagFilter;
        public string[] AllowedTags = new string[0];

        readonly List<Collider> m_Inside = new List<Collider>();

        void OnTriggerEnter(Collider other)
        {
            if (EnableTagFilter && !AllowedTags.Contains(other.tag)) return;
            m_Inside.Remove(other);
            bool known = Detected().Contains(other.gameObject);
            m_Inside.Add(other);
            if (!known) OnDetected.Invoke();
        }

        void OnTriggerExit(Collider other)
        {
            bool known = Detected().Contains(other.gameObject);
            m_Inside.Remove(other);
            if (known && !Detected().Contains(other.gameObject)) OnLostDetection.Invoke();
        }

        // A collider disabled or destroyed inside gets no exit message: it no longer counts.
        List<GameObject> Detected()
        {
            m_Inside.RemoveAll(c => !c);
            return m_Inside.Where(c => c.enabled && c.gameObject.activeInHierarchy).Select(c => c.gameObject).Distinct().ToList();
        }

        /// <summary>The T components of the objects detected now.</summary>
        public List<T> GetDetectedByComponent<T>() where T : Component
            => Detected().Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
    }
}
