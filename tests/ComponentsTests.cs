using System;
using System.Collections.Generic;
using System.Linq;
using CydaRex;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Dir = CydaRex.FollowPosition.E_Direction;
using Upd = CydaRex.FollowPosition.E_UpdateType;

namespace CydaRex.Tests
{
    public class ComponentsTests : SceneTest
    {
        /// <summary>
        /// Subscribes on construction and unsubscribes on Dispose, so with using var it captures
        /// only from its creation to the end of the test, and anything logged earlier is not
        /// recorded.
        /// </summary>
        internal sealed class LogRecorder : IDisposable
        {
            public readonly List<string> Lines = new List<string>();
            public LogRecorder() { Application.logMessageReceivedThreaded += OnLog; }
            void OnLog(string condition, string stackTrace, LogType type) => Lines.Add(type + ": " + condition);
            public void Dispose() { Application.logMessageReceivedThreaded -= OnLog; }
        }

        /// <summary>
        /// Its message methods are private and reached only by name. Each adds its own name to Got,
        /// so Got lists the delivered messages in arrival order.
        /// </summary>
        internal class PhysicsRecorder : MonoBehaviour
        {
            public readonly List<string> Got = new List<string>();
            void OnCollisionEnter2D(Collision2D c) => Got.Add("OnCollisionEnter2D");
            void OnCollisionExit2D(Collision2D c) => Got.Add("OnCollisionExit2D");
            void OnTriggerEnter2D(Collider2D c) => Got.Add("OnTriggerEnter2D");
            void OnTriggerExit2D(Collider2D c) => Got.Add("OnTriggerExit2D");
            void OnCollisionEnter(Collision c) => Got.Add("OnCollisionEnter");
            void OnCollisionExit(Collision c) => Got.Add("OnCollisionExit");
            void OnTriggerEnter(Collider c) => Got.Add("OnTriggerEnter");
            void OnTriggerExit(Collider c) => Got.Add("OnTriggerExit");
        }

        // An inactive object with the component, its serialized fields set as the inspector would.
        static T Make<T>(params (string field, object value)[] fields) where T : Component
        {
            // The object is named after the type and starts inactive, so every field below is
            // written before the test activates it.
            var component = Inactive(typeof(T).Name, typeof(T)).GetComponent<T>();
            foreach (var (field, value) in fields) Set(component, field, value);
            return component;
        }

        /// <summary>
        /// Invert swaps the roles: false activates the targets on enable and deactivates them on
        /// disable, true does the reverse, as the asserts on !invert and invert show.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ToggleGOsActivatesTargetsOnEnableAndDeactivatesThemOnDisable(bool invert)
        {
            var a = new GameObject("A");
            var b = new GameObject("B");
            // A starts active and B in the invert state, so the enable always changes B, and
            // changes A only when invert is true.
            b.SetActive(invert);
            var toggler = Make<TPToggleGOs>(("_gameObjects", new List<GameObject> { a, b }), ("_activateThemOnEnable", true),
                ("_deactivateThemOnDisable", true), ("_invertEnableAndDisableBehaviour", invert));

            toggler.gameObject.SetActive(true);
            Loop.Frame();
            Assert.True(a.activeSelf == !invert && b.activeSelf == !invert);
            toggler.enabled = false;
            Assert.True(a.activeSelf == invert && b.activeSelf == invert);
            b.SetActive(!invert);
            // The toggle flips each target by itself. With invert false both are off, B is turned
            // back on, and the toggle leaves A on and B off.
            toggler.ToggleGameObjects();
            Assert.True(a.activeSelf == !invert && b.activeSelf == invert);
        }

        /// <summary>
        /// The rows cover three cases. Plain: toEnable is on at activation and toDisable is off
        /// only after Start. _disableInAwake: toDisable is already off at activation.
        /// _dontDoItIfDisabled with the component disabled: nothing changes, even after a frame.
        /// </summary>
        [Theory]
        [InlineData(false, false, true, true, false)]
        [InlineData(true, false, true, false, false)]
        [InlineData(false, true, false, true, true)]
        public void EnableGOsOnGameStart(bool inAwake, bool skip, bool enabled, bool activeAfterAwake, bool activeAfterStart)
        {
            var toEnable = Inactive("ToEnable");
            var toDisable = new GameObject("ToDisable");
            // Each array holds a null beside its real object, and the expected states are still
            // reached with it there.
            var starter = Make<TPEnableGOsOnGameStart>(("ToEnable", new[] { toEnable, null }), ("ToDisable", new[] { null, toDisable }),
                ("_disableInAwake", inAwake), ("_dontDoItIfDisabled", skip));
            starter.enabled = !skip;

            starter.gameObject.SetActive(true);
            // Checked right after activation and before any frame, which separates work done on
            // activation from work done in Start.
            Assert.Equal((enabled, activeAfterAwake), (toEnable.activeSelf, toDisable.activeSelf));
            Loop.Frame();
            Assert.Equal(activeAfterStart, toDisable.activeSelf);
        }

        [Fact]
        public void EnableEventsAndTestScripts()
        {
            var go = Inactive("Panel", typeof(OnEnableEvent), typeof(OnDisableEvent), typeof(TestEnable), typeof(TestClick));
            int enables = 0, disables = 0;
            go.GetComponent<OnEnableEvent>()._OnEnable.AddListener(() => enables++);
            go.GetComponent<OnDisableEvent>()._OnDisable.AddListener(() => disables++);
            // Created before the first activation, so every log of the enable, disable, enable and
            // click sequence is kept in order.
            using var logs = new LogRecorder();

            go.SetActive(true);
            go.SetActive(false);
            go.SetActive(true);
            go.GetComponent<TestClick>().OnClick();

            // On, off, on gives two enables and one disable. The starting inactive state adds no
            // disable.
            Assert.Equal((2, 1), (enables, disables));
            Assert.Equal(new[] { "Log: Enabled", "Log: Disabled", "Log: Enabled", "Log: Clicked" }, logs.Lines);
        }

        [Fact]
        public void AnimatorCullingInitCamDeactivatesAfterHalfASecond()
        {
            var go = new GameObject("CullingCam", typeof(AnimatorCullingInitCam));
            // With quarter-second frames the object is still active after two frames and off after
            // the third.
            Loop.Frames(2, 0.25f);
            Assert.True(go.activeSelf);
            Loop.Frame(0.25f);
            Assert.False(go.activeSelf);
        }

        [Fact]
        public void StartRandomTransformStaysInBounds()
        {
            var target = new GameObject("Target").transform;
            // The z bounds are given high then low (5, 3), and y, like the rotation bounds, has
            // min equal to max. The asserts accept z anywhere in 3..5, y exactly 2, and a rotation
            // of Vector3.up as Euler angles, one degree about y. A null sits beside the real
            // target.
            var random = Make<StartRandomTransform>(("_targets", new[] { target, null }), ("_randomPos", true), ("_minPos", new Vector3(-1, 2, 5)),
                ("_maxPos", new Vector3(1, 2, 3)), ("_randomRotation", true), ("_minRotation", Vector3.up), ("_maxRotation", Vector3.up));

            random.gameObject.SetActive(true);
            Loop.Frame();

            Assert.InRange(target.localPosition.x, -1f, 1f);
            Assert.InRange(target.localPosition.z, 3f, 5f);
            Assert.Equal(2f, target.localPosition.y);
            Assert.True(target.localRotation == Quaternion.Euler(0, 1, 0) && target.localScale == Vector3.one);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void StartRandomColorStaysInBounds(bool uniform)
        {
            var random = Make<StartRandomColor>(("_uniform", uniform), ("_minColor", new Color(0.2f, 0.2f, 0.2f, 0.5f)), ("_maxColor", new Color(0.6f, 0.6f, 0.6f, 0.5f)));
            var child = new GameObject("Child", typeof(SpriteRenderer));
            // The renderer is on a child, not on the component's own object. So the child's color
            // must come from the 0.2 to 0.6 range, with alpha kept at 0.5.
            child.transform.SetParent(random.transform);

            random.gameObject.SetActive(true);
            Loop.Frame();

            var c = child.GetComponent<SpriteRenderer>().color;
            foreach (var channel in new[] { c.r, c.g, c.b }) Assert.InRange(channel, 0.2f, 0.6f);
            Assert.Equal(0.5f, c.a);
            Assert.True(!uniform || (c.r == c.g && c.g == c.b));
        }

        [Fact]
        public void BillboardFacesItsCamera()
        {
            new GameObject("Main", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
            var other = new GameObject("Other", typeof(Camera));
            other.transform.position = new Vector3(10, 0, 0);
            var billboard = new GameObject("Billboard", typeof(TPBillboard)).transform;

            Loop.Frame();
            // With the billboard at the origin, its forward must point at the camera: (0,0,-1)
            // toward the MainCamera-tagged one at z = -10. Once the untagged one at x = 10 is set
            // for all billboards, it is (1,0,0).
            Assert.True(billboard.rotation * Vector3.forward == new Vector3(0, 0, -1));
            TPBillboard.SetCamForAllTPBillboards(other.GetComponent<Camera>());
            Loop.Frame();
            Assert.True(billboard.rotation * Vector3.forward == new Vector3(1, 0, 0));
        }

        [Theory]
        [InlineData(Upd.Update, Dir.FollowTarget)]
        [InlineData(Upd.FixedUpdate, Dir.TargetFollowsMe)]
        [InlineData(Upd.LateUpdate, Dir.FollowTarget)]
        [InlineData(Upd.None, Dir.TargetFollowsMe)]
        public void FollowPositionCopiesCheckedAxes(Upd update, Dir direction)
        {
            var target = new GameObject("Target").transform;
            target.position = new Vector3(1, 2, 3);
            var follower = Make<FollowPosition>(("_target", target), ("FollowOnAxes", new FollowPosition.AllowedAxes { X = true, Z = true }),
                ("_direction", direction), ("_updateType", update));
            // FollowTarget moves the follower onto the target, and TargetFollowsMe moves the
            // target onto the follower, so moved and leader swap. Only X and Z are checked, so y
            // is the moved transform's own height, which stays as it is.
            var (moved, leader) = direction == Dir.FollowTarget ? (follower.transform, target) : (target, follower.transform);
            float y = moved.position.y;

            follower.gameObject.SetActive(true);
            Loop.Frame();
            // With FollowTarget, the follower at the origin snaps to (1, 0, 3) from the target at
            // (1, 2, 3). With TargetFollowsMe, the target becomes (0, 2, 0).
            var snapped = new Vector3(leader.position.x, y, leader.position.z);
            Assert.Equal(snapped, moved.position);
            leader.position = new Vector3(7, 8, 9);
            Loop.Frame();
            // Update, FixedUpdate and LateUpdate follow the leader to (7, y, 9) on the next frame.
            // None follows only once, so the snapped position stays.
            Assert.Equal(update == Upd.None ? snapped : new Vector3(7, y, 9), moved.position);
        }

        /// <summary>
        /// The object goes from its start to posBOffset (x = 10) in one second and then back.
        /// Linear gives 2.5 after 0.25 s. The smooth row fits 10·(3t² − 2t³): 1.5625 at t = 0.25,
        /// and 10 − 1.5625 = 8.4375 a quarter into the way back. TimeOffset 0.5 starts the cycle
        /// halfway, so the first quarter second lands at 7.5 and RunFor needs only 0.25 s more to
        /// reach 10.
        /// </summary>
        [Theory]
        [InlineData(false, 0f, 2.5f, 7.5f)]
        [InlineData(true, 0f, 1.5625f, 8.4375f)]
        [InlineData(false, 0.5f, 7.5f, 7.5f)]
        public void PositionAnimPingPongs(bool smooth, float timeOffset, float xAtQuarter, float xQuarterBack)
        {
            var anim = Make<TPPositionAnim>(("IsSmooth", smooth), ("TimeOffset", timeOffset), ("posBOffset", new Vector3(10, 0, 0)));

            anim.gameObject.SetActive(true);
            Loop.Frame(0.25f);
            Assert.Equal(xAtQuarter, anim.transform.position.x, 4);
            Loop.RunFor(0.75f - timeOffset, 0.25f);
            Assert.Equal(10f, anim.transform.position.x, 4);
            Loop.Frame(0.25f);
            Assert.Equal(xQuarterBack, anim.transform.position.x, 4);

            // With IsInitiallyPlaying false, the object keeps the position the test gave it after
            // a frame.
            var idle = Make<TPPositionAnim>(("IsInitiallyPlaying", false), ("posBOffset", new Vector3(10, 0, 0)));
            idle.transform.position = new Vector3(3, 0, 0);
            idle.gameObject.SetActive(true);
            Loop.Frame(0.25f);
            Assert.Equal(3f, idle.transform.position.x);
        }

        [Fact]
        public void AnimTextureOffsetScrollsItsOwnMaterial()
        {
            var shared = new Material(new Shader());
            var scrolling = Inactive("Scrolling", typeof(MeshRenderer));
            scrolling.GetComponent<MeshRenderer>().sharedMaterial = shared;
            scrolling.AddComponent<TPAnimTextureOffset>().SpeedMultiplier = 2f;
            var bare = new GameObject("Bare", typeof(MeshRenderer), typeof(TPAnimTextureOffset));

            scrolling.SetActive(true);
            Loop.Frames(3);

            // After three frames the renderer's own material has scrolled to (0.6, 0.6), while the
            // shared material set at the start is still at zero. Bare has no material assigned and
            // ends with its component disabled.
            Assert.True(scrolling.GetComponent<MeshRenderer>().material.mainTextureOffset == new Vector2(0.6f, 0.6f));
            Assert.True(shared.mainTextureOffset == Vector2.zero && !bare.GetComponent<TPAnimTextureOffset>().enabled);
        }

        [Theory]
        [InlineData(true, 7)]
        [InlineData(false, 3)]
        public void SetSortingLayerOnEnable(bool changeOrder, int expectedOrder)
        {
            var sprite = Inactive("Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            sprite.sortingOrder = 3;
            var setter = sprite.gameObject.AddComponent<SetSortingLayer>();
            // Set returns the component it was given, so the three fields chain. Order 7 is
            // expected only when _ChangeSortingOrder is true; otherwise the existing 3 stays.
            Set(Set(Set(setter, "_sortingLayer", "FX"), "_ChangeSortingOrder", changeOrder), "_sortingOrder", 7);
            using var logs = new LogRecorder();

            sprite.gameObject.SetActive(true);
            // This object has the component but no renderer. It is created active and gives the
            // only log line the test expects, so the configured sprite logs nothing.
            new GameObject("NoRenderer", typeof(SetSortingLayer));

            Assert.Equal(("FX", expectedOrder), (sprite.sortingLayerName, sprite.sortingOrder));
            Assert.Equal(new[] { "Error: renderer is null. Aborting..." }, logs.Lines);
        }

        [Fact]
        public void OffsetChildrenSortingOrderStacks()
        {
            var offset = Make<OffsetChildrenRenderersSortingOrder>(("Offset", 5), ("ExecuteOnAwake", true));
            var child = Inactive("Child", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            child.transform.SetParent(offset.transform);
            child.sortingOrder = 2;
            var own = offset.gameObject.AddComponent<SpriteRenderer>();

            offset.gameObject.SetActive(true);
            // ExecuteOnAwake applies the offset on activation: 0 to 5 on the own SpriteRenderer
            // and 2 to 7 on the child, although the child object itself is never activated. A
            // second DoOffset adds 5 again, giving 12.
            Assert.Equal((5, 7), (own.sortingOrder, child.sortingOrder));
            offset.DoOffset();
            Assert.Equal(12, child.sortingOrder);
        }

        [Fact]
        public void CameraSortModeAndDpiLabel()
        {
            // The test never adds the Camera or the Text component, yet both are read back from
            // the objects after one frame.
            var camera = Make<TPChangeCameraSortMode>(("_transparencySortMode", TransparencySortMode.Orthographic)).gameObject;
            var label = new GameObject("DPI", typeof(TPShowDPI));
            camera.SetActive(true);
            Loop.Frame();
            Assert.Equal(TransparencySortMode.Orthographic, camera.GetComponent<Camera>().transparencySortMode);
            Assert.Equal("DPI: " + Screen.dpi, label.GetComponent<Text>().text);
        }

        [Fact]
        public void GameVersionLabels()
        {
            using var logs = new LogRecorder();
            var text = new GameObject("Text", typeof(Text), typeof(TPGameVersion));
            Loop.Frame();
            // With no version hook set, the label gets this fixed text, and the same text is
            // logged once as a warning.
            Assert.Equal("v0.1 - Pre-Gamescom", text.GetComponent<Text>().text);
            Assert.Equal(new[] { "Warning: v0.1 - Pre-Gamescom" }, logs.Lines);

            TPGameVersion.__GetGameVersion = () => "1.2.3";
            var tmp = new GameObject("Tmp", typeof(TextMeshProUGUI), typeof(TPGameVersion));
            Loop.Frame();
            // The hook is static and is reset before the asserts, so a failing assert cannot leave
            // it set for later tests.
            TPGameVersion.__GetGameVersion = null;
            Assert.Equal("1.2.3", tmp.GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void AnimatedDisplayShowsAndHides()
        {
            var go = new GameObject("Panel", typeof(TPAnimatedDisplay));
            var display = go.GetComponent<TPAnimatedDisplay>();
            var animator = go.GetComponent<Animator>();
            bool shown = false, hidden = false;

            // DelayAction runs the callback once the Display coroutine ends. Three frames outside
            // "Displayed" leave shown false, and playing that state lets it end within two frames.
            display.StartCoroutine(TPHelpers.DelayAction(display.Display(true), () => shown = true));
            Assert.True(animator.GetBool("Show"));
            Loop.Frames(3);
            Assert.False(shown);
            animator.Play("Displayed");
            Loop.Frames(2);
            Assert.True(shown);

            display.StartCoroutine(TPHelpers.DelayAction(display.Display(false), () => hidden = true));
            // Hiding clears Show and sets Hide, then waits for the "Hidden" state in the same way.
            Assert.True(!animator.GetBool("Show") && animator.GetBool("Hide"));
            animator.Play("Hidden");
            Loop.Frames(2);
            Assert.True(hidden);

            // A hide asked for while a display is in flight replaces it, and the display's caller is let go.
            shown = hidden = false;
            display.StartCoroutine(TPHelpers.DelayAction(display.Display(true), () => shown = true));
            animator.Play("Appear");
            display.StartCoroutine(TPHelpers.DelayAction(display.Display(false), () => hidden = true));
            animator.Play("Hidden");
            Loop.Frames(3);
            Assert.True(shown && hidden);

            // SetState switches at once without waiting: Hide is cleared and the current state has
            // the __ANIMATOR_HASH_DISPLAYED hash.
            display.SetState(true);
            Assert.False(animator.GetBool("Hide"));
            Assert.Equal(Constants.__ANIMATOR_HASH_DISPLAYED, animator.GetCurrentAnimatorStateInfo(0).shortNameHash);

            // With the last argument true, 0.7 is expected back on reactivation, although the test
            // zeroes it while the object is inactive.
            display.SetFloatParam("Blend", 0.7f, true);
            go.SetActive(false);
            animator.SetFloat("Blend", 0f);
            go.SetActive(true);
            Assert.Equal(0.7f, animator.GetFloat("Blend"));
        }

        [Fact]
        public void MecanimRandomSpeedAndFrame()
        {
            var go = Inactive("Animated", typeof(MecanimRandomSpeed), typeof(MecanimStartRandomFrame));
            var animator = go.GetComponent<Animator>();
            animator.Play("Idle", 0, 0.5f);
            var off = Inactive("Off", typeof(MecanimRandomSpeed)).GetComponent<Animator>();
            // This animator is disabled, so its AnimSpeed is expected to stay at 0 after
            // activation.
            off.enabled = false;

            go.SetActive(true);
            off.gameObject.SetActive(true);

            var state = animator.GetCurrentAnimatorStateInfo(0);
            Assert.InRange(animator.GetFloat("AnimSpeed"), 0.9f, 1.1f);
            Assert.InRange(state.normalizedTime, 0f, 1f);
            // The random frame keeps normalizedTime within 0..1, and the state hash still equals
            // that of "Idle", set before activation.
            Assert.True(state.fullPathHash == Animator.StringToHash("Idle") && off.GetFloat("AnimSpeed") == 0f);
        }

        [Fact]
        public void ForwardPhysicsEventsRelays()
        {
            var target = new GameObject("Target", typeof(PhysicsRecorder));
            var source = Make<ForwardPhysicsEvents>(("_target", target)).gameObject;
            source.SetActive(true);
            // Lonely has no _target and gets every message as well. The recorder must still see
            // each message exactly once, and no log line may appear.
            var lonely = new GameObject("Lonely", typeof(ForwardPhysicsEvents));
            var other = new GameObject("Other", typeof(BoxCollider), typeof(Collider2D));
            object c3 = other.GetComponent<Collider>(), c2 = other.GetComponent<Collider2D>();
            // Each message name is paired with an argument of the type its handler takes. The 2D
            // trigger calls share one Collider2D and the 3D ones share one BoxCollider.
            var calls = new[] { ("OnCollisionEnter2D", new Collision2D()), ("OnCollisionExit2D", new Collision2D()), ("OnTriggerEnter2D", c2), ("OnTriggerExit2D", c2),
                ("OnCollisionEnter", new Collision()), ("OnCollisionExit", new Collision()), ("OnTriggerEnter", c3), ("OnTriggerExit", c3) };
            using var logs = new LogRecorder();

            foreach (var (message, arg) in calls)
            {
                source.SendMessage(message, arg);
                lonely.SendMessage(message, arg);
            }

            Assert.Equal(calls.Select(c => c.Item1), target.GetComponent<PhysicsRecorder>().Got);
            Assert.Empty(logs.Lines);
        }

        [Fact]
        public void ReplaceAudioClipAnalyseAndReplace()
        {
            AudioClip oldClip = new AudioClip(), newClip = new AudioClip();
            var root = new GameObject("Root", typeof(AudioSource));
            var child = Inactive("Child", typeof(AudioSource)).GetComponent<AudioSource>();
            child.transform.SetParent(root.transform);
            root.GetComponent<AudioSource>().clip = new AudioClip();
            child.clip = oldClip;
            var tool = Make<ReplaceAudioClipInstances>(("_clipToRemove", oldClip), ("_clipToAdd", newClip));
            using var logs = new LogRecorder();

            // Analyse, replace, replace again, then analyse with _clipToRemove cleared. The
            // expected log has one block for each step.
            tool.Analyse();
            tool.Replace();
            tool.Replace();
            Set(tool, "_clipToRemove", null);
            tool.Analyse();

            // Only the inactive child holding the old clip is listed, because the root's own
            // source has a different clip.
            var found = "Log: - AudioSource 'Child (UnityEngine.AudioSource)' in Root 'Root (UnityEngine.GameObject)'";
            Assert.Equal(new[] { "Log: --- Analysis ---", found, "Log: --- Finished Analysis ---", "Log: --- Replacement ---", found,
                "Log: --- Finished Replacing AudioClip Instances ---", "Log: --- Replacement ---", "Error: _clipToAdd can't be null. Aborting...",
                "Log: --- Analysis ---", "Error: _clipToRemove can't be null. Aborting...", "Log: --- Finished Analysis ---" }, logs.Lines);
            // The first Replace swaps the child's clip and empties _clipToAdd, which is why the
            // second one stops with an error.
            Assert.True(child.clip == newClip && root.GetComponent<AudioSource>().clip != newClip && Get(tool, "_clipToAdd") == null);
        }

        [Fact]
        public void ShowColliderGizmos()
        {
            // Makes a fresh object with the collider and TPShowCollider and draws its selected
            // gizmos into a cleared Gizmos.Drawn. It checks that each shape uses the object's
            // local-to-world matrix and returns the shape names joined by commas.
            string Draw(Type collider, float yaw = 0f)
            {
                var go = new GameObject("Collider", collider, typeof(TPShowCollider));
                if (go.GetComponent<BoxCollider>() is BoxCollider box) { box.center = Vector3.up; box.size = new Vector3(2, 3, 4); }
                go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
                Gizmos.Drawn.Clear();
                Loop.DrawGizmosSelected(go);
                Assert.All(Gizmos.Drawn, d => Assert.Equal(go.transform.localToWorldMatrix, d.matrix));
                return string.Join(",", Gizmos.Drawn.Select(d => d.shape));
            }

            Assert.Equal("Cube", Draw(typeof(BoxCollider)));
            // Gizmos.Drawn still holds the last Draw call's shapes, here the box: center and size
            // as set, green at alpha 0.3.
            Assert.Equal((Vector3.up, new Vector3(2, 3, 4), new Color(0, 1, 0, 0.3f)), (Gizmos.Drawn[0].center, Gizmos.Drawn[0].size, Gizmos.Drawn[0].color));
            Assert.Equal("Sphere", Draw(typeof(SphereCollider)));
            Assert.Equal(new Color(0, 1, 0, 0.2f), Gizmos.Drawn[0].color);
            // A capsule is drawn as a cube and two spheres. A sphere turned 45 degrees about y is
            // drawn instead as a wire mesh of the built-in sphere.
            Assert.Equal("Cube,Sphere,Sphere", Draw(typeof(CapsuleCollider)));
            Assert.Equal("WireMesh", Draw(typeof(SphereCollider), 45f));
            Assert.Same(Resources.GetBuiltinResource<Mesh>("New-Sphere.fbx"), Gizmos.Drawn[0].mesh);
        }
    }
}
