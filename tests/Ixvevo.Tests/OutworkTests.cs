using System.Linq;
using Host;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Outwork: idols sent out from My Page's outwork screen, as the server keeps them.</summary>
    [Collection(GameTest.Collection)]
    public class OutworkTests : GameTest
    {

        [Fact]
        public void AnOutworkStartedFromTheScreenIsKeptByTheServerWithTheChosenIdol()
        {
            ToMyPage();
            TapWhenShown("btnOutwork");
            WaitForScreen("ScreenOutworkGroup");
            Assert.Equal("Mall greeting", TextAt("outworkList/Item-0/title"));
            TapWhenShown("outworkList/Item-0/prepareBtn");
            TapWhenShown("Item-0/faceIconParent/FaceIcon(Clone)/buttonFaceIcon");
            TapWhenShown("buttonDeside");
            WaitFor(() => ServerUser().GetProperty("Outworks").GetArrayLength() == 1, "outwork kept by the server");

            var run = ServerUser().GetProperty("Outworks")[0];
            Assert.Equal(1, run.GetProperty("OutworkId").GetInt32());
            Assert.Single(run.GetProperty("CardIds").EnumerateArray());
        }
    }
}
