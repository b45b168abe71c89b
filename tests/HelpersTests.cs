using System;
using System.Collections.Generic;
using System.Linq;
using CydaRex.Yield.CustomYieldInstructions;
using StandIn;
using UnityEngine;
using Xunit;
using LogRecorder = CydaRex.Tests.ComponentsTests.LogRecorder;
using static TPHelpers;

namespace CydaRex.Tests
{
    public class HelpersTests : SceneTest
    {
        /// <summary>
        /// An empty component that exists only to run a coroutine.
        /// </summary>
        class Host : MonoBehaviour { }

        /// <summary>
        /// Each value is a distinct bit. Fly (4) is the highest value.
        /// </summary>
        [Flags] public enum Abilities { None = 0, Jump = 1, Swim = 2, Fly = 4 }

        /// <summary>
        /// 370 wraps to 10, and -190 wraps to 170. The edge value 180 stays. In the narrow ±45
        /// range, 100 and -100 clamp to the nearest bound.
        /// </summary>
        [Theory]
        [InlineData(370f, -180f, 180f, 10f)]
        [InlineData(-190f, -180f, 180f, 170f)]
        [InlineData(180f, -180f, 180f, 180f)]
        [InlineData(100f, -45f, 45f, 45f)]
        [InlineData(-100f, -45f, 45f, -45f)]
        public void ClampAngleWraps(float angle, float min, float max, float expected)
        {
            Assert.Equal(expected, ClampAngle(angle, min, max));
        }

        [Fact]
        public void SignedAngles()
        {
            // The shortest way from 350 to 10 crosses zero, giving 20, and the reverse gives -20.
            Assert.Equal((20f, -20f), (GetSmallestAngle(350, 10), GetSmallestAngle(10, 350)));
            // From the x axis to forward around up the angle is -90. With the flag set it is 270
            // in the 0–360 form. Both are compared to 3 decimals.
            Assert.Equal(-90f, SignedAngleBetween(new Vector3(1, 0, 0), Vector3.forward, Vector3.up), 3);
            Assert.Equal(270f, SignedAngleBetween(new Vector3(1, 0, 0), Vector3.forward, Vector3.up, true), 3);
        }

        [Theory]
        [InlineData(0.0625f, 1f, 1f, 1f, 0.375f, 0f)]
        [InlineData(0.3125f, 1f, 1f, 0.125f, 1f, 0f)]
        [InlineData(0.4375f, 1f, 1f, 0f, 1f, 0.625f)]
        [InlineData(0.5625f, 1f, 1f, 0f, 0.625f, 1f)]
        [InlineData(0.6875f, 0.5f, 1f, 0.5625f, 0.5f, 1f)]
        [InlineData(0.875f, 1f, 0.5f, 0.5f, 0f, 0.375f)]
        [InlineData(0f, 0f, 0.5f, 0.5f, 0.5f, 0.5f)]
        public void HsvAndRgb(float h, float s, float v, float r, float g, float b)
        {
            var rgb = HSVToRGB(h, s, v);
            Assert.Equal((r, g, b), (rgb.r, rgb.g, rgb.b));
            RGBToHSV(new Color(r, g, b), out float h2, out float s2, out float v2);
            Assert.Equal((h, s, v), (h2, s2, v2));
        }

        [Theory]
        [InlineData(2f, 0f, false, true, 0.375f)]
        [InlineData(0f, 3f, false, true, 1f)]
        [InlineData(0f, 3f, true, false, 1f)]
        [InlineData(0.5f, 0f, false, false, -0.09375f)]
        [InlineData(4f, 0f, false, false, 1.875f)]
        public void RingPercentage(float x, float y, bool strictly, bool inside, float percentage)
        {
            Assert.Equal(inside, IsInsideRing(x, y, 1f, 3f, out float p, strictly));
            Assert.Equal(percentage, p, 5);
            // The centred overload gets the same point shifted by the centre (2,−1), so it must
            // agree.
            Assert.Equal(inside, IsInsideRing(x + 2, y - 1, 1f, 3f, 2, -1, strictly));
        }

        [Fact]
        public void CirclesAndPositions()
        {
            // (3,4) lies exactly on radius 5, so it is inside unless strict. (4,6) around (1,2) is
            // the same offset.
            Assert.True(IsInsideCircle(3, 4, 5) && !IsInsideCircle(4, 6, 5, 1, 2, true) && IsOutsideCircle(4, 6, 5, 1, 2) && !IsOutsideCircle(3, 4, 5, true));
            var points = GetHorizontalCircleAroundPositionSteps(new Vector3(1, 2, 3), 4, 90);
            // The points lie one unit from the centre, 90° apart, and the start repeats at the
            // end.
            Assert.Equal("(1.00, 2.00, 4.00) (0.00, 2.00, 3.00) (1.00, 2.00, 2.00) (2.00, 2.00, 3.00) (1.00, 2.00, 4.00)", string.Join(" ", points));
            // Fixed steps of 10 give 18 points, and the second call gives none.
            Assert.Equal((18, 0), (GetHorizontalCircleAroundPositionFixedSteps(Vector3.zero, 0, 10).Length, GetHorizontalCircleAroundPositionSteps(Vector3.zero, 0).Length));
        }

        [Fact]
        public void NumbersAndStrings()
        {
            // The expected values match rounding x·4 half to even: 1.125·4 = 4.5 becomes 4 (1),
            // 1.375·4 = 5.5 becomes 6 (1.5), and −0.3·4 = −1.2 becomes −1 (−0.25).
            Assert.Equal(new[] { 1f, 1.5f, -0.25f }, new[] { 1.125f, 1.375f, -0.3f }.Select(RoundToQuarter));
            // 300 of 200 caps at 100, and 15 within 10–20 gives 0.5.
            Assert.Equal((25f, 100f, 0.5f), (GetValueAsPercentage(50, 200), GetValueAsPercentage(300, 200), GetValueAsPercentage01(15, 20, 10)));
            // Remap extrapolates past its range, taking 15 from 0–10 to 250 within 100–200.
            // Frac(−1.25) is 0.75, i.e. x − floor(x). The reversed Vector2(5,2) still clamps 12 to
            // 5.
            Assert.Equal((250f, 0.75f, 5f), (15f.Remap(0, 10, 100, 200), (-1.25f).Frac(), 12f.Clamp(new Vector2(5, 2))));
            Assert.Equal(("abc", "Hello", "HW!"), (" a b\tc".RemoveWhitespace(), "hello".UppercaseFirst(), "Hello World!".GetInitials()));
        }

        [Fact]
        public void RandomHelpersStayInBounds()
        {
            for (int i = 0; i < 50; i++)
            {
                Assert.InRange(new Vector2(1.7f, 4.9f).RandomIntInRange(), 1, 4);
                Assert.InRange(new Vector2(1.7f, 4.9f).RandomIntInRange(true), 1, 3);
                // A reversed range (2,1) still yields values between 1 and 2.
                Assert.InRange(new Vector2(2, 1).RandomFloatInRange(), 1f, 2f);
            }
            int output = 7;
            using var logs = new LogRecorder();
            // Empty collections return false or null and reset the ref output to its default. Each
            // of the four calls logs one error.
            Assert.True(!new int[0].RandomElement(ref output) && output == 0 && new List<string>().RandomElement() == null);
            string text = null;
            Assert.True(!new string[0].RandomElement(ref text) && !new List<string>().RandomElement(ref text) && text == null);
            Assert.Equal(4, logs.Lines.Count(l => l.StartsWith("Error: RandomElement()")));
        }

        [Fact]
        public void RectTransformTextureAndSprite()
        {
            // Clamping keeps the 20-unit child inside the 200-unit parent: 100 − 10 = 90 on each
            // axis, with z untouched. Moving the pivot from the centre to (0,1) shifts
            // anchoredPosition by (−10, 10), so the rect stays put.
            var parent = new GameObject("Parent", typeof(RectTransform)).GetComponent<RectTransform>();
            parent.sizeDelta = new Vector2(200, 200);
            var child = new GameObject("Child", typeof(RectTransform)).GetComponent<RectTransform>();
            child.SetParent(parent, false);
            child.sizeDelta = new Vector2(20, 20);
            child.localPosition = new Vector3(150, -150, 3);
            child.ClampToParent();
            Assert.Equal(new Vector3(90, -90, 3), child.localPosition);
            child.localPosition = Vector3.zero;
            child.ChangePivot(new Vector2(0, 1));
            Assert.Equal(new Vector2(-10, 10), child.anchoredPosition);

            var texture = CreateTexture(2, 3, Color.white);
            Assert.Equal((2, 3, Color.white), (texture.width, texture.height, texture.GetPixel(1, 2)));
            // The fill colour defaults to black, and a zero width yields null.
            Assert.True(CreateTexture(1, 1).GetPixel(0, 0) == Color.black && CreateTexture(0, 1) == null);
            // The pivot is −min/size: the bounds min (−0.25, −1.5) over the size (1,2) gives
            // (0.25, 0.75).
            var sprite = new Sprite { bounds = new Bounds(new Vector3(0.25f, -0.5f), new Vector3(1, 2)) };
            Assert.Equal(new Vector2(0.25f, 0.75f), GetSpritePivot(sprite));
        }

        [Theory]
        [InlineData(SystemLanguage.French, KeyCode.Z, KeyCode.Q, true)]
        [InlineData(SystemLanguage.English, KeyCode.W, KeyCode.A, true)]
        [InlineData(SystemLanguage.English, KeyCode.Z, KeyCode.Q, false)]
        public void LocalizedKeys(SystemLanguage language, KeyCode up, KeyCode left, bool expected)
        {
            // French uses Z and Q for up and left, English uses W and A, and S and D are shared. Z
            // and Q under English are therefore expected not to count.
            Application.systemLanguage = language;
            foreach (var key in new[] { up, left, KeyCode.S, KeyCode.D }) Loop.Press(key);
            Loop.Frame();
            Assert.Equal((expected, expected, true, true), (IsLocalizedUpKeyDown(), IsLocalizedLeftKeyPressed(), IsLocalizedDownKeyDown(), IsLocalizedRightKeyPressed()));
            Assert.False(IsLocalizedUpKeyDown(false) || IsLocalizedLeftKeyPressed(false));
            Loop.Release(left);
            Loop.Release(KeyCode.D);
            Loop.Frame();
            // After release, the up queries report left and right. For English with Z/Q the left
            // query stays false.
            Assert.Equal((expected, true), (IsLocalizedLeftKeyUp(), IsLocalizedRightKeyUp()));
        }

        [Fact]
        public void DelayActionWaitsForFrames()
        {
            int runs = 0;
            // With two frames to wait, the action has not run after the first frame and has run
            // after the second.
            new GameObject("Host", typeof(Host)).GetComponent<Host>().StartCoroutine(DelayAction(new WaitForFrames(2), () => runs++));
            Loop.Frame();
            Assert.Equal(0, runs);
            Loop.Frame();
            Assert.Equal(1, runs);
        }

        [Fact]
        public void ClosestColliders()
        {
            var root = new GameObject("Root");
            // Both objects carry a Collider2D, and the nearer one is a trigger. Passing true makes
            // the 2D search skip it and return the far one. A root with no colliders gives null.
            var far = new GameObject("Far", typeof(BoxCollider), typeof(Collider2D));
            var near = new GameObject("Near", typeof(SphereCollider), typeof(Collider2D));
            far.transform.position = new Vector3(10, 0, 0);
            near.transform.position = new Vector3(3, 0, 0);
            far.transform.parent = near.transform.parent = root.transform;
            near.GetComponent<Collider2D>().isTrigger = true;
            Assert.Same(near.GetComponent<SphereCollider>(), GetClosestCollider(root, Vector3.zero));
            Assert.Same(near.GetComponent<Collider2D>(), GetClosestCollider2D(root, Vector3.zero));
            Assert.Same(far.GetComponent<Collider2D>(), GetClosestCollider2D(root, Vector3.zero, true));
            Assert.Null(GetClosestCollider(new GameObject("Empty"), Vector3.zero));
        }

        [Fact]
        public void HierarchyHelpers()
        {
            var root = new GameObject("Root", typeof(BoxCollider));
            var a = new GameObject("A", typeof(BoxCollider));
            var leaf = new GameObject("Leaf", typeof(BoxCollider));
            var b = new GameObject("Leaf");
            a.transform.SetParent(root.transform);
            leaf.transform.SetParent(a.transform);
            b.transform.SetParent(root.transform);

            // The search does not match the root itself. It finds the Leaf under A before the
            // sibling also named Leaf.
            Assert.True(RecursiveFind(root.transform, "Leaf") == leaf.transform && RecursiveFind(root.transform, "Root") == null);
            var found = new BoxCollider[0];
            // Only descendants are collected, in depth-first order, so the root's own collider is
            // left out.
            RecursiveGetComponents(root.transform, ref found);
            Assert.Equal(new[] { a, leaf }, found.Select(c => c.gameObject));
            Assert.Same(root.GetComponent<BoxCollider>(), b.FindInParents<BoxCollider>());
            a.layer = 3;
            // Only A, which was on layer 3, moves to 5. Objects on the given default layer keep
            // layer 0.
            SetLayerRecursively(root, 5, Constants.__LAYER_DEFAULT);
            Assert.Equal(new[] { 0, 5, 0, 0 }, new[] { root, a, leaf, b }.Select(g => g.layer));
            // Cloning twice and removing the clone suffix is expected to leave "Leaf(Clone)".
            var clone = UnityEngine.Object.Instantiate(UnityEngine.Object.Instantiate(b));
            Assert.Equal("Leaf(Clone)", clone.RemoveCloneStringFromName().name);

            // The children are detached at once but destroyed only at the end of the frame, so
            // leaf still exists until Loop.Frame.
            root.transform.DestroyChildren();
            Assert.True(root.transform.childCount == 0 && leaf != null);
            Loop.Frame();
            Assert.True(a == null && leaf == null && b == null && root != null);
        }

        [Fact]
        public void GenericsEnumsAndFlags()
        {
            Assert.Equal(new[] { 3, 2, 1 }, new List<int> { 1, 2, 3 }.Swap(0, 2));
            Assert.Equal(("int32", Abilities.Fly, 4), (TypeName<int>(), HighestValueInEnum<Abilities>(), HighestValueInEnumAsIndex<Abilities>()));
            // The Error comparison yields false.
            Assert.True(2.GenericComparison(3, E_GenericComparison.NotEqual) && !2.GenericComparison(3, E_GenericComparison.Error));
            var flags = Abilities.Jump;
            TPFlagsHelper.Set(ref flags, Abilities.Fly);
            Assert.True(TPFlagsHelper.IsSet(flags, Abilities.Fly) && !TPFlagsHelper.IsSet(flags, Abilities.Swim));
            TPFlagsHelper.Unset(ref flags, Abilities.Jump);
            // IsSet with None is false while any bit is set, and true once the flags are zeroed.
            Assert.True(flags == Abilities.Fly && !TPFlagsHelper.IsSet(flags, Abilities.None));
            TPFlagsHelper.SetToZero(ref flags);
            Assert.Equal(2.5, new object[,] { { 1, "a" }, { 2.5, "b" } }.Find(2.5));
            Assert.True(TPFlagsHelper.IsSet(flags, Abilities.None));
        }

        [Fact]
        public void BetterListInsertRemoveSortToArray()
        {
            var list = new BetterList<string>();
            // An empty list yields null from ToArray, not an empty array.
            Assert.Null(list.ToArray());
            foreach (var s in new[] { "b", "d" }) list.Add(s);
            list.Insert(0, "a");
            list.Insert(2, "c");
            // Indices 9 and −1 are out of range and end up appended: b,d → a,b,d → a,b,c,d → …e →
            // …f.
            list.Insert(9, "e");
            list.Insert(-1, "f");
            Assert.Equal("abcdef", string.Concat(list.buffer.Take(list.size)));
            // Remove drops the first "b" (acdefb). RemoveAt(9) is out of range and changes
            // nothing. Pop returns the trailing "b", leaving cdef.
            list.Add("b");
            Assert.True(list.Remove("b") && !list.Remove("z"));
            list.RemoveAt(0);
            list.RemoveAt(9);
            Assert.Equal("b", list.Pop());
            Assert.Equal(("cdef", 2, false), (string.Concat(list.buffer.Take(list.size)), list.IndexOf("e"), list.Contains("b")));
            list.Insert(0, null);
            Assert.Equal((3, true, 0), (list.IndexOf("e"), list.Contains("f"), list.IndexOf(null)));

            var pairs = new BetterList<(int key, int order)>();
            // The keys i·7%5 repeat, and LINQ's OrderBy is stable. Equality with it therefore
            // requires the sort to keep the insertion order of equal keys.
            for (int i = 0; i < 40; i++) pairs.Add((i * 7 % 5, i));
            pairs.Sort((x, y) => x.key.CompareTo(y.key));
            var sorted = pairs.ToArray();
            Assert.Equal(Enumerable.Range(0, 40).Select(i => (i * 7 % 5, i)).OrderBy(p => p.Item1), sorted);
            // Here ToArray hands back the list's own buffer rather than a copy.
            Assert.Same(sorted, pairs.buffer);
        }
    }
}
