using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>The live of a main quest, started as LIVE_TOP's LIVE button starts it.</summary>
    public class LiveTests : GameTest
    {
        public LiveTests(BootDevice device) : base(device) { }

        static void StartLive(int songId)
        {
            var param = new HpScreenOmniLiveParam
            {
                eLiveDifficulty = OrDef.eDIFFICULTY.DEBUT, pCurrentSong = HpMasterManager.GetMasterDataSong()[songId], eLiveType = HpDef.eLIVE_TYPE.STANDARD,
            };
            HpOmniLiveStarter.StartOmniLive(new HpStandardOmniLiveStarter(param));
        }

        [Fact]
        public void StartingALiveOfTheSecondSongSpendsOneLp()
        {
            ToMyPage();
            int lp = ServerUser().GetProperty("Lp").GetInt32();
            StartLive(2);
            WaitFor(() => ServerUser().GetProperty("LiveSongDifficultyId").GetInt32() == 201, "live started on the server");
            Assert.Equal(lp - 1, ServerUser().GetProperty("Lp").GetInt32());
        }
    }
}
