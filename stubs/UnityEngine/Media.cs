// Stand-in for the Unity engine, written from this project's calls: art, sound, animation and
// UI components. What a player would see or hear is one line on Engine.Screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] float alphaValue = 1;
        public bool interactable = true, blocksRaycasts = true;

        public float alpha
        {
            get => alphaValue;
            set
            {
                if ((value > 0) != (alphaValue > 0)) Engine.Show((value > 0 ? "show " : "hide ") + gameObject.name, gameObject);
                alphaValue = value;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] bool muted;
        public AudioClip clip;
        public float pitch = 1;
        public bool loop, playOnAwake;

        public bool mute
        {
            get => muted;
            set
            {
                if (value != muted) Engine.Show((value ? "mute " : "unmute ") + gameObject.name, gameObject);
                muted = value;
            }
        }

        public void Play() => Sound(clip, loop);

        public void PlayOneShot(AudioClip clip) => Sound(clip, false);

        void Sound(AudioClip played, bool looping)
        {
            if (!muted) Engine.Show("sound " + gameObject.name + ": " + played.name + (looping ? " (loop)" : ""), gameObject);
        }

        internal override void Send(string message)
        {
            // The clip plays when the Start message arrives, not as the source wakes as in Unity.
            if (message == "Start" && playOnAwake) Play();
        }
    }

    /// <summary>
    /// A trigger plays a clip of ClipLength seconds; at its end the clip's events, which the scene
    /// gives per trigger in clipEvents, are sent by method name to the object's components.
    /// </summary>
    public class Animator : Behaviour
    {
        public const float ClipLength = 0.5f;
        public Dictionary<string, Func<Animator, IEnumerable<string>>> clipEvents = new Dictionary<string, Func<Animator, IEnumerable<string>>>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string clip;
        float clipEnd;

        public void SetTrigger(string name)
        {
            Engine.Show("anim " + gameObject.name + ": " + name, gameObject);
            clip = name;
            clipEnd = Time.time + ClipLength;
        }

        public void SetBool(string name, bool value)
        {
            Engine.Show("anim " + gameObject.name + ": " + name + " " + value, gameObject);
            parameters[name] = value;
        }

        public void SetInteger(string name, int value) => parameters[name] = value;

        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && (bool)value;

        public int GetInteger(string name) => parameters.TryGetValue(name, out var value) ? (int)value : 0;

        internal override void Send(string message)
        {
            if (message != "Update" || clip == null || Time.time < clipEnd) return;
            var ended = clip;
            clip = null;
            if (clipEvents.TryGetValue(ended, out var events))
                foreach (var e in events(this).ToList())
                    foreach (var receiver in gameObject.components.OfType<MonoBehaviour>().ToList())
                        receiver.Send(e);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        [SerializeField] Sprite shown;
        public float fillAmount = 1;

        public Sprite sprite
        {
            get => shown;
            set
            {
                shown = value;
                Engine.Show("sprite " + gameObject.name + ": " + value?.name, gameObject);
            }
        }
    }

    public class Button : Behaviour
    {
        /// <summary>
        /// This Button has no onClick event, unlike Unity's; presses go through the scene's buttons
        /// dictionary instead.
        /// </summary>
        public bool interactable = true;
    }

    public class Text : Behaviour
    {
        [SerializeField] string shown;

        public string text
        {
            get => shown;
            set
            {
                shown = value;
                Engine.Show("text " + gameObject.name + ": " + value, gameObject);
            }
        }
    }
}
