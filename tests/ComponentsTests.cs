using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

namespace CydaRex.Tests
{
    public class ComponentsTests : SceneTest
    {
        [Fact]
        public void ToggleGOsActivatesTargetsOnEnableAndDeactivatesThemOnDisable()
        {
            var a = new GameObject("A");
            var b = new GameObject("B");
            b.SetActive(false);
            var toggler = Inactive("Toggler", typeof(TPToggleGOs)).GetComponent<TPToggleGOs>();
            Set(toggler, "_gameObjects", new List<GameObject> { a, b });
            Set(toggler, "_activateThemOnEnable", true);
            Set(toggler, "_deactivateThemOnDisable", true);

            toggler.gameObject.SetActive(true);
            Loop.Frame();
            Assert.True(a.activeSelf);
            Assert.True(b.activeSelf);

            toggler.enabled = false;
            Assert.False(a.activeSelf);
            Assert.False(b.activeSelf);
        }
    }
}
