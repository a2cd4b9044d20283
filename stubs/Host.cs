// Stand-in for the Unity engine, not the engine: the frame loop, time, input and logging.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host's side: the scene's objects, prefabs kept out of it, and one frame per call.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> s_Doomed = new List<GameObject>();

        public static IReadOnlyList<GameObject> Objects => s_Objects;

        /// <summary>
        /// An object kept out of the scene: its scripts get no messages until it is copied.
        /// </summary>
        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name, false);
        }

        /// <summary>
        /// Runs one frame with these keys held: Start for new scripts, Update, due animation
        /// events, then pending destroys.
        /// </summary>
        public static void RunFrame(params KeyCode[] held)
        {
            Time.s_Frames++;
            Input.Hold(held);
            for (int i = 0; i < s_Behaviours.Count; i++)
            {
                MonoBehaviour behaviour = s_Behaviours[i];
                if (!behaviour.m_Started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.m_Started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Started && !behaviour.m_Destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Send("Update");
                }
            }
            Animator.SendDueEvents();
            foreach (GameObject doomed in s_Doomed.ToArray())
            {
                Remove(doomed);
            }
            s_Doomed.Clear();
        }

        /// <summary>
        /// Unloads the scene and starts the clock and the keys anew.
        /// </summary>
        public static void Reset()
        {
            Unload();
            Time.s_Frames = 0;
            // Twice, so that no key is held now or in the frame before.
            Input.Hold(new KeyCode[0]);
            Input.Hold(new KeyCode[0]);
            Animator.s_Due.Clear();
        }

        internal static void Unload()
        {
            foreach (GameObject go in s_Objects.Where(go => go.transform.parent is null).ToArray())
            {
                Remove(go);
            }
            s_Doomed.Clear();
        }

        internal static void Join(MonoBehaviour behaviour)
        {
            s_Behaviours.Add(behaviour);
            if (behaviour.gameObject.activeInHierarchy)
            {
                behaviour.Send("OnEnable");
            }
        }

        internal static GameObject Join(GameObject copy)
        {
            foreach (GameObject go in copy.Tree())
            {
                go.m_InScene = true;
                s_Objects.Add(go);
                foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
                {
                    Join(behaviour);
                }
            }
            return copy;
        }

        internal static GameObject Copy(GameObject original, Transform parent, string name)
        {
            GameObject copy = new GameObject(name, false);
            copy.m_ActiveSelf = original.m_ActiveSelf;
            copy.transform.SetParent(parent);
            copy.transform.m_LocalPosition = original.transform.m_LocalPosition;
            copy.transform.rotation = original.transform.rotation;
            foreach (Component component in original.m_Components.Skip(1))
            {
                copy.m_Components.Add(component.CloneFor(copy));
            }
            foreach (Transform child in original.transform.m_Children)
            {
                Copy(child.gameObject, copy.transform, child.name);
            }
            return copy;
        }

        internal static void SendToTree(GameObject go, string message)
        {
            if (!go.m_InScene)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                behaviour.Send(message);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    SendToTree(child.gameObject, message);
                }
            }
        }

        static void Remove(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                SendToTree(go, "OnDisable");
            }
            foreach (GameObject gone in go.Tree().ToArray())
            {
                gone.m_Destroyed = true;
                gone.m_Components.ForEach(c => c.m_Destroyed = true);
                s_Objects.Remove(gone);
                s_Behaviours.RemoveAll(b => ReferenceEquals(b.gameObject, gone));
            }
            go.transform.SetParent(null);
        }
    }

    /// <summary>
    /// Frames are of fixed length, 1/60 s.
    /// </summary>
    public static class Time
    {
        internal static int s_Frames;

        public static float deltaTime => 1.0f / 60.0f;

        public static float time => s_Frames / 60.0f;
    }

    /// <summary>
    /// Only the keys these scripts use, and their numbers are not Unity's (there Space is 32), so
    /// only the names carry over.
    /// </summary>
    public enum KeyCode
    {
        None,
        Space,
        W,
        A,
        S,
        D,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        Keypad1
    }

    public static class Input
    {
        static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_HeldBefore = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        /// <summary>
        /// True only on the first frame that the key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return s_Held.Contains(key) && !s_HeldBefore.Contains(key);
        }

        internal static void Hold(KeyCode[] keys)
        {
            s_HeldBefore = s_Held;
            s_Held = new HashSet<KeyCode>(keys);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Always true here; in Unity it is false when code runs in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
    }

    public static class Debug
    {
        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        /// <summary>
        /// A null context throws here when its name is read, unlike Unity, which logs the message
        /// without a context.
        /// </summary>
        public static void LogError(object message, Object context)
        {
            Console.Error.WriteLine("Error: " + message + " (" + context.name + ")");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped; nothing here draws an inspector.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }
}
