// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, a live scene of objects run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string m_sName;
        internal bool m_bDestroyed;

        public string name
        {
            // Setting name on a component stores it on the component, but the getter reads the
            // GameObject's name, so the change is not seen; Unity renames the GameObject.
            get { return this is Component component ? component.gameObject.name : m_sName; }
            set { m_sName = value; }
        }

        internal virtual bool IsDestroyed
        {
            get { return m_bDestroyed; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool bNullA = (object)a == null || a.IsDestroyed;
            bool bNullB = (object)b == null || b.IsDestroyed;
            if (bNullA || bNullB)
            {
                return bNullA && bNullB;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            // Only a GameObject can be passed here: a component fails the cast, while Unity would
            // remove just that component.
            Engine.m_DestroyQueue.Add((GameObject)obj);
        }

        /// <summary>
        /// A component fails the cast here, whereas Unity keeps the component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            ((GameObject)obj).m_bKeep = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Copy(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Copy(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Copy(original, null, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool m_bActive = true;
        internal bool m_bKeep;
        internal bool m_bAwoken;
        internal List<Component> m_Components = new List<Component>();

        public GameObject(string sName)
        {
            name = sName;
            transform = new Transform();
            transform.gameObject = this;
            m_Components.Add(transform);
            Engine.m_Objects.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_bActive; }
        }

        public bool activeInHierarchy
        {
            get { return m_bActive && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool bActive)
        {
            // Only flips the flag: no OnEnable or OnDisable is sent, and an object first activated
            // here never gets Awake, unlike Unity.
            m_bActive = bActive;
        }

        public T GetComponent<T>()
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        // Adds the component and, first, those it requires.
        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!m_Components.Any(c => require.m_Type.IsInstanceOfType(c)))
                {
                    AddComponent(require.m_Type);
                }
            }
            // The new script gets no Awake here, while Unity calls Awake at once on an active
            // object; Start still comes on the next Frame.
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            m_Components.Add(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string sTag)
        {
            return FindGameObjectsWithTag(sTag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string sTag)
        {
            return Engine.Live().Where(o => o.tag == sTag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        internal override bool IsDestroyed
        {
            get { return m_bDestroyed || gameObject.m_bDestroyed; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // Searches this object first, then its active children, depth first.
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.m_Children.Where(t => t.gameObject.activeInHierarchy))
            {
                found = child.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // A copy for Instantiate; engine components keep their values.
        internal virtual Component CopyForInstantiate()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_bStarted;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type;

        public RequireComponent(Type type)
        {
            m_Type = type;
        }
    }

    // Translation only: position is the parent's position plus localPosition.
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        // Keeps the world position, as Unity does.
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                Vector3 v3World = position;
                SetParent(value);
                position = v3World;
            }
        }

        internal void SetParent(Transform newParent)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = newParent;
            if (newParent != null)
            {
                newParent.m_Children.Add(this);
            }
        }

        public Transform GetChild(int nIndex)
        {
            return m_Children[nIndex];
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToList().GetEnumerator();
        }
    }
}
