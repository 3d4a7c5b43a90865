using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;
using J = OrDef.eNOTE_JUDGE_TYPE;

namespace Ixvevo.Tests
{
    public class RhythmGameTests : IDisposable
    {
        const long Tick = 4410;     // one chart tick at 60 BPM and 10 ticks a beat: 0.1 s
        const long Frame = 735;     // samples in one 1/60 s frame
        readonly TestFolder folder = new TestFolder();
        readonly List<string> errors = new List<string>();

        public RhythmGameTests()
        {
            Application.logMessageReceived += OnLog;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            folder.Dispose();
        }

        void OnLog(string text, string stack, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception) errors.Add(text);
        }

        static OmniRhythmModel Model => OmniRhythmManager.I.pTheModel;

        /// <summary>A mode-1 BNT chart (as OrNotesReaderBinary reads it): short NORMAL notes in lane group 0.</summary>
        static byte[] Bnt(params int[] ticks)
        {
            var ms = new MemoryStream();
            using (var w = new BinaryWriter(ms))
            {
                w.Write("BNT"); w.Write(1); w.Write(60f); w.Write(10); w.Write(1);
                foreach (int t in ticks) { w.Write(0); w.Write(t); w.Write(1); w.Write((byte)1); w.Write((byte)0); }
            }
            return ms.ToArray();
        }

        /// <summary>Sets up audio, manager and view as the live scene has them and starts the chart from a song bundle.</summary>
        static void StartLive(byte[] bnt, float tapRange = 1f)
        {
            var audio = new GameObject("HpAudioManager");
            var manager = audio.AddComponent<HpAudioManager>();
            manager.theCriAtom = audio.AddComponent<CriAtom>();
            manager.masterVolume = new List<float> { 1f, 1f, 1f, 1f };
            GameObject Child(string name) { var g = new GameObject(name); g.transform.SetParent(audio.transform); return g; }
            manager.rootSE = Child("SE");
            manager.rootVOICE = Child("VOICE");
            manager.rootMULTIVOICE = Child("MULTIVOICE");
            manager.rootBGM = Child("BGM");
            manager.sourceBGM = Child("sourceBGM").AddComponent<HpAudioSource>();
            manager.sourceVOICE = Child("sourceVOICE").AddComponent<HpAudioSource>();

            new GameObject("OmniRhythmManager").AddComponent<OmniRhythmManager>();
            new GameObject("OrRhythmView").AddComponent<OrRhythmView>().tapRange = tapRange;

            var zip = new MemoryStream();
            using (var a = new ZipArchive(zip, ZipArchiveMode.Create, true))
                foreach (var (name, data) in new[] { (OrDef.s_pACB_NAME, Encoding.UTF8.GetBytes("music 600000\n")),
                    (OrDef.s_pAWB_NAME, new byte[] { 0 }), (OrDef.GetBntName(OrDef.eDIFFICULTY.DEBUT), bnt) })
                    using (var s = a.CreateEntry(name + ".bytes").Open()) s.Write(data, 0, data.Length);
            var song = AssetBundle.LoadFromMemory(zip.ToArray());

            var p = new OmniRhythmParam
            {
                pAcbData = song.LoadAsset<TextAsset>(OrDef.s_pACB_NAME),
                pAwbData = song.LoadAsset<TextAsset>(OrDef.s_pAWB_NAME),
                pBntData = song.LoadAsset<TextAsset>(OrDef.GetBntName(OrDef.eDIFFICULTY.DEBUT)),
                eDifficulty = OrDef.eDIFFICULTY.DEBUT, bOmit3D = true, sBaseScore = (HpSecureInt)1000,
            };
            OmniRhythmManager.PreLoad(p);
            OmniRhythmManager.StartGame(p);
        }

        /// <summary>Steps to the frame whose song time is nearest to sample, taps there at screen x, and lifts the finger.</summary>
        static void TapAt(long sample, float x)
        {
            Assert.True(Engine.RunUntil(() => Model.lNowSample + Frame >= sample - Frame / 2, 1200), "song time stands still");
            Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(x, 300), phase = TouchPhase.Began });
            Engine.Step();
            Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(x, 300), phase = TouchPhase.Ended });
            Engine.Step();
        }

        [Fact]
        public void TapsAreJudgedByTheirDistanceFromTheNoteAndScored()
        {
            // Default windows: perfect 20 ms (882 samples), great 70 ms (3087), good 120 ms (5292), miss 160 ms (7056).
            StartLive(Bnt(15, 20, 25, 30, 35, 45, 50), tapRange: 0.8f);
            TapAt(15 * Tick, 640);              // on time: PERFECT
            TapAt(20 * Tick + 2000, 640);       // ~2000 late: GREAT
            TapAt(25 * Tick - 4200, 640);       // ~4200 early: GOOD
            TapAt(30 * Tick - 6200, 640);       // ~6200 early, outside good: MISS, the combo breaks
            TapAt(35 * Tick - 15000, 640);      // too early to count: the note passes, LOST
            TapAt(45 * Tick, 40);               // on time but left of the 80 % tap range: ignored, LOST
            TapAt(50 * Tick, 640);              // PERFECT
            Engine.Step(10);

            Assert.Empty(errors);
            Assert.Equal(new[] { J.PERFECT, J.GREAT, J.GOOD, J.MISS, J.LOST, J.LOST, J.PERFECT },
                Model.pNotes[0].ConvertAll(n => n.eJudgeKeyOff));
            Assert.Equal((2, 1, 1, 1, 2), (Model.sPerfectCount, Model.sGreatCount, Model.sGoodCount, Model.sMissCount, Model.sLostCount));
            Assert.Equal((1, 3), (Model.sNowChainCount, Model.sMaxChainCount));
            // Base 1000 x rate (perfect 1, great 0.75, good 0.5, miss/lost 0); no chain bonus below 10, no fever.
            Assert.Equal(1000 + 750 + 500 + 1000, (int)Model.sTotalScore);
            // Voltage +2 +1 +0 -2 -3 -3 +2, held at 0 from below.
            Assert.Equal(2, Model.sVoltageGauge);
            Assert.Equal(OrDef.eRANK_TYPE.RANK_B, Model.eRankType);
        }

        [Fact]
        public void AFingerRestingOnThePauseButtonLeavesAnotherFingersTapJudged()
        {
            StartLive(Bnt(15));
            var pause = new GameObject("pauseButton", typeof(RectTransform));
            ((RectTransform)pause.transform).sizeDelta = new Vector2(100, 100);
            pause.transform.position = new Vector3(1200, 650, 0);
            OrRhythmView.I.pPauseButton = pause;
            Assert.True(Engine.RunUntil(() => Model.lNowSample + Frame >= 15 * Tick - Frame / 2, 1200), "song time stands still");
            var resting = new Touch { fingerId = 2, position = new Vector2(1200, 650), phase = TouchPhase.Stationary };
            Input.SetTouches(resting, new Touch { fingerId = 1, position = new Vector2(640, 300), phase = TouchPhase.Began });
            Engine.Step();
            Input.SetTouches(resting, new Touch { fingerId = 1, position = new Vector2(640, 300), phase = TouchPhase.Ended });
            Engine.Step(10);

            Assert.Empty(errors);
            Assert.Equal(J.PERFECT, Model.pNotes[0][0].eJudgeKeyOff);
        }

        [Fact]
        public void PauseAndResumeKeepTheSongTime()
        {
            StartLive(Bnt(300));
            Engine.Step(90);                    // past the manager's own pause and resume at 0.5 s
            OrRhythmView.I.CbPause();
            long paused = Model.lNowSample;
            Assert.True(OrRhythmView.GetIsPause());
            Engine.Step(60);
            Assert.Equal(paused, Model.lNowSample);

            OrRhythmView.Resume();
            Engine.Step(90);
            Assert.False(OrRhythmView.GetIsPause());
            // The song goes on from where it stopped: the time moved on by the frames played (a frame or two
            // go to preparing the music again), and the music, to which the manager syncs, plays at that time.
            Assert.InRange(Model.lNowSample - paused, 87 * Frame, 90 * Frame);
            HpAudioManager.I.sourceBGM.GetPlayback().GetNumPlayedSamples(out long played, out _);
            Assert.InRange(played - Model.lNowSample, -Frame, Frame);
            Assert.Empty(errors);
        }

        /// <summary>An animation of the given length on an object holding the camera bone, as the live's camera and cut
        /// prefabs carry.</summary>
        static Animation Anim(string name, float length)
        {
            var clip = new AnimationClip { name = name };
            clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(length, 1f)));
            var go = new GameObject(name);
            new GameObject(OlDef.s_CAMERABONENAME).transform.SetParent(go.transform, false);
            var anim = go.AddComponent<Animation>();
            anim.AddClip(clip, name);
            anim.clip = clip;
            return anim;
        }

        /// <summary>Starts the 3D show of a one-idol live whose camera dances 1 s: the idol, when there is one, dances
        /// 1 s too and has the given outro cuts. Steps until the show ends; returns the frames it took and those the idol
        /// spent in her outro.</summary>
        (int frames, int outroFrames) PlayShow(bool idol, List<OlPerformanceCut> outros)
        {
            OmniLiveManager.StartLive(new OmniLiveInitParam
            {
                cameraPrefab = Anim("danceCamera", 1f),
                charaPosList = { Vector3.zero }, charaPrefab = { idol ? new GameObject("idol", typeof(Animation)) : null },
                charaHeightScale = { 1f }, charaSkeletonScale = { 1f },
                charaMotion_DANCE = { idol ? Anim("dance", 1f).clip : null }, charaMotion_FACIAL = { null },
                charaPerformance_OUTRO = new[] { outros }, charaPerformance_SKILL = new[] { new List<OlPerformanceCut>() },
            }, OlDef.eSPEC_MODE.FULL_60);
            int frames = 0, outroFrames = 0;
            for (; frames < 300 && !OmniLiveManager.IsEnd(); frames++)
            {
                Engine.Step();
                if (OmniLiveManager.GetPerformState() == OlDef.ePERFORMSTATE.OUTRO) outroFrames++;
            }
            Assert.Empty(errors);
            Assert.True(OmniLiveManager.IsEnd(), "the show never ended");
            return (frames, outroFrames);
        }

        /// <summary>Once the dance is over the idol's outro cut (0.5 s) plays, and the show ends after it.</summary>
        [Fact]
        public void TheLiveShowPlaysTheCentreIdolsOutroBeforeItEnds()
        {
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/OmniLive/OmniLiveRhythmPack"));
            var outro = OlPerformanceCut.Create(new OlPerformanceCutParam
            {
                fDuration = 0.5f, pCamAnim = Anim("outroCamera", 0.5f),
                pObjAnim = new List<Animation> { Anim("outroIdol", 0.5f) }, pObjSkeletonSize = new List<float> { 1f },
            });
            var (frames, outroFrames) = PlayShow(true, new List<OlPerformanceCut> { outro });
            Assert.InRange(outroFrames, 28, 32);            // the cut's 0.5 s
            Assert.InRange(frames, 88, 94);                 // the dance's 1 s, then the outro
        }

        /// <summary>A show with no outro to play, with no idol in the centre (as the Host's lives are) or an idol without an
        /// outro cut, ends when its dance does.</summary>
        [Fact]
        public void ALiveShowWithNoOutroToPlayEndsAfterItsDance()
        {
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/OmniLive/OmniLiveRhythmPack"));
            Assert.InRange(PlayShow(false, new List<OlPerformanceCut>()).frames, 58, 64);
            UnityEngine.Object.DestroyImmediate(OmniLiveManager.I.gameObject);
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/OmniLive/OmniLiveRhythmPack"));
            var (frames, outroFrames) = PlayShow(true, new List<OlPerformanceCut>());
            Assert.InRange(frames, 58, 64);
            Assert.Equal(0, outroFrames);
        }

        /// <summary>The kizuna camera set by position and rotation puts the camera there, turned by that rotation, at its
        /// PreCull.</summary>
        [Fact]
        public void TheKizunaCameraSetByPositionAndRotationTurnsTheCameraByThatRotation()
        {
            var camera = new GameObject("kizunaCamera").AddComponent<Camera>();
            var kizuna = new OlCameraKizuna();
            kizuna.Init_TypePos(camera, new Vector3(0f, 1f, -10f), new Vector3(0f, 90f, 0f));
            kizuna.MainUpdate();
            camera.GetComponent<OlCameraPreCull>().OnPreCull();
            Assert.Equal(new Vector3(0f, 1f, -10f), camera.transform.position);
            Assert.InRange((camera.transform.forward - Vector3.right).magnitude, 0f, 1e-4f);      // turned 90° to look along +x
        }

        /// <summary>A back screen given a material of another shader draws it with the back-screen shader, and the material
        /// has its own shader again once the screen is destroyed (it is shared with the stage's other users): on a full
        /// spec live and on a light one, which gives the shader from its render target camera.</summary>
        [Fact]
        public void ABackScreensMaterialHasItsOwnShaderAgainOnceTheScreenIsDestroyed()
        {
            void ScreenShows(OlCameraControllerRT camera)
            {
                var material = new Material(Shader.Find("Unlit/Texture"));
                var screen = new GameObject("screen");
                screen.AddComponent<MeshRenderer>().sharedMaterial = material;
                screen.AddComponent<OlStageControllerBackscreen>().Init(screen, null, null, camera);
                Assert.Equal(OlDef.s_SHADERNAME_BACKSCREEN, material.shader.name);
                UnityEngine.Object.Destroy(screen);
                Engine.Step();
                Assert.Equal("Unlit/Texture", material.shader.name);
            }
            ScreenShows(null);
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/OmniLive/OmniLiveRhythmPack"));
            OmniLiveManager.StartLive(new OmniLiveInitParam(), OlDef.eSPEC_MODE.LOW_60);
            ScreenShows(OmniLiveManager.I.cameraRenderTarget.GetComponent<OlCameraControllerRT>());
            Assert.Empty(errors);
        }

        /// <summary>A timeline script cloned or copied deep keeps its keyframes, each a copy of its own.</summary>
        [Fact]
        public void ADeepClonedOrCopiedTimelineScriptKeepsItsKeyframesAsCopiesOfItsOwn()
        {
            var script = ScriptableObject.CreateInstance<OlTimelineScript>();
            script.pKeyframes.Add(new OlKeyframe(30, 60) { pCommandText = "shutter" });
            var copy = ScriptableObject.CreateInstance<OlTimelineScript>();
            OlUtility.DeepCopy(script, copy);
            foreach (var clone in new[] { (OlTimelineScript)OlUtility.DeepClone(script), copy })
            {
                Assert.Equal("shutter", Assert.Single(clone.pKeyframes).pCommandText);
                Assert.Equal(30, clone.pKeyframes[0].sFrame);
                Assert.NotSame(script.pKeyframes[0], clone.pKeyframes[0]);
            }
        }

        /// <summary>Two keyframes whose command texts differ compare unequal, though the texts are as long and begin alike.</summary>
        [Fact]
        public void KeyframesWithOtherCommandTextsCompareUnequal()
        {
            Assert.False(OlUtility.DeepCompare(new OlKeyframe(30, 60) { pCommandText = "shutter 1" },
                                               new OlKeyframe(30, 60) { pCommandText = "shutter 2" }));
        }
    }
}
