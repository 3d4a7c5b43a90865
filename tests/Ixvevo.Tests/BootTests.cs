using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Ixvevo.Tests
{
    /// <summary>One device and one server for the class: the game keeps its local-data path for the process.</summary>
    public sealed class BootDevice : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "ixvevo-boot-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;

        public BootDevice()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
        }

        public void Dispose()
        {
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    /// <summary>The start as Host runs it: boot objects, the server stand-in in-process, taps through title and sign-up.</summary>
    public class BootTests : IClassFixture<BootDevice>, IDisposable
    {
        const string Retry = "DialogErrorMessageWindow/Buttons/Button(Clone)#1";
        readonly TestFolder folder = new TestFolder();

        public BootTests(BootDevice device) => Boot.Start(device.Root, device.Port);

        public void Dispose()
        {
            Boot.Stop();
            folder.Dispose();
        }

        static void WaitFor(Func<bool> done, string what) =>
            Assert.True(Engine.RunUntil(done, 6000), "not reached: " + what + "\n" + Ui.Describe());

        static void TapWhenShown(string path)
        {
            WaitFor(() => Ui.TryFind(path) != null && Ui.InputOpen, path);
            Ui.Tap(path);
        }

        static string TextAt(string path)
        {
            var go = Ui.TryFind(path);
            Assert.True(go != null, "not shown: " + path + "\n" + Ui.Describe());
            return go.GetComponent<Text>().text;
        }

        /// <summary>After the title's server check: a first run chooses new data and agrees to the terms; a known user logs in.</summary>
        static void PassTitle()
        {
            WaitFor(() => Ui.TryFind("DialogMessageWindowSM") != null || HpUIManager.GetCurrentScreen()?.name != "ScreenTitle", "sign-up or login");
            if (Ui.TryFind("DialogMessageWindowSM") == null) return;
            TapWhenShown("DialogMessageWindowSM/Buttons/Button(Clone)#1");
            TapWhenShown("DialogTermsOfServiceConsent/agreeBtn");
        }

        [Fact]
        public void StartReachesMyPageShowingTheServersNameAndLevel()
        {
            TapWhenShown("ScreenTitle/titleButton");
            PassTitle();
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == "ScreenMyPage" && Ui.TryFind("textUserName") != null && Ui.InputOpen, "My Page");
            Assert.Equal("Producer" + HpDef.GetUserID(), TextAt("textUserName"));
            Assert.Equal("1", TextAt("textPLv"));
        }

        [Fact]
        public void ServerDownShowsTheNetworkErrorDialogAndRetrySucceedsOnceItIsBack()
        {
            Boot.Stop();
            TapWhenShown("ScreenTitle/titleButton");
            WaitFor(() => Ui.TryFind(Retry) != null && Ui.InputOpen, "network error dialog");
            Assert.Equal("Retry", TextAt(Retry + "/buttonText"));

            Boot.Server = GameServer.Server.Start(Boot.Port, Boot.StateDir);
            Ui.Tap(Retry);
            PassTitle();
            Assert.Null(Ui.TryFind("DialogErrorMessageWindow"));
        }
    }
}
