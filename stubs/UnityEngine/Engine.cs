// Stand-in for the Unity engine: the host that runs the scene. It builds a scene by name (through
// SceneBuilder), runs frames, presses Escape, delivers drags and clicks, and copies prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // Builds the objects of the scene of that name.
        public static Action<string> SceneBuilder;

        internal static List<GameObject> m_Objects = new List<GameObject>();
        internal static List<GameObject> m_DestroyQueue = new List<GameObject>();
        internal static string m_sScene;
        internal static string m_sPendingScene;
        internal static bool m_bEscapeUp;
        private static int m_nFrame;
        private static List<Routine> m_Routines = new List<Routine>();

        private class Routine
        {
            public MonoBehaviour m_Owner;
            public IEnumerator m_Enumerator;
            public float m_dResumeTime;
            public int m_nFrame;
        }

        // Drops every object, then loads the first scene with the PlayerPrefs file given.
        public static void Start(string sScene, string sPrefsFile)
        {
            foreach (GameObject obj in m_Objects)
            {
                obj.m_bDestroyed = true;
            }
            m_Objects.Clear();
            m_DestroyQueue.Clear();
            m_Routines.Clear();
            SceneManager.ClearHandlers();
            Application.ClearHandlers();
            Time.time = 0.0f;
            Time.timeScale = 1.0f;
            m_bEscapeUp = false;
            m_sPendingScene = null;
            PlayerPrefs.Load(sPrefsFile);
            LoadScene(sScene);
        }

        // Removes a built object tree from the scene: it is never updated nor found, only copied.
        public static GameObject Prefab(GameObject obj)
        {
            foreach (GameObject member in Tree(obj))
            {
                m_Objects.Remove(member);
            }
            return obj;
        }

        public static IEnumerable<GameObject> Live()
        {
            return m_Objects.Where(o => !o.m_bDestroyed && o.activeInHierarchy);
        }

        public static void PressEscape()
        {
            m_bEscapeUp = true;
        }

        // Passes a pointer event to the entries of every active EventTrigger.
        public static void Pointer(EventTriggerType eType, Vector2 v2Position)
        {
            PointerEventData data = new PointerEventData();
            data.position = v2Position;
            // Every enabled trigger on a live object gets the event whatever the position, whereas
            // Unity's event system sends it only to the object under the pointer or the one being
            // dragged.
            foreach (EventTrigger trigger in Scripts<EventTrigger>())
            {
                foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == eType).ToList())
                {
                    entry.callback.Invoke(data);
                }
            }
        }

        public static void Click(GameObject obj)
        {
            foreach (MonoBehaviour script in obj.m_Components.OfType<MonoBehaviour>().ToList())
            {
                Send(script, "OnMouseDown", null);
            }
        }

        // One frame of dSeconds: Start, the input (as the event system delivers it), Update,
        // coroutines, bodies, animators, then the end of the frame (scene load and destroys).
        public static void Frame(float dSeconds, Action input = null)
        {
            m_nFrame++;
            float dScaled = dSeconds * Time.timeScale;
            Time.time += dScaled;
            List<MonoBehaviour> scripts = Scripts<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.m_bStarted))
            {
                script.m_bStarted = true;
                Send(script, "Start", null);
            }
            input?.Invoke();
            foreach (MonoBehaviour script in scripts.Where(s => s.enabled && s.gameObject.activeInHierarchy))
            {
                Send(script, "Update", null);
            }
            foreach (Routine routine in m_Routines.ToList())
            {
                if (routine.m_Owner == null || !routine.m_Owner.gameObject.activeInHierarchy)
                {
                    m_Routines.Remove(routine);
                }
                else if (routine.m_nFrame < m_nFrame && Time.time >= routine.m_dResumeTime)
                {
                    Step(routine);
                }
            }
            // Bodies move after Update and the coroutines, by the scaled time of the frame,
            // whereas Unity steps physics in fixed steps before Update.
            foreach (Rigidbody2D body in Scripts<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * dScaled);
            }
            foreach (Animator animator in Scripts<Animator>().ToList())
            {
                animator.Advance(dScaled);
            }
            m_bEscapeUp = false;
            if (m_sPendingScene != null)
            {
                string sScene = m_sPendingScene;
                m_sPendingScene = null;
                LoadScene(sScene);
            }
            FlushDestroyed();
        }

        private static IEnumerable<T> Scripts<T>() where T : Component
        {
            return Live().SelectMany(o => o.m_Components.OfType<T>()).Where(c => !(c is Behaviour b) || b.enabled).ToList();
        }

        private static void LoadScene(string sScene)
        {
            foreach (GameObject obj in m_Objects.Where(o => !Root(o).m_bKeep).ToList())
            {
                Remove(obj);
            }
            m_sScene = sScene;
            SceneBuilder(sScene);
            Awake(m_Objects.ToList());
            SceneManager.OnLoaded(new Scene(sScene));
            FlushDestroyed();
        }

        private static void FlushDestroyed()
        {
            List<GameObject> queue = m_DestroyQueue.ToList();
            m_DestroyQueue.Clear();
            foreach (GameObject obj in queue)
            {
                if (!obj.m_bDestroyed)
                {
                    obj.transform.SetParent(null);
                    foreach (GameObject member in Tree(obj))
                    {
                        Remove(member);
                    }
                }
            }
        }

        private static void Remove(GameObject obj)
        {
            obj.m_bDestroyed = true;
            m_Objects.Remove(obj);
        }

        private static GameObject Root(GameObject obj)
        {
            return obj.transform.m_Parent == null ? obj : Root(obj.transform.m_Parent.gameObject);
        }

        private static IEnumerable<GameObject> Tree(GameObject obj)
        {
            return new[] { obj }.Concat(obj.transform.m_Children.SelectMany(t => Tree(t.gameObject))).ToList();
        }

        private static void Awake(List<GameObject> objects)
        {
            foreach (GameObject obj in objects.Where(o => !o.m_bAwoken && o.activeInHierarchy))
            {
                obj.m_bAwoken = true;
                foreach (MonoBehaviour script in obj.m_Components.OfType<MonoBehaviour>().ToList())
                {
                    Send(script, "Awake", null);
                }
            }
        }

        // Calls a message by name, public or private; one that returns IEnumerator starts as a
        // coroutine.
        internal static void Send(MonoBehaviour script, string sMethod, int? nArgument)
        {
            MethodInfo method = script.GetType().GetMethod(sMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { nArgument ?? 0 } : null;
            object result = method.Invoke(script, args);
            if (result is IEnumerator routine)
            {
                StartCoroutine(script, routine);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator enumerator)
        {
            Routine routine = new Routine();
            routine.m_Owner = owner;
            routine.m_Enumerator = enumerator;
            m_Routines.Add(routine);
            Step(routine);
        }

        private static void Step(Routine routine)
        {
            if (!routine.m_Enumerator.MoveNext())
            {
                m_Routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.m_Enumerator.Current as WaitForSeconds;
            routine.m_dResumeTime = Time.time + (wait == null ? 0.0f : wait.m_dSeconds);
            routine.m_nFrame = m_nFrame;
        }

        // Copies a prefab's whole tree: scripts are made new with their public fields copied,
        // references into the tree pointing at the copy; engine components keep their values.
        internal static T Copy<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is MonoBehaviour).ToList())
            {
                // Only public fields carry over to the copy, whereas Unity also copies private
                // fields marked SerializeField.
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                }
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent);
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            Awake(Tree(copy).ToList());
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.m_bActive = source.m_bActive;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.m_Components.Where(c => !(c is Transform)))
            {
                Component made = component is MonoBehaviour
                    ? (Component)Activator.CreateInstance(component.GetType())
                    : component.CopyForInstantiate();
                made.gameObject = copy;
                copy.m_Components.Add(made);
                map[component] = made;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }

    public class WaitForSeconds
    {
        internal float m_dSeconds;

        public WaitForSeconds(float dSeconds)
        {
            m_dSeconds = dSeconds;
        }
    }
}
