using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Ixvevo.Tests
{
    /// <summary>The tutorial of a new user. The shared game's user starts with it finished (IXVEVO_TUTORIAL), and the
    /// game's process-wide state allows one boot a process, so a fresh device is started as its own Host process, with
    /// its own data root and server, and played by the Host's typed commands.</summary>
    public class TutorialTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "ixvevo-tutorial-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Runs the Host on a fresh data root with the tutorial on and returns what it printed.</summary>
        string Play(params string[] commands)
        {
            Directory.CreateDirectory(root);
            string file = Path.Combine(root, "commands.txt");
            File.WriteAllLines(file, commands.Append("quit"));
            var start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, OperatingSystem.IsWindows() ? "Host.exe" : "Host"), file)
            {
                RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = AppContext.BaseDirectory,
            };
            start.Environment["IXVEVO_DATA_ROOT"] = Path.Combine(root, "device");
            start.Environment["IXVEVO_SERVER_PORT"] = FreePort().ToString();
            start.Environment["IXVEVO_RESOURCES"] = Resources.RootPath;
            start.Environment.Remove("IXVEVO_SERVER_STATE");
            start.Environment.Remove("IXVEVO_TUTORIAL");
            using var host = Process.Start(start);
            var error = host.StandardError.ReadToEndAsync();
            string output = host.StandardOutput.ReadToEnd();
            Assert.True(host.WaitForExit(300000), "the Host did not quit");
            return output + error.Result;
        }

        JsonElement User() =>
            JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "device", "server", "state.json"))).RootElement.GetProperty("Users").EnumerateArray().Single();

        static string[] TapUntilResult(int times) =>
            Enumerable.Range(0, times).SelectMany(_ => new[] { "tap ScreenGashaDrawing/buttonToNext", "step 60" }).Append("step 300").ToArray();

        /// <summary>Touches where no button lies (the tutorial reads a touch anywhere there).</summary>
        static string[] Touch(int times, int wait) =>
            Enumerable.Range(0, times).SelectMany(_ => new[] { "press 568 600", "step 3", "release", "step " + wait }).ToArray();

        const string Navi = "tap TutorialNaviChara(Clone)/nextButton", Vocal = "lessonButtonParentUpper/SpLessonButtonVocal(Clone)";

        // A week of the tutorial's work: the guide, the centre idol, the guide, her wished-for work (the one sheet enabled),
        // the working skipped by a touch, then what the week's end shows.
        static string[] Week(params string[] end) => new[] { Navi, "WorkSelectIdol(Clone)/idolList/Item-2/buttonSelectIdol", Navi }
            .Concat(new[] { "", "#1", "#2", "#3" }.Select(n => "WorkSheet(Clone)" + n + "/buttonMove"))
            .SelectMany(t => new[] { t.StartsWith("tap") ? t : "tap " + t, "step 200" }).Append("step 400")
            .Concat(Touch(1, 400)).Concat(end.SelectMany(t => new[] { t, "step 200" })).ToArray();

        [Fact]
        public void ANewUserChoosingTheFirstIdolInTheFirstScoutHoldsHerCardAtTheEndOfTheTutorial()
        {
            string output = Play(new[]
            {
                "step 60", "tap ScreenTitle/titleButton", "step 60", "tap DialogMessageWindowSM/Buttons/Button(Clone)#1",
                "step 60", "tap DialogTermsOfServiceConsent/agreeBtn", "step 1200", "screen",
            }.Concat(Touch(4, 90)).Concat(new[]
            {
                "step 600", "tap TutorialNaviChara(Clone)/nextButton", "step 120", "tap TutorialNaviChara(Clone)/nextButton", "step 120", "screen",
                "tap DialogImageDescription/buttonNext", "step 30", "tap DialogImageDescription/buttonClose", "step 400",
                "tap chapterSelectTutorialManager/selectChapterButton", "drag scrollRect 0 -200", "step 60", "tap Item-0/buttonGoToNext", "step 600",
                "tap TutorialNaviChara(Clone)/nextButton", "step 120", "tap TutorialNaviChara(Clone)/nextButton", "step 120",
                "tap idolDetailView/scoutButton", "step 120", "screen", "tap DialogTutorialFirstIdolSelect/okButton", "step 600", "screen",
            }).Concat(TapUntilResult(8)).Concat(new[]
            {
                "screen", "tap TutorialNaviChara(Clone)/nextButton", "step 120", "tap TutorialNaviChara(Clone)/nextButton", "step 300",
            }).Concat(TapUntilResult(14)).Append("screen").Concat(new[]
            {
                "tap gashaResultTutorial/backButtotn", "step 600", "tap TutorialNaviChara(Clone)/nextButton", "step 120",
                "tap TutorialNaviChara(Clone)/nextButton", "step 120", "tap unitInertList/Item-0/FaceIconParent/FaceIcon(Clone)#2/ButtonFaceIcon",
                "step 300", "screen", "tap Item-0/FaceIconParent/FaceIcon(Clone)/ButtonFaceIcon", "step 300", "tap DialogIdolChange/buttonDecide",
                "step 300", "tap TutorialNaviChara(Clone)/nextButton", "step 120", "tap Recommend/buttonRecommendEdit", "step 120",
                "tap DeckEdit(Clone)/buttonSave", "step 600", "screen",
            }).Concat(new[]
            {
                "step 120", "tap TutorialNaviChara(Clone)/nextButton", "step 120", "tap TutorialNaviChara(Clone)/nextButton", "step 120",
            }).Concat(Touch(1, 240)).Concat(new[]
            {
                "tap TutorialNaviChara(Clone)/nextButton", "step 120", "tap ScreenMyPage/btnPRODUCE", "step 600",
                "tap TutorialNaviChara(Clone)/nextButton", "step 120", "tap mainStoryButton", "step 600", "tap Item-0/buttonGoToNext", "step 600",
                "tap Item-0/button", "step 600", "tap TutorialNaviChara(Clone)/nextButton", "step 120", "tap buttonStartProduceByAP", "step 900", "screen",
            }).Concat(Week(Navi)).Concat(Week("tap buttonsToNextScreen0", Navi, "tap DialogImageDescription/buttonClose")).Concat(new[]
            {
                "step 1300", Navi, "step 900",
            }).Concat(Touch(2, 600)).Concat(new[]
            {
                "tap DialogConfirmToLiveSetting/btnCancel", "step 300", Navi, "step 300", "tap DialogSetOperationType/btnOK", "step 600", Navi,
                "step 100", "tap btnLIVE", "step 2700",
            }).Concat(Touch(6, 300)).Concat(new[]
            {
                "tap buttonOK", "step 300", "tap buttonOK", "step 300", "tap buttonOK", "step 300", "tap DialogImageDescription/buttonClose", "step 300",
                Navi, "step 300", Navi, "step 200", "tap " + Vocal, "step 200", "tap DialogSpecialLessonStartConfirm/" + Vocal, "step 400",
                "tap ScreenSpecialLesson/lessonSkipButton", "step 300", Navi, "step 1800", "tap " + Vocal, "step 200",
                "tap DialogSpecialLessonStartConfirm/" + Vocal, "step 400", "tap ScreenSpecialLesson/lessonSkipButton", "step 300",
            }).Concat(new[]
            {
                "tap changeEffect/skipButton", "step 700", Navi, "step 200", "tap DialogImageDescription/buttonNext", "step 60",
                "tap DialogImageDescription/buttonClose", "step 1200", Navi, "step 200",
                "type DialogProducerRegist/producerInputText", "step 30",
                "tap DialogProducerRegist/decisionButton", "step 200", "screen", "tap DialogMessageWindowSM/Buttons/Button(Clone)", "step 200",
                "type DialogProducerRegist/producerInputText Mika", "step 30", "tap DialogProducerRegist/decisionButton", "step 300", Navi, "step 300", "screen",
            }).ToArray());

            var screens = output.Split("screen: ").Skip(1).ToArray();
            Assert.True(screens.Length == 11, output);
            Assert.StartsWith("ScreenCharageki", screens[0]);
            Assert.StartsWith("ScreenProduceSelectGroup", screens[1]);
            Assert.Contains("textTitle \"First Scout\"", screens[1]);
            Assert.Contains("textChapterName \"Chapter 1\"", screens[1]);
            Assert.Contains("textChapterName \"Chapter 2\"", screens[1]);
            Assert.Contains("descriptionText \"Each unit has its own idols. Swipe to see them all.\"", screens[1]);
            Assert.Contains("no enabled button at chapterSelectTutorialManager/selectChapterButton", screens[1]);
            Assert.StartsWith("ScreenIdolFileGroup", screens[2]);
            Assert.Contains("idolNameText \"\u201cAoi\u201d \u2014 scout her?\"", screens[2]);
            Assert.StartsWith("ScreenGashaDrawing", screens[3]);
            Assert.Contains(15001, User().GetProperty("Cards").EnumerateArray().Select(c => c.GetInt32()));
            Assert.StartsWith("ScreenGashaResult", screens[4]);
            Assert.Contains("textCardName \"【smile】\"", screens[4]);

            // The tutorial scout: ten cards drawn free from gasha 1, shown on the result screen.
            Assert.StartsWith("ScreenGashaResult", screens[5]);
            Assert.Equal(10, screens[5].Split("textCardName").Length - 1);
            Assert.Equal(10, User().GetProperty("ActionCounts").GetProperty("GashaDraw").GetProperty("Total").GetInt32());
            Assert.Equal(50, User().GetProperty("FreeStone").GetInt32());

            // The deck edit: the unit starts empty, the first idol's card heads the list and goes to the centre, the
            // recommended edit fills the rest and the save is kept.
            Assert.StartsWith("ScreenDeckEditGroup", screens[6]);
            Assert.Matches("^[^\"]*\"【smile】\"", screens[6].Substring(screens[6].IndexOf("textCardName")));
            var unit = User().GetProperty("Decks").EnumerateArray().First(d => d.GetProperty("Kind").GetString() == "main" && d.GetProperty("Num").GetInt32() == 1);
            var cards = unit.GetProperty("Cards").EnumerateArray().Select(c => c.GetUInt64()).ToArray();
            Assert.Equal(15001UL, cards[2] % 1000000);
            Assert.DoesNotContain(0UL, cards);
            Assert.StartsWith("ScreenMyPage", screens[7]);

            // My Page shows the edited unit, the first idol greeting in the centre; the tutorial quest's work starts free,
            // its weeks reserved by the server, the first idol in the centre of the idol select.
            Assert.Contains("V_CHARACTER_NAME \"Aoi\"", screens[7]);
            Assert.Equal(cards, User().GetProperty("Decks").EnumerateArray().First(d => d.GetProperty("Kind").GetString() == "myDesk")
                .GetProperty("Cards").EnumerateArray().Select(c => c.GetUInt64()).ToArray());
            Assert.StartsWith("ScreenWorkGroup", screens[8]);
            var centre = screens[8].Substring(screens[8].IndexOf("Item-2"));
            Assert.Contains("textIdolName \"Aoi\"", centre.Substring(0, centre.IndexOf("Item-3")));
            Assert.Equal(User().GetProperty("ApMax").GetInt32(), User().GetProperty("Ap").GetInt32());

            // On through the two weeks, the practice live, the tutorial live of song 17 (its quest cleared and ended), the two
            // special lessons of the first idol (her card changed) to My Page's producer registration: an empty name is refused
            // by the dialog's own check, a name ends the tutorial, and the first idol's card is still held.
            Assert.Contains("bodyText \"Enter a name of 1 to 10 letters.\"", screens[9]);
            Assert.Contains("dialog: DialogProducerRegist", screens[9]);
            Assert.DoesNotContain("DialogProducerRegist", screens[10]);
            var user = User();
            Assert.Equal(0, user.GetProperty("QuestId").GetInt32());
            Assert.Contains(9999, user.GetProperty("ClearedQuestIds").EnumerateArray().Select(c => c.GetInt32()));
            Assert.True(user.GetProperty("CardGrowth").GetProperty("15001").GetProperty("Changed").GetBoolean());
            Assert.Contains(15001, user.GetProperty("Cards").EnumerateArray().Select(c => c.GetInt32()));
            Assert.Equal("Mika", user.GetProperty("Name").GetString());
            Assert.Equal((int)HpTutorialManager.eTUTORIAL.MYPAGE_REGISTER_USER, user.GetProperty("TutorialStatus").GetInt32());
            Assert.True(user.GetProperty("TutorialFinished").GetBoolean());
        }
    }
}
