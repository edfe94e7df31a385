/*
 * Opens the example show through the Reader button with a picked file and checks the playback
 * panel: its first state, scrubbing with the scrollbar, play, pause, reset, the end of the show,
 * going Back and reopening, shows edited into temp files, and a cancelled dialog. Each test begins
 * with Scene.Home. The bar runs over the 20 seconds of the show, so a value of 0.5 shows time 10.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PELDENOR;
using NW.GameFacde;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlaybackTests
    {
        private const string Panel = "Canvas/PlayBackPanel(Clone)";
        private const string Bar = Panel + "/ScrollbarInput";

        private static PlayBackProcedure Playback => Facde.M_Procedure.GetProcedure<PlayBackProcedure>();

        /// <summary>
        /// Starts from the home screen with the example show picked, so Reader opens it straight
        /// away.
        /// </summary>
        private static void Open()
        {
            Scene.Home();
            Scene.Pick(Scene.Show);
            Scene.Run("click Canvas/StartPanel(Clone)/Reader");
        }

        /// <summary>
        /// The example show, changed by edit, in a file of its own.
        /// </summary>
        private static string ShowWith(Action<UWA_NetData> edit)
        {
            // Reads the example show, lets the caller change it, and writes it under a new GUID
            // name in the temp folder.
            var show = GlobalTools.JsonDeserialize<UWA_NetData>(File.ReadAllText(Scene.Show));
            edit(show);
            var path = Path.Combine(Path.GetTempPath(), $"show-{Guid.NewGuid()}.json");
            File.WriteAllText(path, JsonConvert.SerializeObject(show));
            return path;
        }

        /// <summary>
        /// The text of a named child in one info row, chosen by row index.
        /// </summary>
        private static string Row(int index, string field) =>
            Scene.Find(Panel).GetComponent<PlayBackPanel>().InfoArray[index].transform.Find(field).GetComponent<UnityEngine.UI.Text>().text;

        /// <summary>
        /// The colour of the collision marker in one info row.
        /// </summary>
        private static Color32 Collide(int index) =>
            Scene.Find(Panel).GetComponent<PlayBackPanel>().InfoArray[index].GetComponent<InfoGroup>().Collide.color;

        /// <summary>
        /// Passes within 0.01 of the expected point and prints the actual one on failure.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{actual}");

        [Fact]
        public void ReaderOpensTheShowWithOneDroneAndRowPerSequence()
        {
            Open();
            Assert.Equal("0/20", Scene.Find($"{Panel}/TimeShow").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(3, GlobalVariable.UWA_EntityArray.Length);
            Assert.Equal(3, Scene.Find(Panel).GetComponent<PlayBackPanel>().InfoArray.Length);
            // Ids shown on the drones start at 1, so drone index 1 shows "2".
            Near(new Vector3(300, 0, 120), Scene.Drone(1).transform.position);
            Assert.Equal("2", Scene.Drone(1).IdText.text);
            Assert.Equal(41, Scene.Drone(0).UWA_RecordDatas.Count);
        }

        [Fact]
        public void DraggingTheBarJumpsEveryDroneAndFillsTheRows()
        {
            Open();
            Scene.Run($"set {Bar} 0.5");
            // At half the bar the time is 10, drone 0 is on step 5 doing Circle, its light is
            // blue, and there is no collision.
            Assert.Equal("10", Row(0, "Time"));
            Assert.Equal("3", Row(2, "id"));
            Assert.Equal("5", Row(0, "Step"));
            Assert.Equal("Circle", Row(0, "Order"));
            Assert.Equal(new Color32(0, 0, 255, 255), (Color32)Scene.Drone(0).transform.Find("2/colorLight").GetComponent<Light>().color);
            Assert.Equal(InfoGroup.NormalColor, Collide(0));

            // At 0.3 (time 6) drones 0 and 1 are marked as colliding and drone 2 is not.
            Scene.Run($"set {Bar} 0.3");
            Assert.Equal("6", Row(0, "Time"));
            Near(new Vector3(200, 150, 100), Scene.Drone(0).transform.position);
            Assert.Equal("Movement", Row(1, "Order"));
            Assert.Equal(InfoGroup.AbnormalColor, Collide(0));
            Assert.Equal(InfoGroup.AbnormalColor, Collide(1));
            Assert.Equal(InfoGroup.NormalColor, Collide(2));

            Scene.Run($"set {Bar} 0");
            // At the start of the bar the first step is Calibration.
            Assert.Equal("1", Row(0, "Step"));
            Assert.Equal("Calibration", Row(0, "Order"));
        }

        [Fact]
        public void PlayPauseResetAndTheEndOfTheShow()
        {
            Open();
            Scene.Run($"click {Panel}/Play");
            Scene.Run("wait 3");
            Assert.True(Scene.Drone(0).transform.position.y > 100);
            // InRange compares the strings ordinally, from "2/20" to "3/20", which covers the
            // times after about 3 seconds of play.
            Assert.InRange(Scene.Find($"{Panel}/TimeShow").GetComponent<UnityEngine.UI.Text>().text, "2/20", "3/20");
            Assert.True(Scene.Find(Bar).GetComponent<UnityEngine.UI.Scrollbar>().value > 0.05f);

            Scene.Run($"click {Panel}/Pause");
            var paused = Scene.Drone(0).transform.position;
            Scene.Run("wait 1");
            // While paused, further frames leave the drone where it was.
            Assert.Equal(paused, Scene.Drone(0).transform.position);

            Scene.Run($"click {Panel}/Reset");
            Assert.Equal(0, Scene.Find(Bar).GetComponent<UnityEngine.UI.Scrollbar>().value);
            // Reset puts both the bar and the procedure's index back to 0.
            Assert.Equal(0, Playback.index);

            Scene.Run($"click {Panel}/Play");
            Scene.Run("wait 1");
            Scene.Run($"click {Panel}/Reset");
            // Reset after playing returns drone 0 to its start point, and the bar still scrubs
            // afterwards.
            Near(new Vector3(100, 0, 100), Scene.Drone(0).transform.position);
            Scene.Run($"set {Bar} 0.3");
            Assert.Equal("6", Row(0, "Time"));

            Scene.Run($"click {Panel}/Play");
            Scene.Run("wait 1");
            Scene.Run($"click {Bar}/Sliding Area/Handle");
            // Clicking the bar's handle stops play and sets the shared entity state to STOP.
            Assert.False(Playback.IsPlay);
            Assert.Equal(ENUM_UWAEntityState.STOP, GlobalVariable.UWA_EntityState);

            Scene.Run($"click {Panel}/Play");
            // 22 seconds passes the 20 second end: play stops by itself, drone 0 ends at (300, 0,
            // 100), and the bar still scrubs.
            Scene.Run("wait 22");
            Assert.False(Playback.IsPlay);
            Near(new Vector3(300, 0, 100), Scene.Drone(0).transform.position);
            Scene.Run($"set {Bar} 0.3");
            Assert.Equal("6", Row(0, "Time"));

            Scene.Run($"click {Panel}/Back");
            Assert.NotNull(Scene.Find("Canvas/StartPanel(Clone)"));
            Assert.Null(Scene.Find(Panel));
        }

        [Fact]
        public void BackWhilePlayingLeavesTheBarWorkingForTheNextShow()
        {
            Open();
            Scene.Run($"click {Panel}/Play");
            Scene.Run("wait 1");
            Scene.Run($"click {Panel}/Back");
            Scene.Run("click Canvas/StartPanel(Clone)/Reader");
            // Even after Back was clicked mid-play, the reopened show scrubs: 0.345 × 20 = 6.9,
            // shown as 7/20.
            Scene.Run($"set {Bar} 0.345");
            Assert.Equal("7/20", Scene.Text($"{Panel}/TimeShow"));
            Assert.True(Scene.Drone(0).transform.position.y > 100);
        }

        [Fact]
        public void AShowOfMoreDronesOpensWholeAfterTheBarWasDragged()
        {
            Open();
            Scene.Run($"set {Bar} 0.345");
            Scene.Run($"click {Panel}/Back");
            Scene.Pick(ShowWith(show =>
            {
                // Filling index 3 with drone 2's sequences gives the show a fourth drone that
                // flies the third one's route.
                show.cmdSequence[3] = show.cmdSequence[2];
                show.dataSequence[3] = show.dataSequence[2];
                show.timeSequence[3] = show.timeSequence[2];
            }));
            // Opening must log no exception, even though the bar was last left at 0.345 with three
            // drones.
            Assert.DoesNotContain("Exception", Scene.Run("click Canvas/StartPanel(Clone)/Reader"));
            Assert.Equal("0/20", Scene.Text($"{Panel}/TimeShow"));
            Assert.Equal(4, Scene.Find(Panel).GetComponent<PlayBackPanel>().InfoArray.Length);
            Scene.Run($"set {Bar} 0.345");
            Assert.All(Enumerable.Range(0, 4), i => Assert.Equal("7", Row(i, "Time")));
            var content = Scene.Find(Panel).GetComponent<PlayBackPanel>().InfoViewContent;
            // The rows under the content object are listed in id order, 1 to 4.
            Assert.Equal(new[] { "1", "2", "3", "4" },
                Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).Find("id").GetComponent<UnityEngine.UI.Text>().text));
        }

        [Fact]
        public void ADroneWithNoLightsLeavesTheLightsOfTheOthersInPlace()
        {
            Scene.Home();
            Scene.Pick(ShowWith(show =>
            {
                // Index 1 gets no lights; at time 2 it is black, while the other drones keep their
                // own colours.
                show.color[1].Clear();
                show.colorTime[1].Clear();
            }));
            Scene.Run("click Canvas/StartPanel(Clone)/Reader");
            Scene.Run($"set {Bar} 0.1");
            Color32 Light(int index) => Scene.Find(Panel).GetComponent<PlayBackPanel>().InfoArray[index].GetComponent<InfoGroup>().Color.color;
            Assert.Equal(new Color32(255, 0, 0, 255), Light(0));
            Assert.Equal(new Color32(0, 0, 0, 255), Light(1));
            Assert.Equal(new Color32(0, 0, 255, 255), Light(2));
        }

        [Fact]
        public void ACancelledDialogLeavesTheStartPanelAnswering()
        {
            Scene.Home();
            Scene.Pick(null);
            var output = Scene.Run("click Canvas/StartPanel(Clone)/Reader");
            // A cancelled pick logs an exception and opens no panel, yet the Language button still
            // answers afterwards.
            Assert.Contains("Exception", output);
            Assert.Null(Scene.Find(Panel));
            Scene.Run("click Canvas/StartPanel(Clone)/Language");
            Assert.Equal("Ru", Scene.Text("Canvas/StartPanel(Clone)/Language"));
            Scene.Run("click Canvas/StartPanel(Clone)/Language");
            Scene.Run("click Canvas/StartPanel(Clone)/Language");
        }
    }
}
