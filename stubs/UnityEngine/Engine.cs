// Stand-in for the Unity engine: the host's side. It runs the frames and the scripts' messages,
// copies and destroys objects, and keeps templates out of the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();

        // The objects in the scene, in the order they were made.
        public static IReadOnlyList<GameObject> Objects => scene;
        static readonly List<GameObject> toDestroy = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTimeLeft;

        /// <summary>
        /// Runs one frame: the physics steps that its time has gathered, then Update, then the
        /// destruction of what was destroyed.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            foreach (AudioSource source in Components<AudioSource>())
            {
                source.Advance(deltaTime);
            }

            fixedTimeLeft += deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            while (fixedTimeLeft >= Time.fixedDeltaTime)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Run("FixedUpdate");
            }
            Time.deltaTime = deltaTime;
            Run("Update");

            while (toDestroy.Count > 0)
            {
                GameObject go = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(go);
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Takes a template (a prefab) out of the scene: it gets no messages and no raycast hits,
        /// while its copies are in the scene.
        /// </summary>
        public static void KeepOutOfScene(GameObject template)
        {
            template.inScene = false;
            scene.Remove(template);
            foreach (Transform child in template.transform.children)
            {
                KeepOutOfScene(child.gameObject);
            }
        }

        /// <summary>
        /// Destroys the whole scene at once and forgets what the scripts asked for, as before a
        /// level is built.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject go in scene.ToArray())
            {
                DestroyNow(go);
            }
            toDestroy.Clear();
            fixedTimeLeft = 0.0f;
            Input.Clear();
            SceneManager.requestedBuildIndex = -1;
            Application.quitRequested = false;
        }

        // The components of a kind on the active objects of the scene.
        public static List<T> Components<T>()
        {
            return scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();
        }

        // Start comes once, before a script's first FixedUpdate or Update.
        static void Run(string message)
        {
            foreach (MonoBehaviour b in Components<MonoBehaviour>())
            {
                if (b.awoken && !b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Components<MonoBehaviour>())
            {
                if (b.started && b && b.gameObject.activeInHierarchy)
                {
                    Send(b, message);
                }
            }
        }

        // The messages are the scripts' own methods, private ones included, on the class or its bases.
        static void Send(MonoBehaviour b, string message)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
            {
                for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                messages[(b.GetType(), message)] = method;
            }
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        // Awake comes when a script is added to an active object in the scene, or when its object
        // becomes active.
        internal static void Awaken(GameObject go)
        {
            if (!go.inScene || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Awaken(child.gameObject);
            }
        }

        internal static void Destroy(GameObject go)
        {
            toDestroy.Add(go);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>())
            {
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
            }
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            go.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            scene.Remove(go);
        }

        /// <summary>
        /// Public fields take the original's values, private ones start as in a new instance, and
        /// a reference into the original's hierarchy points at the copy's counterpart.
        /// </summary>
        internal static Object Copy(Object original)
        {
            GameObject source = (original as Component)?.gameObject ?? (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;

            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        {
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            Awaken(copy);
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = copy.Add(c.GetType(), false);
                }
            }
            foreach (Transform child in source.transform.children)
            {
                Transform childCopy = CopyHierarchy(child.gameObject, map).transform;
                childCopy.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object counterpart))
            {
                return counterpart;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
