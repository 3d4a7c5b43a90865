/*
 * Tests the master data reader end to end by writing a characters table with MasterDataEncoder and
 * reading it back through HpMasterManager's async loader, synchronous getters and table reload.
 * The constructor wakes and steps the managers and caches the password, so each test starts with
 * the same file path and key. Each test then writes its files, drives frames with Engine until the
 * loader reports back or goes idle, and checks the decoded rows. Dispose empties the cached
 * password and removes the test folder, so no key or file carries into the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

namespace Ixvevo.Tests
{
    /// <summary>Master data files (HpCrypt + HpMasterCluster + HpMasterBin) read the way HpMasterManager does.</summary>
    public class MasterDataFileTests : IDisposable
    {
        /// <summary>
        /// Used both to encode the files and as the cached key the manager decodes with; if the two
        /// differ, decoding fails.
        /// </summary>
        const string Password = "masters-password";
        readonly TestFolder folder = new TestFolder();
        readonly string file;

        public MasterDataFileTests()
        {
            // The boot scene's managers, then the password the title screen caches from the RESOURCEP response.
            var managers = new GameObject("Managers");
            managers.AddComponent<HpDefinedPathSetter>();
            managers.AddComponent<HpCoroutineManager>();
            managers.AddComponent<HpMasterManager>();
            managers.AddComponent<HpLoadMasterDataAsync>();
            Engine.Step();
            // Set after the managers have stepped once, before any file is read.
            HpAPICacheData.GetPCache().p = Password;
            file = HpDef.s_PATH_MASTERDATA + "/characters" + HpMasterBin.cEXTENSION_FORMAT;
            // File.WriteAllBytes throws if the directory is missing, so the master data folder is
            // created up front.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
        }

        public void Dispose()
        {
            HpAPICacheData.GetPCache().p = string.Empty;
            folder.Dispose();
        }

        /// <summary>
        /// Two rows keyed 3 and 7; the row keys become each character's keyId, and row 7 leaves out
        /// element and cutInWord.
        /// </summary>
        void WriteCharacters() => File.WriteAllBytes(file, MasterDataEncoder.Encode(new Dictionary<long, string>
        {
            [3] = "{\"unitId\":2,\"element\":1,\"name\":\"ひなた\",\"cutInWord\":\"Go!\"}",
            [7] = "{\"unitId\":5,\"name\":\"Mio\"}",
        }, Password));

        [Fact]
        public void AsyncAndSyncLoadsDecodeTheFileIntoTheCharacterTable()
        {
            WriteCharacters();
            Dictionary<int, HpMasterCharacter> loaded = null;
            HpMasterManager.GetMasterDataAsync<HpMasterCharacter>(d => loaded = d, 1);
            Assert.True(Engine.RunUntil(() => loaded != null, 60));

            // Both keys are present and are expected in ascending order, 3 then 7.
            Assert.Equal(new[] { 3, 7 }, new List<int>(loaded.Keys).ToArray());
            var hinata = loaded[3];
            Assert.Equal((2, 1, "ひなた", "Go!", 3L), (hinata.unitId, hinata.element, hinata.name, hinata.cutInWord, hinata.keyId));
            // Row 7's JSON has no cutInWord, yet "Producer!" is expected, so a missing field reads
            // as that default.
            Assert.Equal((5, "Mio", "Producer!", 7L), (loaded[7].unitId, loaded[7].name, loaded[7].cutInWord, loaded[7].keyId));
            // The synchronous getter returns the same dictionary instance the async callback got,
            // not a fresh parse.
            Assert.Same(loaded, HpMasterManager.GetMasterData<HpMasterCharacter>());

            // Cleared tables are parsed again from the file by the synchronous reader.
            HpMasterManager.ClearMasterData(HpDef.eMASTERTABLE.CHARACTER);
            // After ClearMasterData the cached table is gone, so this single-row read parses the
            // file again.
            var mio = HpMasterManager.GetMasterDataSingle<HpMasterCharacter>(7);
            Assert.Equal((5, "Mio", 7L), (mio.unitId, mio.name, mio.keyId));
            Assert.Equal("ひなた", HpMasterManager.GetMasterDataCharacter()[3].name);
        }

        [Fact]
        public void AnAsyncLoadAskedBeforeTheManagersHaveStartedIsDecoded()
        {
            WriteCharacters();
            // Managers that have woken but not yet started, as when another component's Start runs first.
            var late = new GameObject("LateManagers");
            late.AddComponent<HpMasterManager>();
            late.AddComponent<HpLoadMasterDataAsync>();
            Dictionary<int, HpMasterCharacter> loaded = null;
            // Asked right after AddComponent, with no Engine.Step between, so the load is
            // requested before these managers start.
            HpMasterManager.GetMasterDataAsync<HpMasterCharacter>(d => loaded = d);

            Assert.True(Engine.RunUntil(() => loaded != null, 60));
            Assert.Equal("Mio", loaded[7].name);
        }

        [Fact]
        public void ALocalReloadParsesTheTablesFileAndReturnsToIdle()
        {
            WriteCharacters();
            HpMasterManager.RequestLoadMasterData(new List<HpDef.eMASTERTABLE> { HpDef.eMASTERTABLE.CHARACTER });
            // The request moves the manager out of idle at once, before any frame has run.
            Assert.False(HpMasterManager.IsStateIdle());

            Assert.True(Engine.RunUntil(HpMasterManager.IsStateIdle, 60));
            // The table is held in memory: it reads the same with its file gone.
            File.Delete(file);
            Assert.Equal("ひなた", HpMasterManager.GetMasterData<HpMasterCharacter>()[3].name);
        }

        [Fact]
        public void AReloadPassesOverAMasterFileOfNoTable()
        {
            WriteCharacters();
            // A master the manager holds no table for, downloaded into the same folder.
            File.Copy(file, HpDef.s_PATH_MASTERDATA + "/gashas" + HpMasterBin.cEXTENSION_FORMAT);
            HpMasterManager.RequestLoadMasterData(new List<HpDef.eMASTERTABLE> { HpDef.eMASTERTABLE.CHARACTER });

            Assert.True(Engine.RunUntil(HpMasterManager.IsStateIdle, 60));
            File.Delete(file);
            Assert.Equal("Mio", HpMasterManager.GetMasterData<HpMasterCharacter>()[7].name);
        }

        [Fact]
        public void ReloadedTablesReadThroughTheirGetters()
        {
            void Write(string table, string row) => File.WriteAllBytes(HpDef.s_PATH_MASTERDATA + "/" + table + HpMasterBin.cEXTENSION_FORMAT,
                MasterDataEncoder.Encode(new Dictionary<long, string> { [2] = row }, Password));
            Write("marathon_levels", "{\"setId\":1,\"level\":2,\"exp\":150}");
            Write("memorial_cards", "{\"categoryId\":4,\"title\":\"Live\"}");
            // The file names marathon_levels and memorial_cards are read as the MARATHON_LEVELS
            // and MEMORIAL_CARD tables.
            HpMasterManager.RequestLoadMasterData(new List<HpDef.eMASTERTABLE> { HpDef.eMASTERTABLE.MARATHON_LEVELS, HpDef.eMASTERTABLE.MEMORIAL_CARD });

            Assert.True(Engine.RunUntil(HpMasterManager.IsStateIdle, 60));
            var level = HpMasterManager.GetMasterMarathonLevels()[2];
            Assert.Equal((1, 2, 150), (level.setId, level.level, level.exp));
            var card = HpMasterManager.GetMasterData<HpMasterMemorialCard>()[2];
            Assert.Equal((4, "Live"), (card.categoryId, card.title));
        }

        [Fact]
        public void ADamagedFileIsLoggedOrThrownAndTheTableStaysUnloaded()
        {
            WriteCharacters();
            // Dropping the last byte leaves the file unreadable; decoding it raises
            // CryptographicException.
            File.WriteAllBytes(file, File.ReadAllBytes(file)[..^1]);
            var errors = new List<string>();
            Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
            Application.logMessageReceived += onLog;
            try
            {
                bool called = false;
                HpMasterManager.GetMasterDataAsync<HpMasterCharacter>(d => called = true);
                // Ten frames let the async load fail; the error is logged and the callback never
                // runs.
                Engine.Step(10);
                Assert.False(called);
                Assert.Contains(errors, e => e.Contains("CryptographicException"));
            }
            finally { Application.logMessageReceived -= onLog; }

            // The synchronous getter throws the same exception instead of logging it.
            Assert.Throws<System.Security.Cryptography.CryptographicException>(() => HpMasterManager.GetMasterData<HpMasterCharacter>());
            // Nothing was cached, so the next read after a good download parses the new file.
            WriteCharacters();
            Assert.Equal("Mio", HpMasterManager.GetMasterData<HpMasterCharacter>()[7].name);
        }
    }
}
