/*
 * Drives the game's start as Host runs it and checks My Page against the server's user record. The
 * outage test stops the server, goes back to the title and waits for the network error dialog. It
 * then starts a server on the same port and state directory, so that Retry can carry on to My
 * Page.
 */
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
    /// <summary>One device and one server for the whole run: the game keeps its local-data paths for the process.</summary>
    public sealed class BootDevice
    {
        /// <summary>
        /// Static readonly, so the constructor, and the environment variable it sets, run once for
        /// the whole run.
        /// </summary>
        public static readonly BootDevice Shared = new BootDevice();
        public readonly string Root = Path.Combine(Path.GetTempPath(), "ixvevo-boot-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;

        BootDevice()
        {
            System.Environment.SetEnvironmentVariable("IXVEVO_TUTORIAL", "finished");
            // Binding to port 0 lets the system pick a free loopback port; the listener is stopped
            // at once, so only the number is kept for the server.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
        }
    }

    /// <summary>The start as Host runs it: boot objects, the server stand-in in-process, taps through title and sign-up.</summary>
    [Collection(GameTest.Collection)]
    public class BootTests : GameTest
    {
        const string Retry = "DialogErrorMessageWindow/Buttons/Button(Clone)#1";

        [Fact]
        public void StartReachesMyPageShowingTheServersNameAndLevel()
        {
            ToMyPage();
            Assert.Equal(ServerUser().GetProperty("Name").GetString(), TextAt("textUserName"));
            Assert.Equal(ServerUser().GetProperty("Level").GetInt32().ToString(), TextAt("textPLv"));
        }

        [Fact]
        public void ServerDownShowsTheNetworkErrorDialogAndRetrySucceedsOnceItIsBack()
        {
            ToMyPage();
            Boot.Stop();
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE);
            TapWhenShown("ScreenTitle/titleButton");
            WaitFor(() => Ui.TryFind(Retry) != null && Ui.InputOpen, "network error dialog");
            Assert.Equal("Retry", TextAt(Retry + "/buttonText"));

            Boot.Server = GameServer.Server.Start(Boot.Port, Boot.StateDir);
            Ui.Tap(Retry);
            ToMyPage();
            Assert.Null(Ui.TryFind("DialogErrorMessageWindow"));
        }
    }
}
