/*
 * Plays a transfer from start to end. A password is set from the menu, and the issued code is
 * checked against the server. Then a second device is simulated, a wrong password is refused with
 * its error text, and the right one brings back the first user's ID and server-side name on My
 * Page.
 */
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Ixvevo.Tests.Play;

namespace Ixvevo.Tests
{
    /// <summary>Transfer of play data: a code issued from the menu, the user taken over on another device.</summary>
    [Collection(GameTest.Collection)]
    public class TransferTests : GameTest
    {

        static void TypeWhenShown(string path, string text)
        {
            // Ten engine steps run before polling so the dialog opened by the previous tap can
            // appear, and typing waits until the field exists and input is open.
            Engine.Step(10);
            WaitFor(() => Ui.TryFind(path) != null && Ui.InputOpen, path);
            Ui.Type(path, text);
            Engine.Step(2);
        }

        /// <summary>The same server, a device without the first one's user (its Auth data emptied): the engine's
        /// process-wide singletons rule out a second boot in one process, so the running game goes back to its title.</summary>
        static void SecondDevice()
        {
            // The Auth store is emptied and saved, then the in-memory token is blanked, so neither
            // disk nor memory still holds the first user's login when the title is requested.
            HpLocalDataManager.DeleteAll("Auth");
            HpLocalDataManager.Save("Auth");
            HpAPIDef.s_ACCESS_TOKEN = string.Empty;
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            WaitForScreen("ScreenTitle");
        }

        static void TakeOver(string code, string password)
        {
            TypeWhenShown("DialogTransfer/inputTextCode", code);
            TypeWhenShown("DialogTransfer/inputTextPassword", password);
            TapWhenShown("DialogTransfer/btnOK");
            Engine.Step(10);
            TapWhenShown("DialogTransferConfirm/okButton");
        }

        [Fact]
        public void ACodeFromTheMenuWithItsPasswordBringsASecondDeviceToMyPageAsTheSameUser()
        {
            ToMyPage();
            // Kept to compare with the user ID after the takeover.
            uint user = HpDef.GetUserID();
            TapWhenShown("afterStartingOutworkMenuButtons/btnMenu");
            TapWhenShown("ScreenMenu/backUpBtn");
            TypeWhenShown("DialogTransferSetting/inputTextPassword", "secret123");
            TapWhenShown("DialogTransferSetting/btnOK");
            WaitFor(() => Ui.TryFind("DialogTransferSettingSuccess/textCode") != null && Ui.InputOpen, "the issued code");
            string code = TextAt("DialogTransferSettingSuccess/textCode");
            // The code on screen must match the LinkCode on the record that ServerUser returns.
            Assert.Equal(code, ServerUser().GetProperty("LinkCode").GetString());

            TapWhenShown("DialogTransferSettingSuccess/btnClose");
            SecondDevice();
            TapWhenShown("ScreenTitle/titleButton");
            TapWhenShown("DialogMessageWindowSM/Buttons/Button(Clone)");
            TakeOver(code, "wrongpass1");
            // If the path is not found, ?. yields a null length and null > 0 is false, so the wait
            // goes on until the error text is filled in.
            WaitFor(() => Ui.TryFind("DialogErrorMessageWindow/bodyText")?.GetComponent<Text>().text.Length > 0 && Ui.InputOpen, "the refusal");
            Assert.Equal("The transfer code or password is wrong.", TextAt("DialogErrorMessageWindow/bodyText"));

            TapWhenShown("DialogErrorMessageWindow/Buttons/Button(Clone)");
            TakeOver(code, "secret123");
            TapWhenShown("DialogMessageWindowSS/closeButton");
            WaitForScreen("ScreenTitle");
            // From the title, ToMyPage plays on, and the ID and name must now match the first
            // device's user.
            ToMyPage();
            Assert.Equal(user, HpDef.GetUserID());
            Assert.Equal(ServerUser().GetProperty("Name").GetString(), TextAt("textUserName"));
        }
    }
}
