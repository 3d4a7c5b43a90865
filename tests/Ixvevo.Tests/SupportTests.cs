using System.IO;
using Host;
using UnityEngine;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Support from the Menu: the copyright page is fetched from the server's assets and shown in the web view.</summary>
    [Collection(GameTest.Collection)]
    public class SupportTests : GameTest
    {
        [Fact]
        public void TheCopyrightOpensTheServersPageFetchedToTheDevice()
        {
            ToMyPage();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            TapWhenShown("ScreenMenu/supportBtn");
            WaitForScreen("ScreenSupport");
            TapWhenShown("ScreenSupport/copyRight");
            // The URL is read right after this, so the wait needs a WebViewObject with its URL
            // already set, not just an open dialog.
            WaitFor(() => Object.FindObjectOfType<WebViewObject>()?.Url != null && Ui.InputOpen, "the copyright page");
            Assert.Equal("Copyright", TextAt("DialogWebViewInformation/V_TITLE"));
            string url = Object.FindObjectOfType<WebViewObject>().Url;
            // The URL is turned into a local path, so the page must already sit on disk as a file.
            Assert.Contains("The music, art and words of this game belong to their makers.", File.ReadAllText(new System.Uri(url).LocalPath));
            TapWhenShown("DialogWebViewInformation/closeButton");
        }
    }
}
