using System;
using System.Collections.Generic;
using System.Linq;
using CydaRex.Lib.Scripts.UI;
using CydaRex.Localization;
using CydaRex.UI;
using CydaRex.UI.Tooltips;
using CydaRex.UI.Tooltips.ConstantTooltipClients;
using CydaRex.UI.Tooltips.TooltipClassInterface;
using Sirenix.OdinInspector;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CydaRex.Tests
{
    public class UITests : SceneTest
    {
        class Quad : Graphic { }

        class OverlayUser : IOverlayUser { public int OverlaySortingOrder => 7; }

        /// <summary>A title client that logs the tooltip's set/remove calls and can refuse to display.</summary>
        class LoggingClient : ConstantTitleTooltipClient, IClientUtilsSetter
        {
            public bool CanDisplay = true;
            public readonly List<string> Calls = new List<string>();
            public override bool CanDisplayTooltip() => CanDisplay;
            public void OnClientRemove() => Calls.Add("remove");
            public void OnClientSet() => Calls.Add("set");
        }

        static readonly PointerEventData Pointer = new PointerEventData(null);

        TPGenericTooltip tooltip;
        TextMeshProUGUI titleLabel, descLabel;
        TPGenericTooltipDisplayer displayer;

        static LoggingClient Client(string key) => Set(new LoggingClient(), "titleLocalizationKey", key);

        static GameObject Child(Transform parent, string name, params Type[] components)
        {
            var go = Inactive(name, components);
            go.transform.SetParent(parent, false);
            go.SetActive(true);
            return go;
        }

        static TextMeshProUGUI Part(Transform tooltip, string type)
        {
            var go = Child(tooltip, type, typeof(RectTransform), typeof(TextMeshProUGUI), typeof(TitleGenericTooltipPart));
            Set(go.GetComponent<TitleGenericTooltipPart>(), "tooltipType", type);
            return Set(go.GetComponent<TitleGenericTooltipPart>(), "label", go.GetComponent<TextMeshProUGUI>()).GetComponent<TextMeshProUGUI>();
        }

        /// <summary>A 200x100 tooltip "Main" with a Title and a Desc part, listed by a TooltipManager; a displayer at (400, 300) asking for the given types.</summary>
        void BuildScene(object client, params string[] types)
        {
            var tooltipObject = Inactive("Tooltip", typeof(RectTransform), typeof(DirectedFollowElement), typeof(TPGenericTooltip));
            var rect = (RectTransform)tooltipObject.transform;
            rect.sizeDelta = new Vector2(200, 100);
            Set(tooltipObject.GetComponent<DirectedFollowElement>(), "refRectTransform", rect);
            Set(tooltipObject.GetComponent<DirectedFollowElement>(), "directionalOffsets", new List<DirectionalOffset>());
            titleLabel = Part(rect, "Title");
            descLabel = Part(rect, "Desc");
            tooltip = Set(tooltipObject.GetComponent<TPGenericTooltip>(), "tooltipParts", rect.GetComponentsInChildren<TPGenericTooltipPart>(true));
            tooltipObject.SetActive(true);

            var entry = Set(Set(new TooltipManager.IdentifiableTooltips(), "identifier", "Main"), "genericTooltip", tooltip);
            var manager = Inactive("Manager", typeof(TooltipManager));
            Set(manager.GetComponent<TooltipManager>(), "tooltips", new List<TooltipManager.IdentifiableTooltips> { entry });
            manager.SetActive(true);

            var button = Inactive("Button", typeof(RectTransform), typeof(TPGenericTooltipDisplayer));
            button.transform.position = new Vector3(400, 300);
            displayer = button.GetComponent<TPGenericTooltipDisplayer>();
            Set(displayer, "tootlipIdentifier", "Main");
            Set(displayer, "displayDirection", Direction.Bottom);
            Set(displayer, "types", types.ToList());
            Set(displayer, client is ConstantTooltipClient ? "constantTooltipClient" : "scriptableConstantTooltipClient", client);
            Set(displayer, "overrideFollowDatas", true);
            Set(displayer, "followDatas", new FollowElement.FollowDatas { FollowTarget = button.transform });
            button.SetActive(true);
            Loop.Frame();
        }

        [Fact]
        public void GenericTooltipShowsTheLocalizedTitleBesideTheTargetWhileThePointerIsOver()
        {
            var client = Client("Title");
            BuildScene(client, "Title");
            Assert.False(tooltip.gameObject.activeSelf);
            int moves = 0;
            tooltip.OnPositionChanged += () => moves++;

            displayer.OnPointerEnter(Pointer);
            Assert.Equal(1, moves);
            Loop.Frame();
            Assert.True(tooltip.Displayed && tooltip.gameObject.activeInHierarchy);
            Assert.Equal("Title", titleLabel.text);
            Assert.False(descLabel.gameObject.activeSelf);
            // Bottom, alignment 0.5: centred on the target, the tooltip's bottom edge on it.
            Assert.Equal(new Vector3(400, 350), tooltip.transform.position);
            Assert.Equal(new[] { "set" }, client.Calls);

            Localizer.language = "French";
            Assert.Equal("Titre", titleLabel.text);
            Localizer.language = "English";

            displayer.OnPointerExit(Pointer);
            Assert.False(tooltip.Displayed || tooltip.gameObject.activeSelf);
            Assert.Null(tooltip.CurrentClient);
            Assert.Equal(new[] { "set", "remove" }, client.Calls);
        }

        [Fact]
        public void ScriptableTitleClientShowsItsTitleToo()
        {
            var client = Set(ScriptableObject.CreateInstance<TPScriptableTitleConstantTooltipClient>(), "titleLocalizationKey", "Quit");
            BuildScene(client, "Title");

            displayer.OnPointerEnter(Pointer);
            Assert.True(tooltip.Displayed);
            Assert.Equal("Quit", titleLabel.text);
            displayer.OnPointerExit(Pointer);
            Assert.False(tooltip.gameObject.activeSelf);
        }

        [Fact]
        public void DisplayerSetTooltipClientIgnoresTheSameClientRefreshesWithANewOneAndHidesOnNull()
        {
            var first = Client("Title");
            BuildScene(first, "Title");
            displayer.OnPointerEnter(Pointer);

            displayer.transform.position = new Vector3(0, 0);
            displayer.SetTooltipClient(first);
            Assert.Equal(new Vector3(400, 350), tooltip.transform.position);
            Assert.Equal(new[] { "set" }, first.Calls);

            var second = Client("Quit");
            displayer.SetTooltipClient(second);
            Assert.True(tooltip.Displayed);
            Assert.Same(second, tooltip.CurrentClient);
            Assert.Equal("Quit", titleLabel.text);
            Assert.Equal(new Vector3(0, 50), tooltip.transform.position);
            Assert.Equal(new[] { "set", "remove" }, first.Calls);

            displayer.SetTooltipClient(null);
            Assert.False(tooltip.Displayed || tooltip.gameObject.activeSelf);
            Assert.Equal(new[] { "set", "remove" }, second.Calls);

            displayer.SetTooltipClient(first);
            Assert.False(tooltip.Displayed);
        }

        [Fact]
        public void PartsHideWhenTheirTypeIsNotAskedForOrTheClientCannotDisplay()
        {
            var client = Client("Title");
            BuildScene(client, "Title", "Desc");
            displayer.OnPointerEnter(Pointer);
            Assert.True(titleLabel.gameObject.activeSelf && descLabel.gameObject.activeSelf);

            client.CanDisplay = false;
            client.TriggerRefreshTooltip();
            Assert.False(titleLabel.gameObject.activeSelf || descLabel.gameObject.activeSelf);
            Assert.False(tooltip.Displayed);
            displayer.OnPointerEnter(Pointer);
            Assert.False(tooltip.Displayed);

            client.CanDisplay = true;
            Set(displayer, "types", new List<string> { "Desc" });
            displayer.OnPointerEnter(Pointer);
            Assert.False(titleLabel.gameObject.activeSelf);
            Assert.True(descLabel.gameObject.activeInHierarchy);
            Assert.Equal("Title", descLabel.text);
        }

        [Theory]
        [InlineData(Direction.Bottom, 0.5f, 0.5f, 0.5f, 1000, 550)]
        [InlineData(Direction.Bottom, 0f, 0f, 0.5f, 900, 500)]
        [InlineData(Direction.Bottom, 0.5f, 0.5f, 0f, 900, 550)]
        [InlineData(Direction.Top, 0.5f, 0.5f, 1f, 1100, 450)]
        [InlineData(Direction.Left, 0.5f, 0.5f, 0f, 1095, 443)]
        [InlineData(Direction.Right, 1f, 1f, 1f, 1000, 600)]
        [InlineData(Direction.None, 0.5f, 0.5f, 0f, 1000, 500)]
        public void DirectedFollowElementSitsBesideItsTargetByDirectionPivotAndAlignment(Direction direction, float pivotX, float pivotY, float alignment, float x, float y)
        {
            var target = new GameObject("Target").transform;
            target.position = new Vector3(1000, 500);
            var go = Inactive("Tooltip", typeof(RectTransform), typeof(DirectedFollowElement));
            var rect = (RectTransform)go.transform;
            rect.sizeDelta = new Vector2(200, 100);
            rect.pivot = new Vector2(pivotX, pivotY);
            var follow = go.GetComponent<DirectedFollowElement>();
            Set(follow, "refRectTransform", rect);
            var leftOffset = Set(Set(new DirectionalOffset(), "direction", Direction.Left), "offset", new Vector3(5, 7));
            Set(follow, "directionalOffsets", new List<DirectionalOffset> { leftOffset });
            Set(follow, "followDatas", new FollowElement.FollowDatas { FollowTarget = target });
            go.SetActive(true);

            follow.ChangeDirection(direction);
            follow.ChangeTooltipAlignment(alignment);
            Loop.Frame();
            Assert.Equal(new Vector3(x, y), rect.position);
        }

        [Fact]
        public void DirectionChangedIsRaisedOnlyOnARealChange()
        {
            var follow = new GameObject("Tooltip").AddComponent<DirectedFollowElement>();
            var seen = new List<Direction>();
            follow.OnDirectionChanged += seen.Add;

            follow.ChangeDirection(Direction.Bottom);
            follow.ChangeDirection(Direction.Left);
            follow.ChangeDirection(Direction.Left);
            follow.ChangeDirection(Direction.Top);
            Assert.Equal(new[] { Direction.Left, Direction.Top }, seen);
        }

        [Fact]
        public void TooltipManagerAnswersFromGenericTooltipDataAndEmptyWithout()
        {
            var manager = new GameObject("Manager").AddComponent<TooltipManager>();
            Assert.Null(manager.GetSprite("gold"));
            Assert.Empty(manager.GetPartTypes());
            Assert.Empty(manager.GetTooltipTypes());

            DataStringTable Table(params string[] strings) => Set(ScriptableObject.CreateInstance<DataStringTable>(), "_strings", strings);
            var sprite = new Sprite();
            var icons = Set(ScriptableObject.CreateInstance<DataSpriteDictionary>(), "sprite", new Dictionary<string, Sprite> { { "gold", sprite } });
            var data = ScriptableObject.CreateInstance<GenericTooltipData>();
            Set(data, "iconsDictionary", icons);
            Set(data, "tooltipPartTypes", new Dictionary<string, DataStringTable> { { "Text", Table("Title", "Desc") } });
            Set(data, "genericTooltipTypes", Table("Normal", "Big"));
            Set(manager, "genericTooltipData", data);

            Assert.Same(sprite, manager.GetSprite("gold"));
            var partTypes = manager.GetPartTypes().Cast<ValueDropdownItem<string>>().ToList();
            Assert.Equal(new[] { "Title", "Desc" }, partTypes.Select(item => item.Value));
            Assert.Equal("Text / Title", partTypes[0].Text);
            Assert.Equal(new[] { "Normal", "Big" }, manager.GetTooltipTypes());
        }

        [Fact]
        public void PooledLinesAreReusedCreatedUnderTheParentAndExtraOnesHidden()
        {
            var parent = new GameObject("Lines", typeof(RectTransform)).transform;
            var prefab = new GameObject("Line", typeof(RectTransform), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            var lines = new List<TextMeshProUGUI> { UnityEngine.Object.Instantiate(prefab, parent), UnityEngine.Object.Instantiate(prefab, parent) };
            var reused = lines.ToList();
            lines[1].gameObject.SetActive(false);
            var created = new List<int>();

            TPGenericTooltipPart.PooledLineInstantiation(prefab, parent, 3, (i, line) => line.text = "Line " + i, created.Add, ref lines);
            Assert.Equal(reused, lines.Take(2));
            Assert.True(lines.All(line => line.gameObject.activeSelf && line.transform.parent == parent));
            Assert.Equal(new[] { "Line 0", "Line 1", "Line 2" }, lines.Select(line => line.text));
            Assert.Equal(new[] { 2 }, created);

            TPGenericTooltipPart.PooledLineInstantiation(prefab, parent, 1, null, null, ref lines);
            Assert.Equal(new[] { true, false, false }, lines.Select(line => line.gameObject.activeSelf));
        }

        static TPOverlay Overlay()
        {
            var go = Inactive("Overlay", typeof(TPOverlay));
            Child(go.transform, "Tint", typeof(RectTransform), typeof(Quad));
            go.SetActive(true);
            return go.GetComponent<TPOverlay>();
        }

        [Fact]
        public void OverlayFadesInOnDisplayAndDisablesItsCanvasOnlyWhenTheHideFadeEnds()
        {
            var overlay = Overlay();
            var canvas = overlay.GetComponent<Canvas>();
            var group = overlay.GetComponent<CanvasGroup>();
            Assert.False(canvas.enabled);
            Assert.Equal(0f, group.alpha);

            overlay.Display(new OverlayUser());
            Assert.Equal(7, canvas.sortingOrder);
            Assert.True(canvas.enabled);
            Loop.RunFor(0.4f);
            Assert.Equal(1 - Math.Sqrt(0.75), group.alpha, 3); // InCirc at half the 0.8 s
            Loop.RunFor(0.45f);
            Assert.Equal(1f, group.alpha);

            overlay.Hide();
            Loop.RunFor(0.2f);
            Assert.True(canvas.enabled);
            Assert.InRange(group.alpha, 0.5f, 0.99f);
            Loop.RunFor(0.25f);
            Assert.Equal(0f, group.alpha);
            Assert.False(canvas.enabled);

            var red = new Color(1, 0, 0);
            overlay.Tint = red;
            Assert.Equal(red, overlay.GetComponentInChildren<Quad>().color);
            int clicks = 0;
            overlay.ClickEvent += () => clicks++;
            overlay.OnPointerClick(Pointer);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void OverlayNewFadeKillsTheRunningOneAndZeroDurationIsInstant()
        {
            var overlay = Overlay();
            var canvas = overlay.GetComponent<Canvas>();
            var group = overlay.GetComponent<CanvasGroup>();

            overlay.Display(3, 0f);
            Loop.Frame();
            Assert.Equal(1f, group.alpha);

            overlay.Hide();
            Loop.RunFor(0.2f);
            overlay.Display(3);
            Loop.RunFor(1f);
            Assert.True(canvas.enabled);
            Assert.Equal(1f, group.alpha);

            overlay.Display(3);
            Loop.RunFor(0.2f);
            overlay.Hide();
            Loop.RunFor(0.8f);
            Assert.Equal(0f, group.alpha);

            overlay.Display(3, 0f);
            Loop.Frame();
            overlay.Hide(0f);
            Loop.Frame();
            Assert.Equal(0f, group.alpha);
            Assert.False(canvas.enabled);
        }

        [Fact]
        public void AlternatingGridPlacesFiveChildrenInARowOfThreeAndAShiftedRowOfTwo()
        {
            var grid = Inactive("Grid", typeof(RectTransform), typeof(AlternatingGridLayoutGroup));
            var group = grid.GetComponent<AlternatingGridLayoutGroup>();
            Set(group, "cellSize", new Vector2(100, 50));
            Set(group, "spacing", new Vector2(10, 6));
            Set(group, "columnsCount", 3);
            group.padding = new RectOffset { left = 4, top = 2 };
            var cells = Enumerable.Range(0, 5).Select(i => (RectTransform)Child(grid.transform, "Cell" + i, typeof(RectTransform)).transform).ToList();
            grid.SetActive(true);

            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)grid.transform);
            // Centre pivots: row 0 at x 4 + 110 * column + 50; row 1 shifted by 55, 56 lower.
            Assert.Equal(new[] { new Vector2(54, -27), new Vector2(164, -27), new Vector2(274, -27), new Vector2(109, -83), new Vector2(219, -83) },
                cells.Select(cell => cell.anchoredPosition));
            Assert.True(cells.All(cell => cell.sizeDelta == new Vector2(100, 50)));
            Assert.Equal(324f, group.preferredWidth);
            Assert.Equal(108f, group.preferredHeight);
        }

        [Fact]
        public void EmptyGraphicBuildsNoMeshButStaysARaycastTarget()
        {
            var empty = new GameObject("Hit area", typeof(RectTransform), typeof(TPEmptyGraphic)).GetComponent<TPEmptyGraphic>();
            var quad = new GameObject("Quad", typeof(RectTransform), typeof(Quad)).GetComponent<Quad>();
            Loop.Frame();
            Assert.Equal(4, quad.vertexCount);
            Assert.Equal(0, empty.vertexCount);
            Assert.True(empty.raycastTarget);
        }
    }
}
