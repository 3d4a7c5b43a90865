using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The Host's typed commands: a handler's error is logged and the run goes on; a finger reaches the live's input.</summary>
    [Collection(GameTest.Collection)]
    public class HostTests : GameTest
    {
        [Fact]
        public void AHandlersExceptionIsLoggedAndTheNextCommandStillRuns()
        {
            ToMyPage();
            new GameObject("Thrower").AddComponent<Button>().onClick.AddListener(() => throw new ArgumentException("handler failed"));
            var was = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Assert.True(Host.Program.Execute("tap Thrower"));
                Assert.True(Host.Program.Execute("screen"));
            }
            finally { Console.SetOut(was); }
            Assert.Contains("System.ArgumentException: handler failed", output.ToString());
            Assert.Contains("screen: ScreenMyPage", output.ToString());
        }
    }

    /// <summary>The Host's finger commands feed the engine's touches the way the live reads them.</summary>
    public class HostFingerTests : IDisposable
    {
        readonly TestFolder folder = new TestFolder();

        public void Dispose() => folder.Dispose();

        [Fact]
        public void PressMoveReleaseReachTheLiveInputAsAFlickFromThePressedLane()
        {
            Screen.width = 1136;
            Screen.height = 640;
            var input = new OrTapInput { pPauseButton = new GameObject("pause", typeof(RectTransform)) };
            OrDef.eTAP_INPUT_TYPE Next(string command, out int lane)
            {
                Host.Program.Execute(command);
                Engine.Step();
                var taps = input.Update(0, 4);
                lane = taps[0].GetLaneId()[0];
                return Assert.Single(taps).eTapInputType;
            }

            Assert.Equal(OrDef.eTAP_INPUT_TYPE.BEGIN, Next("press 700 300", out int pressed));
            Assert.Equal(2, pressed);
            Assert.Equal(OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT, Next("move 900 300", out _));
            Assert.Equal(OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT, Next("release", out _));
            Engine.Step();
            Assert.Empty(input.Update(0, 4));
        }
    }
}
