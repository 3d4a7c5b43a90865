/*
 * Checks mission progress and rewards through the UI and the server's state file. PresentsFor and
 * CellsRewarded reread that file on every call. The daily test moves the server clock one second
 * past the next multiple of 86400. It checks that an uncleared outwork mission gives nothing, then
 * clears it with a real outwork. The test then checks that the achieve dialog and the reward
 * present appear once and never again. The beginner test compares the sheet's cell marks with the
 * cells the server rewarded, and checks that reopening the sheet adds neither cells nor presents.
 */
using System;
using System.Linq;
using Host;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Missions from My Page: progress the server counts from what the player did, a cleared mission's reward given
    /// to the present box once; the beginner sheet's cleared cells told and rewarded once.</summary>
    [Collection(GameTest.Collection)]
    public class MissionTests : GameTest
    {
        /// <summary>
        /// This counts matching entries rather than summing them. The tests compare it against a
        /// count taken earlier, since presents from earlier tests may remain.
        /// </summary>
        static int PresentsFor(string message) =>
            ServerUser().GetProperty("Presents").EnumerateArray().Count(p => p.GetProperty("Message").GetString() == message);

        static void OpenMissions()
        {
            // Callers must be on My Page first; each caller here calls ToMyPage before it.
            TapWhenShown("btnMission");
            WaitForScreen("ScreenMission");
            // This waits for the first row only. Item-2 is then read at once by TextAt, which
            // asserts rather than waits.
            WaitFor(() => Ui.TryFind("Item-0/missionTitleText") != null, "the daily missions");
        }

        /// <summary>The daily outwork mission, on a new day of the server's clock: not cleared, it gives nothing; an outwork
        /// collected clears it, its reward goes to the present box once and the list shows it cleared.</summary>
        [Fact]
        public void AnOutworkCollectedClearsTheDailyOutworkMissionAndItsRewardIsGivenOnce()
        {
            ToMyPage();
            long now = GameServer.Server.Now;
            // For example, if now is 86400k + 50000, the shift grows by 36401 and the clock lands
            // at 86400(k+1) + 1. If now is an exact multiple, the shift grows by 86401.
            GameServer.Server.ClockShift += 86400 - now % 86400 + 1;
            const string reward = "Mission reward: Finish an outwork";
            int given = PresentsFor(reward);

            OpenMissions();
            // The outwork mission is expected as the third row.
            Assert.Equal("Finish an outwork", TextAt("Item-2/missionTitleText"));
            Assert.Equal("0/1", TextAt("Item-2/gaugeText"));
            TapWhenShown("ScreenMission/HpUIScreenTitle(Clone)/buttonBack");
            ToMyPage();
            // Returning to My Page before the mission is cleared must show no achieve dialog and
            // add no present.
            Assert.Null(Ui.TryFind("DialogAchieveMission"));
            Assert.Equal(given, PresentsFor(reward));

            OpenMissions();
            TapWhenShown("Item-2/detailsButton");
            WaitFor(() => Ui.TryFind("DialogMissionInfo/achievementLevelText")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Ui.InputOpen, "mission info");
            Assert.Equal("0/1", TextAt("DialogMissionInfo/achievementLevelText"));
            TapWhenShown("DialogMissionInfo/challenge/challengeButton");
            WaitForScreen("ScreenOutworkGroup");
            // These are the same taps as OutworkTests' StartOutwork on row 0, without its title
            // check.
            TapWhenShown("outworkList/Item-0/prepareBtn");
            TapWhenShown("Item-0/faceIconParent/FaceIcon(Clone)/ButtonFaceIcon");
            TapWhenShown("buttonDeside");
            WaitForScreen("ScreenOutworkStart");
            TapWhenShown("ScreenOutworkStart/tapScreen");
            WaitForScreen("ScreenOutworkGroup");
            // An hour is well past row 0's outwork, which OutworkTests waits out in one minute.
            GameServer.Server.ClockShift += 3600;
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnOutwork");
            WaitForScreen("ScreenOutworkGroup");
            TapWhenShown("outworkList/Item-0/completeBtn");
            WaitForScreen("ScreenOutworkCompletion");

            ToMyPage();
            WaitFor(() => Ui.TryFind("DialogAchieveMission/missionAchievedNumText")?.GetComponent<UnityEngine.UI.Text>().text.Length > 0 && Ui.InputOpen, "the achieve dialog");
            Assert.Equal("Finish an outwork", TextAt("DialogAchieveMission/singleAchievedMissionItem/missionTitleText"));
            // Exactly one more present carries the reward message.
            Assert.Equal(given + 1, PresentsFor(reward));
            TapWhenShown("DialogAchieveMission/closeButton");
            WaitFor(() => Ui.TryFind("DialogAchieveMission") == null && Ui.InputOpen, "the achieve dialog closed");

            OpenMissions();
            Assert.Equal("Finish an outwork", TextAt("Item-2/missionTitleText"));
            Assert.Equal("1/1", TextAt("Item-2/gaugeText"));
            Assert.NotNull(Ui.TryFind("Item-2/stampImage"));
            // A cleared row shows a stamp and no details button.
            Assert.Null(Ui.TryFind("Item-2/detailsButton"));
            TapWhenShown("ScreenMission/HpUIScreenTitle(Clone)/buttonBack");
            // The back button leads to My Page, so the test waits for it directly.
            WaitFor(() => HpUIManager.GetCurrentScreen()?.name == "ScreenMyPage" && Ui.TryFind("textUserName") != null && Ui.InputOpen, "My Page");
            Assert.Null(Ui.TryFind("DialogAchieveMission"));
            // Leaving the list again gives neither a second dialog nor a second present.
            Assert.Equal(given + 1, PresentsFor(reward));
        }

        /// <summary>From My Page to the beginner sheet, its clear effects and dialogs waited out (dismissed as a player does).</summary>
        static void OpenBeginnerSheet()
        {
            ToMyPage();
            OpenMissions();
            TapWhenShown("switchBeginnerButton");
            WaitForScreen("ScreenBeginnerMission");
            WaitFor(() =>
            {
                if (!Ui.InputOpen) return false;
                var close = new[] { "DialogImageDescription/buttonClose", "DialogAchieveMission/closeButton" }.FirstOrDefault(b => Ui.TryFind(b) != null);
                // This taps whichever close button is present, at most once every 20 frames. The
                // wait ends only when no such button remains and the touch blocker is gone.
                if (close != null && UnityEngine.Time.frameCount % 20 == 0) Ui.Tap(close);
                return close == null && Ui.TryFind("ScreenBeginnerMission/touchBlocker") == null;
            }, "the sheet's effects done");
        }

        static int[] CellsRewarded() => ServerUser().GetProperty("BeginnerCellsRewarded").EnumerateArray().Select(c => c.GetInt32()).ToArray();

        [Fact]
        public void TheBeginnerSheetShowsTheCellsTheServerRewardedAndRewardsThemOnlyOnce()
        {
            OpenBeginnerSheet();
            var rewarded = CellsRewarded();
            int presents = ServerUser().GetProperty("Presents").GetArrayLength();
            // The sheet on display decides the expected cell ids: sheet1 maps to 11, 12 and 13,
            // and sheet2 maps to 21 and 22.
            var (sheet, cells) = Ui.TryFind("sheet1/missionCellParent") != null ? ("sheet1", new[] { 11, 12, 13 }) : ("sheet2", new[] { 21, 22 });
            for (int i = 0; i < cells.Length; i++)
                Assert.Equal(rewarded.Contains(cells[i]), Ui.TryFind(sheet + "/missionCellParent/cell(Clone)" + (i > 0 ? "#" + i : "") + "/completeImage") != null);

            TapWhenShown("ScreenBeginnerMission/systemUiParent/HpUIScreenTitle(Clone)/buttonBack");
            WaitForScreen("ScreenMission");
            TapWhenShown("switchBeginnerButton");
            WaitForScreen("ScreenBeginnerMission");
            // This wait has no dismiss loop, because no clear dialog is expected the second time.
            WaitFor(() => Ui.TryFind("ScreenBeginnerMission/touchBlocker") == null && Ui.InputOpen, "the sheet again");
            Assert.Null(Ui.TryFind("DialogAchieveMission"));
            // The rewarded list and the present count must equal the snapshots taken before
            // reopening.
            Assert.Equal(rewarded, CellsRewarded());
            Assert.Equal(presents, ServerUser().GetProperty("Presents").GetArrayLength());
        }
    }
}
