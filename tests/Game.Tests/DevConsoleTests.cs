// The developer console and the developer menu, driven through the stand-in IMGUI in the menu scene.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DevConsoleTests
    {
        static void Hold(bool down)
        {
            Input.SetKey(KeyCode.D, down); Input.SetKey(KeyCode.E, down); Input.SetKey(KeyCode.V, down);
            Engine.Step();
        }

        static void Open()
        {
            World.Boot("menu");
            Hold(true);
            Hold(false);
        }

        static void Cmd(string text) { GUI.HostType(text + "\n"); Engine.Step(); }

        static float FpsScale() { return (float)typeof(DevConsole).GetField("fpsScale", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(DevConsole.instance); }

        [Fact]
        public void HoldingDEVOrThreeFingersTogglesTheConsoleOncePerPress()
        {
            World.Boot("menu");
            Assert.Same(DevConsole.instance.gameObject, GameObject.Find("[DevConsole]"));
            Engine.Step();
            Assert.DoesNotContain("Console", GUI.labels);
            Hold(true);
            World.Run(0.5f);
            Assert.Contains("Console", GUI.labels);
            Input.SetKey(KeyCode.V, false);
            Engine.Step();
            Hold(true);
            Assert.DoesNotContain("Console", GUI.labels);
            Hold(false);
            for (int f = 0; f < 70; f++) { Input.touches = new Touch[3]; Engine.Step(); }
            Assert.Contains("Console", GUI.labels);
            Engine.Step();
            Input.touches = new Touch[3];
            Engine.Step();
            Assert.Contains("Console", GUI.labels);
        }

        [Fact]
        public void FpsScaleAndHelpCommandsAreEchoedAndChangeTheReadoutAndScales()
        {
            Open();
            Func<bool> fps = () => GUI.labels.Any(l => l.EndsWith(" fps)"));
            Assert.Equal(2f, GUI.matrix[0, 0]);
            Assert.False(fps());
            Cmd("fps");
            Engine.Step();
            Assert.True(fps());
            Cmd("fps off");
            Cmd("fps on");
            Cmd("fps on");
            Assert.True(fps());
            Cmd("fps");
            Engine.Step();
            Assert.False(fps());
            Cmd("fps scale 3");
            Cmd("scale 1.5");
            GUI.HostType("help");
            GUI.HostClick("Send");
            Engine.Step();
            Engine.Step();
            Assert.Equal(3f, FpsScale());
            Assert.Equal(1.5f, GUI.matrix[0, 0]);
            foreach (string s in new[] { ">fps", ">fps off", ">fps on", ">fps scale 3", ">scale 1.5", ">help", "  help not ready" })
                Assert.Contains(s, GUI.labels);
        }

        [Fact]
        public void FindComponentInfoAndSendActOnTheTargetAndTheInspectorWritesBack()
        {
            Open();
            Assert.Contains(">[DevConsole] (UnityEngine.Transform)", GUI.labels);
            Camera cam = Camera.main;
            Cmd("find \"Main Camera\"");
            Cmd("component Camera");
            Cmd("info");
            Engine.Step();
            Assert.Contains(">Main Camera (UnityEngine.Camera)", GUI.labels);
            Assert.Contains("enabled: ", GUI.labels);
            GUI.HostClick("");
            Engine.Step();
            Assert.False(cam.enabled);
            GUI.HostClick("x");
            Engine.Step();
            Engine.Step();
            Assert.Empty(DevConsole.instance.inspectorWindows);
            Assert.DoesNotContain("enabled: ", GUI.labels);
            Cmd("find MainMenu");
            Cmd("component MainMenuController");
            Cmd("info");
            Cmd("send onPlayTap");
            Engine.Step();
            Assert.Equal("main", World.ActiveScene);
            Assert.Empty(DevConsole.instance.inspectorWindows);
            Assert.Contains("Console", GUI.labels);
            Assert.Contains(">send onPlayTap", GUI.labels);
        }

        [Fact]
        public void ClearEmptiesTheLogAndCollapseHidesOnlyConsecutiveRepeats()
        {
            Open();
            foreach (string s in new[] { "a", "a", "b", "a" }) Debug.Log(s);
            Engine.Step();
            Assert.Equal(3, GUI.labels.Count(l => l == "a"));
            GUI.HostClick("Collapse");
            Engine.Step();
            Engine.Step();
            Assert.Equal(2, GUI.labels.Count(l => l == "a"));
            Assert.Contains("b", GUI.labels);
            GUI.HostClick("Clear");
            Engine.Step();
            Engine.Step();
            Assert.DoesNotContain("a", GUI.labels);
            Assert.DoesNotContain("b", GUI.labels);
        }

        [Fact]
        public void MistakenCommandsAreEchoedAndChangeNothing()
        {
            Open();
            Cmd("bogus");
            Cmd("find Nobody");
            Cmd("info");
            Cmd("send onPlayTap");
            Engine.Step();
            Assert.Contains(">bogus", GUI.labels);
            Assert.Contains(">", GUI.labels);
            Assert.Empty(DevConsole.instance.inspectorWindows);
            Assert.Equal("menu", World.ActiveScene);
            Assert.Empty(Engine.errors);
            Cmd("fps scale big");
            Engine.Step();
            Assert.Contains(">fps scale big", GUI.labels);
            Assert.Empty(Engine.errors);
            Assert.Equal(2f, FpsScale());
        }

        [Fact]
        public void DevMenuButtonsUnlockAddCoinsAndResetThenReloadAScene()
        {
            World.Boot("menu");
            Engine.Step();
            var menu = GameObject.Find("MainMenu");
            GUI.HostClick("Unlock Countrys");
            World.Run(0.1f);
            Assert.True(menu == null);
            Assert.Equal("menu", World.ActiveScene);
            Assert.Equal(MainData.countryList.Count + MainData.countryExtraList.Count, MainData.countryUnlockedList.Count);
            menu = GameObject.Find("MainMenu");
            GUI.HostClick("Unlock Endings");
            World.Run(0.1f);
            Assert.True(menu == null);
            Assert.Contains("NotEnoughPopulation", MainData.contentUnlockedList);
            Assert.Contains("Obesity", MainData.contentUnlockedList);
            int coins = MainData.coins;
            GUI.HostClick("Add 100 Coins");
            World.Run(0.1f);
            Assert.Equal(coins + 100, (int)MainData.coins);
            Assert.Equal("menu", World.ActiveScene);
            GUI.HostClick("Reset");
            World.Run(0.1f);
            Assert.Equal("opening", World.ActiveScene);
            Assert.Equal(300, (int)MainData.coins);
            Assert.Single(MainData.countryUnlockedList);
        }
    }
}
