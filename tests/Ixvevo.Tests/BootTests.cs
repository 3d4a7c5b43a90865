using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Ixvevo.Tests.Play;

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
    public class BootTests : GameTest
    {
        const string Retry = "DialogErrorMessageWindow/Buttons/Button(Clone)#1";

        public BootTests(BootDevice device) : base(device) { }

        [Fact]
        public void StartReachesMyPageShowingTheServersNameAndLevel()
        {
            ToMyPage();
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
