/*
 * Tests HpAnimPlayer and HpAnimSkipController on GameObjects made in code, advancing time with
 * Engine.Step and checking values at chosen frames. The frame counts used are consistent with each
 * step advancing 1/60 s: a 0.5 s tween is half done after 15 steps. One test follows two keys
 * through their delays, easing and callbacks. Another stops a player with ResetAll and plays a
 * zero-length key. The last times an Animation clip and its Skip.
 */
using System;
using UnityEngine;
using Xunit;

namespace Ixvevo.Tests
{
    public class HpAnimPlayerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and calls Dispose after it, so each test gets
        /// its own folder.
        /// </summary>
        readonly TestFolder folder = new TestFolder();

        public void Dispose() => folder.Dispose();

        /// <summary>A player added at run time with its keys built in code, as the dialogs and cut-ins do.</summary>
        static HpAnimPlayer NewPlayer(params HpAnimKey[] keys)
        {
            var player = new GameObject("Dialog").AddComponent<HpAnimPlayer>();
            player.animKeys.AddRange(keys);
            return player;
        }

        /// <summary>
        /// Each key gets its own fresh Target object, so keys never move the same transform. The
        /// default ease is EASE_OUT with ease 2.
        /// </summary>
        static HpAnimKey Key(HpAnimPlayer.eANIMTYPE type, float delay, float duration, Vector4 from, Vector4 to) => new HpAnimKey
        {
            theObject = new GameObject("Target"), animType = type, easeType = HpAnimPlayer.eEASETYPE.EASE_OUT,
            animEase = 2f, animDelay = delay, animDuration = duration, tweenFrom = from, tweenTo = to,
        };

        [Fact]
        public void KeysTweenOverTheirTimeAfterTheirDelayAndCallEachCallbackOnce()
        {
            var move = Key(HpAnimPlayer.eANIMTYPE.MOVE, 0f, 0.5f, Vector4.zero, new Vector4(100, 0, 0, 0));
            // Starts 0.5 s late, when the move ends; the next two lines turn its ease linear.
            var scale = Key(HpAnimPlayer.eANIMTYPE.SCALE, 0.5f, 0.5f, new Vector4(0, 0, 1, 0), new Vector4(2, 2, 1, 0));
            scale.easeType = HpAnimPlayer.eEASETYPE.EASE_IN;
            scale.animEase = 1f;
            var player = NewPlayer(move, scale);
            int enterMove = 0, endMove = 0, enterScale = 0, endScale = 0, endAll = 0;
            // Callback indices follow the order the keys were passed to NewPlayer: 0 is the move
            // and 1 the scale.
            player.SetOnEnterTween(0, () => enterMove++);
            player.SetOnEndTween(0, () => endMove++);
            player.SetOnEnterTween(1, () => enterScale++);
            player.SetOnEndTween(1, () => endScale++);
            player.SetOnEndAll(() => endAll++);

            player.PlayAll();
            // PlayAll enters the zero-delay move at once but not the delayed scale.
            Assert.Equal((1, 0), (enterMove, enterScale));
            // The delayed key's object already sits at its from value (0,0,1) rather than a new
            // object's (1,1,1), so PlayAll applies tweenFrom before the delay runs.
            Assert.Equal(new Vector3(0, 0, 1), scale.theObject.transform.localScale);

            Engine.Step(15); // half the move: EASE_OUT 2 gives 1 - 0.5^2
            // At t = 0.5 the eased value is 0.75, giving x = 75 of 100, checked to 2 decimals.
            Assert.Equal(75f, move.theObject.transform.localPosition.x, 2);
            Assert.Equal(new Vector3(0, 0, 1), scale.theObject.transform.localScale);

            // Frame 32 is past the move's 30, so the move has landed and ended and the scale has
            // been entered.
            Engine.Step(17);
            Assert.Equal(new Vector3(100, 0, 0), move.theObject.transform.localPosition);
            Assert.Equal((1, 1, 0, 0), (endMove, enterScale, endScale, endAll));
            Engine.Step(13); // half the delayed scale, linear
            // Frame 45 is 0.25 s into the scale, so linear from 0 to 2 gives about 1.
            Assert.InRange(scale.theObject.transform.localScale.x, 0.9f, 1.1f);
            // Frame 57 is still 3 frames before the scale's end at frame 60.
            Engine.Step(12);
            Assert.Equal(0, endAll);
            Assert.False(player.IsEnd());

            // Frame 62 is past the end, so the scale sits at its to value and the player reports
            // done.
            Engine.Step(5);
            Assert.Equal(new Vector3(2, 2, 1), scale.theObject.transform.localScale);
            Assert.True(player.IsEnd());
            // 30 more steps show that no callback fires a second time.
            Engine.Step(30);
            Assert.Equal((1, 1, 1, 1, 1), (enterMove, endMove, enterScale, endScale, endAll));
        }

        [Fact]
        public void ResetAllStopsSilentlyAndAZeroLengthKeyEndsInsidePlayAll()
        {
            var pop = Key(HpAnimPlayer.eANIMTYPE.SCALE, 0f, 0.5f, new Vector4(0, 0, 1, 1), new Vector4(1, 1, 1, 1));
            var player = NewPlayer(pop);
            int ends = 0;
            player.SetOnEndTween(0, () => ends++);
            player.SetOnEndAll(() => ends++);

            player.PlayAll();
            Engine.Step(10);
            // Ten frames into the pop, ResetAll stops it where it is.
            player.ResetAll();
            var stopped = pop.theObject.transform.localScale;
            Engine.Step(60);
            Assert.True(player.IsEnd());
            Assert.Equal(stopped, pop.theObject.transform.localScale);
            // Neither the key's end nor the end-all callback runs after ResetAll.
            Assert.Equal(0, ends);

            pop.animDuration = 0f; // a dialog with no pop animation
            player.PlayAll();
            // With duration 0 the key finishes inside PlayAll, so both its end and the end-all
            // callback have run before PlayAll returns.
            Assert.Equal(2, ends);
            Assert.True(player.IsEnd());
            Assert.Equal(Vector3.one, pop.theObject.transform.localScale);
        }

        [Fact]
        public void AnEffectCallsItsEndAfterTheClipAndSkipCallsItAtOnce()
        {
            // A skippable effect as its prefab holds it: an Animation with a named clip on the same object.
            var go = new GameObject("StageEffect");
            // While the object is inactive, the components' Awake is deferred until activation at
            // the end, by which time the clip is already registered.
            go.SetActive(false);
            var anim = go.AddComponent<Animation>();
            // Turned off so the clip plays only when the controller asks for it.
            anim.playAutomatically = false;
            var clip = new AnimationClip { name = "open" };
            // Keys at 0 and 0.5 s make a 0.5 s clip, about 30 steps.
            clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1)));
            anim.AddClip(clip, "open");
            var effect = go.AddComponent<HpAnimSkipController>();
            go.SetActive(true);
            int ends = 0;

            effect.Play(() => ends++, "open");
            // 28 steps are short of the clip's 30; 4 more pass it, and the end callback runs once.
            Engine.Step(28);
            Assert.True(effect.IsPlaying());
            Assert.Equal(0, ends);
            Engine.Step(4);
            Assert.False(effect.IsPlaying());
            Assert.Equal(1, ends);

            effect.Play(() => ends++, "open");
            Engine.Step(5);
            // Skip cuts the clip at step 5 and calls the end callback at once.
            effect.Skip();
            Assert.Equal(2, ends);
            Assert.False(effect.IsPlaying());
            Engine.Step(40);
            // A Skip after the clip is over calls nothing again.
            effect.Skip();
            Assert.Equal(2, ends);
        }
    }
}
