/*
 * Tests of the start panel and its language button. The second test opens a show and leaves
 * playback, so the playback panel is already loaded when the language cycles from EN to Ru to 中
 * and back to EN, and its labels must follow. The third test runs the player twice as separate
 * processes that share one new prefs file. The first run shows that Quit ends the process with
 * code 0, and the second that the chosen language is there at start.
 */
using System.IO;
using System.Singleton;
using NW.GameFacde;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        private const string Start = "Canvas/StartPanel(Clone)";

        [Fact]
        public void StartShowsTheStartPanelInEnglishForANewUser()
        {
            Scene.Home();
            Assert.Equal("Connect", Scene.Text($"{Start}/Connect"));
            Assert.Equal("Quit", Scene.Text($"{Start}/Quit"));
            Assert.Equal("EN", Scene.Text($"{Start}/Language"));
        }

        [Fact]
        public void LanguageButtonCyclesAndRelabelsEveryLoadedPanel()
        {
            Scene.Home();
            Scene.Pick(Scene.Show);
            // Opening and leaving playback loads its panel, so the relabel check covers a panel
            // that is not on screen.
            Scene.Run($"click {Start}/Reader");
            Scene.Run("click Canvas/PlayBackPanel(Clone)/Back");

            Scene.Run($"click {Start}/Language");
            Assert.Equal("Ru", Scene.Text($"{Start}/Language"));
            Assert.Equal("Подключить", Scene.Text($"{Start}/Connect"));
            var playback = (PlayBackPanel)Facde.M_UI.GetUIPanel(UIPanelType.PlayBackPanel);
            Assert.Equal("Пуск", playback.PlayBackButton.GetComponentInChildren<UnityEngine.UI.Text>().text);

            Scene.Run($"click {Start}/Language");
            Assert.Equal("中", Scene.Text($"{Start}/Language"));
            Assert.Equal("退出", Scene.Text($"{Start}/Quit"));
            Assert.Equal(Language.Chinese, Singleton<LanguageSingleton>.Instance.CurrentLanguage);

            Scene.Run($"click {Start}/Language");
            Assert.Equal("EN", Scene.Text($"{Start}/Language"));
        }

        [Fact]
        public void TheChosenLanguageIsBackAtTheNextStartAndQuitEndsThePlayer()
        {
            var prefs = Path.GetTempFileName();
            // GetTempFileName creates the file; deleting it leaves a unique path with no prefs, as
            // for a new user.
            File.Delete(prefs);
            // Quit must end the player before the trailing dump runs, so only the exit code is
            // checked.
            var (code, _) = Scene.RunPlayer(prefs, $"click {Start}/Language", $"click {Start}/Quit", "dump");
            Assert.Equal(0, code);

            var (_, output) = Scene.RunPlayer(prefs, $"dump {Start}", "quit");
            Assert.Contains($"{Start}/Language/Text text=\"Ru\"", output);
            Assert.Contains($"{Start}/Connect/Text text=\"Подключить\"", output);
            File.Delete(prefs);
        }
    }
}
