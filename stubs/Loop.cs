// Stand-in only, no counterpart in the engine: the small loop that plays the host's part. It creates
// nothing itself; a test or the example builds the scene, then runs frames one at a time (time, Start,
// FixedUpdate, Update, tweens, coroutines, LateUpdate, canvas rebuild, OnGUI per queued GUI event,
// deferred destroys), presses and releases keys, types characters and moves the mouse.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Loop
    {
        public const float DefaultDeltaTime = 1f / 60f;

        internal static readonly List<Object> PendingDestroys = new List<Object>();
        internal static readonly List<SceneData> Scenes = new List<SceneData> { new SceneData("Scene") };
        internal static SceneData ActiveScene => Scenes[0];
        internal static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        static readonly List<Event> pendingEvents = new List<Event>();
        static readonly List<KeyCode> pendingDown = new List<KeyCode>(), pendingUp = new List<KeyCode>();

        /// <summary>Addresses given to Application.OpenURL.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>IMGUI controls drawn in the last OnGUI pass: the control ("Label", "TextField", "TextArea") and its text.</summary>
        public static readonly List<KeyValuePair<string, string>> DrawnTexts = new List<KeyValuePair<string, string>>();

        /// <summary>Destroys every object and clears time, input and registered resources.</summary>
        public static void Reset()
        {
            foreach (var root in Scenes.SelectMany(s => s.roots).ToArray()) Object.DestroyImmediate(root);
            foreach (var obj in Object.Live.ToArray()) obj.MarkDestroyed();
            PendingDestroys.Clear();
            Resources.Clear();
            pendingEvents.Clear();
            pendingDown.Clear();
            pendingUp.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Input.up.Clear();
            Input.mousePosition = Vector3.zero;
            OpenedUrls.Clear();
            DrawnTexts.Clear();
            Gizmos.Drawn.Clear();
            Gizmos.color = Color.white;
            Gizmos.matrix = Matrix4x4.identity;
            DG.Tweening.DOTween.Tweens.Clear();
            GUI.ResetState();
            Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0f;
            Application.systemLanguage = SystemLanguage.English;
            Application.platform = RuntimePlatform.LinuxEditor;
        }

        /// <summary>Registers an asset where Resources.Load finds it, as the editor's asset database would.</summary>
        public static void AddResource(string path, Object asset) => Resources[path] = asset;

        public static void Press(KeyCode key, char character = '\0', bool control = false)
        {
            pendingDown.Add(key);
            pendingEvents.Add(new Event { type = EventType.KeyDown, keyCode = key, character = character, control = control });
        }

        public static void Release(KeyCode key)
        {
            pendingUp.Add(key);
            pendingEvents.Add(new Event { type = EventType.KeyUp, keyCode = key });
        }

        /// <summary>Presses a key for one frame and releases it on the next.</summary>
        public static void Tap(KeyCode key, char character = '\0', bool control = false)
        {
            Press(key, character, control);
            Frame();
            Release(key);
            Frame();
        }

        /// <summary>Types each character as a key tap carrying that character.</summary>
        public static void Type(string text)
        {
            foreach (char c in text) Tap(KeyFor(c), c);
        }

        // The key that types the character; characters with no key of their own come with KeyCode.None.
        static KeyCode KeyFor(char c)
        {
            if (c == '\n') return KeyCode.Return;
            try { return Input.KeyFromName(c == ' ' ? "space" : char.ToLowerInvariant(c).ToString()); }
            catch (System.ArgumentException) { return KeyCode.None; }
        }

        public static void MoveMouse(Vector3 position) => Input.mousePosition = position;

        /// <summary>Calls OnDrawGizmosSelected on the object's components, as the editor does for a selected object.</summary>
        public static void DrawGizmosSelected(GameObject selected)
        {
            foreach (var c in selected.GetComponents<MonoBehaviour>()) Messages.Send(c, "OnDrawGizmosSelected");
        }

        public static void Frames(int count, float deltaTime = DefaultDeltaTime)
        {
            for (int i = 0; i < count; i++) Frame(deltaTime);
        }

        /// <summary>Runs frames until the given time has passed.</summary>
        public static void RunFor(float seconds, float deltaTime = DefaultDeltaTime) => Frames(Mathf.Max(1, (int)System.Math.Ceiling(seconds / deltaTime - 1e-4)), deltaTime);

        public static void Frame(float deltaTime = DefaultDeltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Input.down.Clear();
            Input.up.Clear();
            foreach (var key in pendingDown) { Input.down.Add(key); Input.held.Add(key); }
            foreach (var key in pendingUp) { Input.up.Add(key); Input.held.Remove(key); }
            pendingDown.Clear();
            pendingUp.Clear();
            var events = pendingEvents.ToList();
            pendingEvents.Clear();

            foreach (var mb in Running())
                if (!mb.started) { mb.started = true; Messages.Send(mb, "Start"); }
            Send("FixedUpdate");
            Send("Update");
            DG.Tweening.DOTween.Tick(deltaTime);
            foreach (var mb in Behaviours())
                foreach (var coroutine in mb.coroutines.ToArray()) coroutine.Tick();
            Send("LateUpdate");
            foreach (var graphic in Behaviours().OfType<UnityEngine.UI.Graphic>().Where(g => g.isActiveAndEnabled)) graphic.Rebuild();

            events.Add(new Event { type = EventType.Repaint });
            foreach (var e in events)
            {
                Event.current = e;
                DrawnTexts.Clear();
                GUI.BeginPass();
                foreach (var mb in Running()) if (Messages.Has(mb, "OnGUI")) Messages.Send(mb, "OnGUI");
            }
            Event.current = null;

            foreach (var obj in PendingDestroys.ToArray()) Object.DestroyNow(obj);
            PendingDestroys.Clear();
        }

        static IEnumerable<MonoBehaviour> Behaviours() => Object.Live.OfType<MonoBehaviour>().ToArray().Where(mb => mb.gameObject != null && !mb.destroyed);

        static IEnumerable<MonoBehaviour> Running() => Behaviours().Where(mb => mb.isActiveAndEnabled);

        static void Send(string message)
        {
            foreach (var mb in Running())
                if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, message);
        }

        internal static Scene SceneOf(GameObject go)
        {
            var root = go.transform;
            while (root.parent != null) root = root.parent;
            return new Scene(Scenes.FirstOrDefault(s => s.roots.Contains(root.gameObject)));
        }

        internal static void RemoveRoot(GameObject go)
        {
            foreach (var s in Scenes) s.roots.Remove(go);
        }
    }
}
