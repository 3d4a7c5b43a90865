/*
 * Tests the Host's command layer and two engine helpers. HostTests runs in the game collection: a
 * button whose click handler throws is tapped through Host.Program.Execute with the console
 * captured. The exception should be printed, and the following screen command should still answer.
 * HostFingerTests and SortByZTests each own a TestFolder, which is disposed after the test. One
 * drives an OrTapInput with press, move and release commands; the other sorts transforms by local
 * z.
 */
using System;
using System.IO;
using System.Linq;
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
            // A named GameObject with a Button is the target of "tap Thrower".
            new GameObject("Thrower").AddComponent<Button>().onClick.AddListener(() => throw new ArgumentException("handler failed"));
            var was = Console.Out;
            var output = new StringWriter();
            // Console output goes to a StringWriter and is restored in finally, even when an
            // assertion fails.
            Console.SetOut(output);
            try
            {
                // Execute returns true although the handler threw.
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
            // The screen size is fixed so that the pressed point maps to a known lane; x 700 is
            // expected in lane 2.
            Screen.width = 1136;
            Screen.height = 640;
            var input = new OrTapInput { pPauseButton = new GameObject("pause", typeof(RectTransform)) };
            // Runs one command, steps one frame, then reads the taps and returns the type of the
            // only tap.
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
            // Moving 200 pixels right while pressed is read as a held flick to the right.
            Assert.Equal(OrDef.eTAP_INPUT_TYPE.HOLDING_FLICK_RIGHT, Next("move 900 300", out _));
            Assert.Equal(OrDef.eTAP_INPUT_TYPE.END_FLICK_RIGHT, Next("release", out _));
            // One more frame after the release gives no taps.
            Engine.Step();
            Assert.Empty(input.Update(0, 4));
        }
    }

    /// <summary>HpDef's sort of transforms by local z orders the list and the siblings with it.</summary>
    public class SortByZTests : IDisposable
    {
        readonly TestFolder folder = new TestFolder();

        public void Dispose() => folder.Dispose();

        [Fact]
        public void TransformsSortedByLocalZEndInZOrderAsSiblings()
        {
            var parent = new GameObject("parent").transform;
            // Children are created at z 3, 1, 2, so the sort must reorder both the list and the
            // siblings.
            var list = new[] { 3f, 1f, 2f }.Select(z =>
            {
                var t = new GameObject("z" + z).transform;
                t.SetParent(parent);
                t.localPosition = new Vector3(0, 0, z);
                return t;
            }).ToList();
            HpDef.SortTransformOrderByZPosLocal(list, true);
            Assert.Equal(new[] { 1f, 2f, 3f }, list.Select(t => t.localPosition.z));
            Assert.Equal(new[] { "z1", "z2", "z3" }, Enumerable.Range(0, 3).Select(i => parent.GetChild(i).name));
            // With false the order is descending; only the list is checked.
            HpDef.SortTransformOrderByZPosLocal(list, false);
            Assert.Equal(new[] { 3f, 2f, 1f }, list.Select(t => t.localPosition.z));
        }
    }
}
