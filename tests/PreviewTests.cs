/*
 * Tests of the preview procedure, run in the shared Scene world. OpenPreview resets to the start
 * panel, loads the example show with an extra empty sequence, and hands that show in local mode to
 * both the preview procedure and the playback procedure before switching to preview. The first
 * test flies the show and checks drone positions and light colours as time passes, then expects
 * preview to hand over to playback at its end. The second test checks that an open settings panel
 * blocks the Preview button, and that Back during a preview returns to the start panel.
 */
using System.IO;
using NW.GameFacde;
using PELDENOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PreviewTests
    {
        private const string Panel = "Canvas/PreviewPanel(Clone)";

        /// <summary>
        /// As a caller of the procedure API would: the show for the preview and for the playback
        /// after it, then the switch.
        /// </summary>
        private static void OpenPreview()
        {
            Scene.Home();
            // An empty sequence first as well as last: both are left out.
            var show = GlobalTools.JsonDeserialize<UWA_NetData>(File.ReadAllText(Scene.Show).Replace("\":[[", "\":[[],["));
            // Both procedures get their data before the switch, so the playback that follows the
            // preview holds the same show, converted by GlobalVariable.ConvertTo.
            Facde.M_Procedure.GetProcedure<PreviewProcedure>().ReadState = ENUM_ReadState.LOCAL;
            Facde.M_Procedure.GetProcedure<PreviewProcedure>().UWA_Data = show;
            Facde.M_Procedure.GetProcedure<PlayBackProcedure>().ReadState = ENUM_ReadState.LOCAL;
            Facde.M_Procedure.GetProcedure<PlayBackProcedure>().CommandData = GlobalVariable.ConvertTo(show);
            Facde.M_Procedure.SwitchProcedure<PreviewProcedure>();
            // A zero wait lets the switch take effect before callers look up the panel.
            Scene.Run("wait 0");
        }

        [Fact]
        public void PreviewFliesTheShowThenOpensPlayback()
        {
            OpenPreview();
            Assert.Equal("Setting", Scene.Text($"{Panel}/Set"));
            // Three drones, as in the file: the inserted empty sequences add none.
            Assert.Equal(3, GlobalVariable.UWA_EntityArray.Length);
            Assert.Equal(new Vector3(40, 0, 0), Scene.Drone(2).transform.position);

            Scene.Run($"click {Panel}/Preview");
            Scene.Run("wait 3.5");
            Assert.True(Scene.Drone(0).transform.position.y > 100);
            Assert.Equal(new Color(1, 0, 0), Scene.Drone(0).transform.Find("2/colorLight").GetComponent<Light>().color);
            // A second Preview click must not restart the clock, so CurTime read after it still
            // exceeds the value read before it.
            var time = Facde.M_Procedure.GetProcedure<PreviewProcedure>().CurTime;
            Scene.Run($"click {Panel}/Preview");
            Assert.True(Facde.M_Procedure.GetProcedure<PreviewProcedure>().CurTime > time);

            Scene.Run("wait 6");
            Assert.Equal(new Color(0, 0, 1), Scene.Drone(0).transform.Find("2/colorLight").GetComponent<Light>().color);
            // A range rather than an exact count leaves room for where frame boundaries fall over
            // the 9.5 seconds flown so far.
            Assert.InRange(Scene.Drone(0).UWA_RecordDatas.Count, 18, 21);

            // At 21.5 seconds the preview is over: its panel is gone, playback is the current
            // procedure and shows its counter at the start.
            Scene.Run("wait 12");
            Assert.Null(Scene.Find(Panel));
            Assert.Equal("0/20", Scene.Text("Canvas/PlayBackPanel(Clone)/TimeShow"));
            Assert.Same(Facde.M_Procedure.GetProcedure<PlayBackProcedure>(), Facde.M_Procedure.CurrentProcedure);
        }

        [Fact]
        public void SetAndBackFromThePreview()
        {
            OpenPreview();
            Scene.Run($"click {Panel}/Set");
            Assert.NotNull(Scene.Find("Canvas/SetPanel(Clone)"));
            // While the settings panel is open, the player answers the Preview click with a
            // refusal instead of acting on it.
            Assert.StartsWith("refused", Scene.Run($"click {Panel}/Preview"));
            Scene.Run("click Canvas/SetPanel(Clone)/Close");

            Scene.Run($"click {Panel}/Preview");
            // Back is clicked while a preview is running, so leaving must also clear the entity
            // state.
            Scene.Run($"click {Panel}/Back");
            Assert.Null(Scene.Find(Panel));
            Assert.NotNull(Scene.Find("Canvas/StartPanel(Clone)"));
            Assert.Equal(ENUM_UWAEntityState.NULL, GlobalVariable.UWA_EntityState);
        }
    }
}
