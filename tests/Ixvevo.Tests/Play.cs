using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Ixvevo.Tests
{
    /// <summary>The player's waiting and tapping, shared by the tests that start from Boot.</summary>
    public static class Play
    {
        public static void WaitFor(Func<bool> done, string what) =>
            Assert.True(Engine.RunUntil(done, 6000), "not reached: " + what + "\n" + Ui.Describe());

        public static void TapWhenShown(string path)
        {
            WaitFor(() => Ui.TryFind(path) != null && Ui.InputOpen, path);
            Ui.Tap(path);
        }

        public static string TextAt(string path)
        {
            var go = Ui.TryFind(path);
            Assert.True(go != null, "not shown: " + path + "\n" + Ui.Describe());
            return go.GetComponent<Text>().text;
        }

        public static void WaitForScreen(string name) =>
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == name && Ui.InputOpen, name);

        /// <summary>After the title's server check: a first run chooses new data and agrees to the terms; a known user logs in.</summary>
        public static void PassTitle()
        {
            WaitFor(() => Ui.TryFind("DialogMessageWindowSM") != null || HpUIManager.GetCurrentScreen()?.name != "ScreenTitle", "sign-up or login");
            if (Ui.TryFind("DialogMessageWindowSM") == null) return;
            TapWhenShown("DialogMessageWindowSM/Buttons/Button(Clone)#1");
            TapWhenShown("DialogTermsOfServiceConsent/agreeBtn");
        }

        /// <summary>From the title to My Page with its user name shown.</summary>
        public static void ToMyPage()
        {
            TapWhenShown("ScreenTitle/titleButton");
            PassTitle();
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == "ScreenMyPage" && Ui.TryFind("textUserName") != null && Ui.InputOpen, "My Page");
        }

        /// <summary>The signed-in user as the server stand-in keeps it in its state file.</summary>
        public static JsonElement ServerUser() =>
            JsonDocument.Parse(File.ReadAllText(Path.Combine(Boot.StateDir, "state.json"))).RootElement
                .GetProperty("Users").EnumerateArray().Single(u => u.GetProperty("Id").GetUInt32() == (uint)HpDef.GetUserID());
    }

    /// <summary>A test class that boots the game as Host does: one device and server for the class, a fresh engine each test.</summary>
    public abstract class GameTest : IClassFixture<BootDevice>, IDisposable
    {
        readonly TestFolder folder = new TestFolder();

        protected GameTest(BootDevice device) => Boot.Start(device.Root, device.Port);

        public virtual void Dispose()
        {
            Boot.Stop();
            folder.Dispose();
        }
    }
}
