/*
 * Tests of the settings panel reached from playback. OpenSettings resets the scene, chooses the
 * example show for the file dialog, opens it with Reader and then opens Set. Active counts the
 * enabled children under one CheckerboardParent child. The first test applies a night sky, speed 3
 * and a 2X board, checks sun angle, skybox, time scale and board counts, plays briefly, then
 * returns both dropdowns to index 0 and checks the defaults. The second switches language with the
 * panel open, then checks that Close leaves the sun untouched and that Back from playback closes
 * both panels.
 */
using System.Linq;
using System.Singleton;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        private const string Set = "Canvas/SetPanel(Clone)";
        private const string Rows = Set + "/Image/Vertical";

        private static void OpenSettings()
        {
            Scene.Home();
            // Pick must come before the Reader click, since that click opens whatever file Pick
            // set.
            Scene.Pick(Scene.Show);
            Scene.Run("click Canvas/StartPanel(Clone)/Reader");
            Scene.Run("click Canvas/PlayBackPanel(Clone)/Set");
        }

        private static int Active(string parent)
        {
            // A missing parent makes Find return null, and reading transform from it throws, which
            // fails the test.
            var board = Scene.Find($"CheckerboardParent/{parent}").transform;
            // Counts children by their own activeSelf flag, so a child counts even if its parent
            // is disabled.
            return Enumerable.Range(0, board.childCount).Count(i => board.GetChild(i).gameObject.activeSelf);
        }

        [Fact]
        public void ConfirmAppliesSkySpeedAndBoard()
        {
            OpenSettings();
            Assert.Equal("Accelerate x1", Scene.Find($"{Rows}/speed/Text").GetComponent<Text>().text);
            // Here the option is given by its label; later calls give an index instead.
            Scene.Run($"set {Rows}/environment/Dropdown Night");
            Scene.Run($"set {Rows}/speed/Slider 3");
            Assert.Equal("Accelerate x3", Scene.Find($"{Rows}/speed/Text").GetComponent<Text>().text);
            Scene.Run($"set {Rows}/checkerboard/Dropdown 2X");
            Scene.Run($"click {Set}/Confirm");

            Assert.Null(Scene.Find(Set));
            // Night leaves the sun at 338 degrees on x, compared to two decimal places; the
            // default choice puts it at 90.
            Assert.Equal(338, Scene.Find("Sun").transform.eulerAngles.x, 2);
            Assert.Equal("Night", RenderSettings.skybox.GetTexture("_Tex").name);
            Assert.Equal(3, Time.timeScale);
            Assert.NotNull(Scene.Find("CheckerboardParent/Grid(Clone)"));
            // The 2X board doubles the default counts of 25 tiles and 144 numbers, giving 50 and
            // 288.
            Assert.Equal(50, Active("TileParent"));
            Assert.Equal(288, Active("NumberParent"));
            // Numbers are named from 0, so the 288th one is Number_287.
            Assert.Equal("287", Scene.Find("CheckerboardParent/NumberParent/Number_287").GetComponentInChildren<TextMesh>().text);

            Scene.Run("click Canvas/PlayBackPanel(Clone)/Play");
            Scene.Run("wait 1");
            // At time scale 3, one second of waiting advances playback by at least five steps.
            Assert.True(NW.GameFacde.Facde.M_Procedure.GetProcedure<PlayBackProcedure>().index >= 5);
            Scene.Run("click Canvas/PlayBackPanel(Clone)/Pause");

            Scene.Run("click Canvas/PlayBackPanel(Clone)/Set");
            Scene.Run($"set {Rows}/environment/Dropdown 0");
            Scene.Run($"set {Rows}/checkerboard/Dropdown 0");
            Scene.Run($"click {Set}/Confirm");
            Assert.Equal(90, Scene.Find("Sun").transform.eulerAngles.x, 2);
            Assert.Equal(25, Active("TileParent"));
            Assert.Equal(144, Active("NumberParent"));
            // Home also sets the time scale back to 1, so later tests do not run at triple speed.
            Scene.Home();
        }

        [Fact]
        public void LanguageCloseAndBackWhileTheSettingsAreOpen()
        {
            OpenSettings();
            Scene.Run($"set {Rows}/environment/Dropdown 1");
            Singleton<LanguageSingleton>.Instance.SwitchLanguage(Language.Russian);
            var environment = Scene.Find($"{Rows}/environment/Dropdown").GetComponent<Dropdown>();
            // The language switch rebuilds the option labels but keeps the chosen index.
            Assert.Equal(1, environment.value);
            Assert.Equal("Ночь", environment.options[2].text);
            Assert.Equal("Применить", Scene.Text($"{Set}/Confirm"));
            // English is restored so the rest of the run starts in English.
            Singleton<LanguageSingleton>.Instance.SwitchLanguage(Language.English);

            var sun = Scene.Find("Sun").transform.rotation;
            Scene.Run($"click {Set}/Close");
            Assert.Null(Scene.Find(Set));
            // Close discards the pending sky choice, so the sun keeps the exact rotation it had.
            Assert.Equal(sun, Scene.Find("Sun").transform.rotation);

            Scene.Run("click Canvas/PlayBackPanel(Clone)/Set");
            // Back is clicked with Set still open and must close both panels.
            Scene.Run("click Canvas/PlayBackPanel(Clone)/Back");
            Assert.Null(Scene.Find(Set));
            Assert.Null(Scene.Find("Canvas/PlayBackPanel(Clone)"));
            Assert.NotNull(Scene.Find("Canvas/StartPanel(Clone)"));
        }
    }
}
