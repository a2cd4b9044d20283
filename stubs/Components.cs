// Stand-in for the Unity engine, not the engine: animator, renderer, audio, UI and scene loading.
// Materials and clips are blank placeholders with a name; no art or sound is loaded or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the parameters set. A trigger can carry an animation event: that long after the
    /// trigger, the function is sent to every script on this object.
    /// </summary>
    public class Animator : Component
    {
        internal static readonly List<(Animator animator, float time, string function)> s_Due = new List<(Animator, float, string)>();
        Dictionary<string, bool> m_Parameters = new Dictionary<string, bool>();
        List<(string trigger, string function, float delay)> m_Events = new List<(string, string, float)>();

        public void SetBool(string name, bool value)
        {
            m_Parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return m_Parameters.TryGetValue(name, out bool value) && value;
        }

        public void SetTrigger(string name)
        {
            m_Parameters[name] = true;
            foreach ((string trigger, string function, float delay) in m_Events)
            {
                if (trigger == name)
                {
                    s_Due.Add((this, Time.time + delay, function));
                }
            }
        }

        /// <summary>
        /// The host's side: the clip that trigger starts has an event at delay seconds.
        /// </summary>
        public void AddEvent(string trigger, string function, float delay)
        {
            m_Events.Add((trigger, function, delay));
        }

        internal static void SendDueEvents()
        {
            foreach ((Animator animator, float time, string function) due in s_Due.ToArray())
            {
                if (due.time <= Time.time)
                {
                    s_Due.Remove(due);
                    if (due.animator)
                    {
                        foreach (MonoBehaviour behaviour in due.animator.GetComponents<MonoBehaviour>())
                        {
                            behaviour.Send(due.function);
                        }
                    }
                }
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            Animator copy = (Animator)base.CloneFor(owner);
            copy.m_Parameters = new Dictionary<string, bool>(m_Parameters);
            copy.m_Events = new List<(string, string, float)>(m_Events);
            return copy;
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Play prints a line naming the object and the clip, standing in for the speaker.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[sound] " + name + ": " + clip?.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// There are no scene files: loading one unloads the current scene and says which it loads.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Host.Unload();
            Console.WriteLine("[scene] " + sceneName);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
