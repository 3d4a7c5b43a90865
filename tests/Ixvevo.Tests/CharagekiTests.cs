/*
 * Runs Charageki scripts through CharagekiManager by passing script text as UTF-8 bytes. Input is
 * simulated with mouse taps over stepped frames. The constructor writes a selector prefab into a
 * temporary resources folder so that select commands can open buttons. Start installs the
 * before-start, end and error callbacks, which collect the end count and error texts. Dispose
 * nulls those static callbacks and restores Resources.RootPath so later tests start clean. The
 * tests check the backlog, the variables and the callbacks after each script.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

namespace Ixvevo.Tests
{
    public class CharagekiTests : IDisposable
    {
        readonly TestFolder folder = new TestFolder();
        readonly string oldResources = Resources.RootPath;
        /// <summary>
        /// Counts calls to the end callback; a script that reaches its end raises it once.
        /// </summary>
        int ends;
        readonly List<string> errors = new List<string>();
        readonly List<ExternalData> assets = new List<ExternalData>();

        public CharagekiTests()
        {
            var selector = Path.Combine(folder.Root, "res", "Charageki", "System", "Selector");
            Directory.CreateDirectory(selector);
            // The prefab's buttonClone field points at the Button child, which the selector copies
            // for each choice.
            File.WriteAllText(Path.Combine(selector, "CharagekiDefaultSelector.prefab"),
                "component Ixvevo.CharagekiSelectorDefault\nchild Button\n" +
                "child Button component UnityEngine.RectTransform\nchild Button component UnityEngine.UI.Button\n" +
                "child Button/Text\nchild Button/Text component UnityEngine.UI.Text\n" +
                "field CharagekiSelectorDefault.buttonClone = Button\n");
            Resources.RootPath = Path.Combine(folder.Root, "res");
        }

        public void Dispose()
        {
            // The callbacks are static, so passing null stops later scripts from writing into this
            // instance's ends and errors.
            CharagekiManager.OnBeforeCharagekiStart(null);
            CharagekiManager.OnCharagekiEnd(null);
            CharagekiManager.OnCharagekiError(null);
            Resources.RootPath = oldResources;
            folder.Dispose();
        }

        /// <summary>Sets the callbacks as the game's screen does and starts the script at "start".</summary>
        void Start(params string[] lines)
        {
            CharagekiManager.OnBeforeCharagekiStart(() =>
            {
                // The assets must be registered before the script starts, so an include can find
                // them when the script is parsed.
                assets.ForEach(CharagekiManager.RegisterExternalData);
                // Sets _SELECTION to -1 before each run.
                CharagekiManager.VariableSetValue("_SELECTION", -1, true);
            });
            CharagekiManager.OnCharagekiEnd(() => ends++);
            CharagekiManager.OnCharagekiError(errors.Add);
            CharagekiManager.StartCharagekiPrefab(Encoding.UTF8.GetBytes(string.Join("\n", lines)), "", "start", 0,
                false, 5f, 0f, false);
            // Two frames let the script run up to its first wait.
            Engine.Step(2);
        }

        static void Tap()
        {
            // Holds the mouse down for one frame, then releases it on the next.
            Input.SetMouse(Vector3.zero, 0, true);
            Engine.Step();
            Input.SetMouse(Vector3.zero, 0, false);
            Engine.Step();
        }

        static string[] Backlog() => CharagekiManager.GetBacklog().Select(b => b.text).ToArray();

        [Fact]
        public void RunsAScriptWithAVariableABranchAndASelectionToItsEnd()
        {
            Start("label: start", "var int score = 1", "'Hello", "varSet score = score + 2",
                "if score == 3", "'Three", "else", "'Not three", "endif",
                "select \"Left\", \"Right\"",
                "if _SELECTION == 2", "'Went right", "else", "'Went left", "endif", "'Bye");

            Assert.Equal(new[] { "Hello" }, Backlog());   // waits for a tap on the first line
            Tap();
            Tap();
            Assert.Equal(new[] { "Left", "Right" }, CharagekiSelectorDefault.I.selectTexts.Select(t => t.text));
            Assert.True(CharagekiManager.IsPaused());     // the open selector holds the script
            // Clicking the second button sets _SELECTION to 2, which is why the script takes the
            // "Went right" branch.
            CharagekiSelectorDefault.I.selectButtons[1].onClick.Invoke();
            Engine.Step(2);
            Assert.Null(CharagekiSelectorDefault.I);
            Tap();
            Assert.Equal(0, ends);
            Tap();

            Assert.Equal(new[] { "Hello", "Three", "Went right", "Bye" }, Backlog());
            // score starts at 1 and varSet adds 2, giving 3, so the "Three" branch ran.
            Assert.Equal(3, CharagekiManager.VariableGetAll()["score"].varValue);
            Assert.Equal(2, CharagekiManager.VariableGetAll()["_SELECTION"].varValue);
            Assert.Equal(1, ends);
            Assert.Empty(errors);
            Assert.Null(CharagekiManager.I);
        }

        [Fact]
        public void ABoolVariableComparedInAnIfTakesItsBranch()
        {
            Start("label: start", "var bool met = true", "if met == true", "'Met", "else", "'Not met", "endif", "'Bye");
            Tap();
            Tap();

            Assert.Equal(new[] { "Met", "Bye" }, Backlog());
            Assert.Equal(1, ends);
            Assert.Empty(errors);
        }

        [Fact]
        public void AScriptIncludedInsideAnIfBranchIsParsedAndItsLabelReached()
        {
            // The included script's "hello" label is reached as sub::hello through the alias. Its
            // return then resumes the main script at "'Back".
            assets.Add(ExternalData.CreateBinary("sub.txt", Encoding.UTF8.GetBytes("label: hello\n'From sub\nreturn")));
            Start("label: start", "var int a = 1", "if a == 1", "include \"sub.txt\", as sub", "endif",
                "gosub sub::hello", "'Back", "exit");
            Tap();
            Tap();

            Assert.Empty(errors);
            Assert.Equal(new[] { "From sub", "Back" }, Backlog());
            Assert.Equal(1, ends);
        }

        [Fact]
        public void AnUnknownCommandStopsTheScriptAndReachesTheErrorCallback()
        {
            Start("label: start", "'Before", "noSuchCommand x=1", "'After");
            Tap();
            Tap();
            Engine.Step(5);

            // The unknown command stops the script before "'After". Only the error callback runs,
            // and the end callback never does, even after the five extra frames.
            Assert.Equal(new[] { "COMMAND not found. 'noSuchCommand'" }, errors);
            Assert.Equal(new[] { "Before" }, Backlog());
            Assert.Equal(0, ends);
        }
    }
}
