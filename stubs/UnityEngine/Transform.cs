// Stand-in for Unity's engine (Transform): position and rotation in a parent hierarchy, no scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField]
        Vector3 m_LocalPosition;
        [SerializeField]
        Quaternion m_LocalRotation = Quaternion.identity;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }

        public Vector3 position
        {
            get => parentTransform is null ? m_LocalPosition : parentTransform.position + parentTransform.rotation * m_LocalPosition;
            set => m_LocalPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation;
            set => m_LocalRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        /// <summary>
        /// Read-only here, whereas Unity's eulerAngles and localEulerAngles can also be set.
        /// </summary>
        public Vector3 eulerAngles { get => rotation.eulerAngles; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public Transform root => parentTransform is null ? this : parentTransform.root;
        public Vector3 forward => rotation * Vector3.forward;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            if (!wasActive && gameObject.activeInHierarchy) World.Awaken(gameObject);
            if (wasActive && !gameObject.activeInHierarchy) World.Deactivated(gameObject);
        }

        /// <summary>
        /// An out-of-range index throws the list's ArgumentOutOfRangeException, whereas Unity
        /// throws UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current is null) return null;
            }
            return current;
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        internal IEnumerable<Transform> Subtree()
        {
            yield return this;
            foreach (Transform child in children.ToArray())
                foreach (Transform t in child.Subtree())
                    yield return t;
        }
    }
}
