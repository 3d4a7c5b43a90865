/*
 * Loads asset bundles from a temporary folder reached through a file URI, using a manifest that
 * names each bundle with a hash and its dependencies. Each test boots a fresh AssetBundleManager
 * and steps the engine's frame loop until a load finishes. The tests cover loading a bundle with
 * its dependency, loading again from a completion callback, releasing, and the network error for a
 * bundle the manifest lists but the folder lacks. They also check the download observer and the
 * client manager on the same static state, so the constructor resets the static error events
 * before each test.
 */
using System;
using System.IO;
using System.Reflection;
using Daybreak.AssetBundleSystem;
using UnityEngine;
using Xunit;

namespace Ixvevo.Tests
{
    public class AssetBundleManagerTests : IDisposable
    {
        const string HashA = "0123456789abcdef0123456789abcdef";
        const string HashB = "fedcba9876543210fedcba9876543210";
        readonly TestFolder folder = new TestFolder();

        public AssetBundleManagerTests()
        {
            // The game's own subscribers (left by a boot in another test) would answer the errors first.
            foreach (var e in new[] { "OnNetworkError", "OnInitializeError" })
                typeof(AssetBundleManager).GetField(e, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            AssetBundleDef.AssetBuildLocationType = AssetBundleLocationType.Network;
            AssetBundleDef.BaseURL = new Uri(Path.Combine(folder.Root, "bundles")).AbsoluteUri;
            // Each manifest line reads as name, hash, then dependencies: chara/idol depends on
            // common/shader. chara/missing is listed, but no bundle file is written for it, so
            // loading it fails.
            folder.WriteBundle("bundles/android", ("AssetBundleManifest",
                "chara/idol " + HashA + " common/shader\ncommon/shader " + HashB + "\nchara/missing " + HashB + "\n"));
            // Its dependency list points at the toon shader of the bundle it depends on, as a Charageki's at the shared name window.
            folder.WriteBundle("bundles/chara/idol", ("profile.txt", "Hinata"), ("dependencies.asset", "type HpCharagekiDependencyHolder\n"
                + "array HpCharagekiDependencyHolder.mbrCharagekiAssetsInfo 1\nfield HpCharagekiDependencyHolder.mbrCharagekiAssetsInfo[0].mbrAssetObject = @toon.txt\n"));
            folder.WriteBundle("bundles/common/shader", ("toon.txt", "shader"));
        }

        public void Dispose() => folder.Dispose();

        /// <summary>Starts the manager as the game does and waits for its first manifest.</summary>
        static AssetBundleManager StartManager()
        {
            new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
            // Fails the test if Initialized is not set within the limit of 600 that is passed to
            // RunUntil.
            Assert.True(Engine.RunUntil(() => AssetBundleManager.I.Initialized, 600));
            return AssetBundleManager.I;
        }

        [Fact]
        public void LoadsABundleWithItsDependencyAfterTheManifest()
        {
            var manager = StartManager();
            bool updated = false;
            // The manifest's dependency list is only checked after this update's callback has run.
            manager.UpdateAssetBundleManifest(() => updated = true);
            Assert.True(Engine.RunUntil(() => updated, 600));
            Assert.Equal(new[] { "common/shader" }, AssetBundleDef.Manifest.GetAllDependencies("chara/idol"));

            AssetHandle loaded = null;
            // The mixed-case path still resolves to the lowercase chara/idol bundle.
            var handle = AssetBundleManager.LoadAsync("Chara/Idol", h => loaded = h);
            Assert.True(Engine.RunUntil(() => loaded != null, 600));

            // The handle returned by LoadAsync is the same object that the completion callback
            // receives.
            Assert.Same(handle, loaded);
            Assert.Equal(AssetBundleLoadStatus.Complete, loaded.Status);
            Assert.Equal("Hinata", loaded.Get<TextAsset>("profile").text);
            Assert.True(loaded.Contains("profile"));
            var dependency = Assert.Single(loaded.Dependencies);
            Assert.Equal("common/shader", dependency.AssetBundlePath);
            // The dependency stops at AssetBundleLoaded rather than Complete, because it is only
            // held for chara/idol.
            Assert.Equal(AssetBundleLoadStatus.AssetBundleLoaded, dependency.Status);
            // The holder's @toon.txt reference resolves into the common/shader bundle, which
            // proves the dependency was loaded before the asset was read.
            var shader = loaded.Get<HpCharagekiDependencyHolder>("dependencies").GetDependencyAssetInfo()[0].GetAssetObject();
            Assert.Equal("shader", Assert.IsType<TextAsset>(shader).text);
        }

        [Fact]
        public void TheWrapperLoadsABundleAgainWhenItsCompletionCallbackAsksForIt()
        {
            StartManager();
            AssetHandle first = null, second = null;
            // The second LoadAsync runs inside the first one's completion callback. Assert.Same
            // then shows that both calls get the one handle for chara/idol.
            HpAssetBundleSystemWrapper.LoadAsync("chara/idol", h =>
            {
                first = h;
                HpAssetBundleSystemWrapper.LoadAsync("chara/idol", h2 => second = h2);
            });

            Assert.True(Engine.RunUntil(() => second != null, 600));
            Assert.Same(first, second);
            Assert.Equal("Hinata", second.Get<TextAsset>("profile").text);
        }

        [Fact]
        public void TheDownloadScreensObserverCountsTheQueuedAssetsAsTheTotalAndNoneAsDone()
        {
            // The download manager keeps the first instance that wakes; the one before this test is put back afterwards.
            var instance = typeof(HpAssetDownloadManager).GetField("I", BindingFlags.Static | BindingFlags.NonPublic);
            var before = instance.GetValue(null);
            instance.SetValue(null, null);
            try
            {
                new GameObject("AssetDownload").AddComponent<HpAssetDownloadManager>();
                var observer = new HpAssetDownloadObserver(new[] { "Sprite/a.png", "Sprite/b.png", "Sprite/c.png" },
                    new string[0], new string[0], () => { });

                // The three queued sprite names count as the total, and the two empty lists add
                // nothing to it.
                Assert.Equal((3, 0), (observer.GetAllAssetNumToDownload(), observer.GetDownloadedAssetNum()));
            }
            finally { instance.SetValue(null, before); }
        }

        [Fact]
        public void TheDownloadScreensObserverFinishesWhenNothingIsToBeDownloaded()
        {
            bool finished = false;
            // With all three lists empty, there is nothing to wait for, so two frames are enough
            // for the finish callback to run.
            new HpAssetDownloadObserver(new string[0], new string[0], new string[0], () => finished = true);
            Engine.Step(2);

            Assert.True(finished);
        }

        [Fact]
        public void AScreenChangeUnloadsABundleWhoseClientWasStillLoading()
        {
            new GameObject("AssetClient").AddComponent<HpAssetClientManager>();
            // The illust bundle is written under persistentDataPath, expressed relative to the
            // test folder, because that is where the client manager looks for it.
            folder.WriteBundle(Path.Combine(Path.GetRelativePath(folder.Root, Application.persistentDataPath), "illust"), ("pose.txt", "waving"));
            folder.WriteBundle("holder", ("holder.asset", "type HpCharagekiDependencyHolder\n"
                + "array HpCharagekiDependencyHolder.mbrCharagekiAssetsInfo 1\nfield HpCharagekiDependencyHolder.mbrCharagekiAssetsInfo[0].mbrAssetObject = @pose.txt\n"));
            HpAssetClientManager.LoadAssetClientAsync<HpAssetClientChara>("illust", client => { });
            // Destroying the registered assets in the same frame as the request means the client
            // is still loading when the screen-change cleanup runs.
            HpAssetClientManager.DestroyRegisteredAssets();
            Engine.Step(2);

            // The holder's reference finds the pose only while the illust bundle is still loaded.
            var holder = HpAssetBundle.LoadAssetBundle(Path.Combine(folder.Root, "holder"));
            var pose = holder.LoadAsset<HpCharagekiDependencyHolder>("holder").GetDependencyAssetInfo()[0].GetAssetObject();
            // The pose has already been resolved, so unloading the holder here cannot change the
            // result checked below.
            holder.Unload(true);
            Assert.Null(pose as TextAsset);
        }

        [Fact]
        public void ReleaseUnloadsTheBundleAndTheDependencyItHeld()
        {
            StartManager();
            AssetHandle loaded = null;
            AssetBundleManager.LoadAsync("chara/idol", h => loaded = h);
            Assert.True(Engine.RunUntil(() => loaded != null, 600));
            var dependency = loaded.Dependencies[0];

            // Release must unload the bundle and also the dependency it held. After that, Get
            // returns null for an asset that was loaded before.
            AssetBundleManager.Release(loaded);

            Assert.Equal(AssetBundleLoadStatus.Unloaded, loaded.Status);
            Assert.Equal(AssetBundleLoadStatus.Unloaded, dependency.Status);
            Assert.Null(loaded.Get("profile"));
        }

        [Fact]
        public void AMissingBundleRaisesTheNetworkErrorAndLeavesTheHandleInError()
        {
            StartManager();
            AssetBundleErrorInfo error = null;
            bool completed = false;
            Action<AssetBundleErrorInfo> onError = e => error = e;
            // OnNetworkError is static, so this handler is removed in the finally block to keep it
            // from counting errors in later tests.
            AssetBundleManager.OnNetworkError += onError;
            try
            {
                var handle = AssetBundleManager.LoadAsync("chara/missing", h => completed = true);
                Assert.True(Engine.RunUntil(() => error != null, 600));

                Assert.Same(handle, error.TheHandle);
                Assert.Equal(AssetBundleLoadStatus.Error, handle.Status);
                // Five more frames confirm that a handle in Error never calls its completion
                // callback.
                Engine.Step(5);
                Assert.False(completed);
            }
            finally
            {
                AssetBundleManager.OnNetworkError -= onError;
            }
        }

        [Fact]
        public void TwoLoadsOfAMissingBundleEachRaiseTheNetworkError()
        {
            StartManager();
            int errors = 0;
            Action<AssetBundleErrorInfo> onError = e => errors++;
            AssetBundleManager.OnNetworkError += onError;
            try
            {
                AssetBundleManager.LoadAsync("chara/missing", h => { });
                AssetBundleManager.LoadAsync("chara/missing", h => { });
                // Two loads of the same missing path raise two separate errors, not one shared
                // error.
                Assert.True(Engine.RunUntil(() => errors == 2, 600));
            }
            finally
            {
                AssetBundleManager.OnNetworkError -= onError;
            }
        }
    }
}
