using System;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ComponentTests
    {
        [Fact]
        public void EventTestPrintsItsObjectEachFrame()
        {
            Scene.Run("add EventTester EventTest");
            // With no object set yet, the line the tester prints after one frame ends in Null.
            Assert.EndsWith("Null\n", Scene.Run("wait 0"));
            var tester = Scene.Find("EventTester").GetComponent<EventTest>();
            tester.obj = Scene.Find("Sun");
            var lines = Scene.Run("wait 0.1").Split('\n');
            // The object's text is expected exactly six times over the 0.1 second wait, one line
            // for each frame the wait runs.
            Assert.Equal(6, lines.Count(line => line == tester.obj.ToString()));
            tester.gameObject.SetActive(false);
        }

        [Fact]
        public void DialogTestOpenLogsThePickedPathAndTitle()
        {
            Scene.Run("add DialogTester DialogTest");
            Scene.Pick(Scene.Show);
            // Opening logs the picked path, then the file title, each on its own line.
            Assert.Equal($"{Scene.Show}\nshow.json\n", Scene.Run("click Open"));
            Scene.Pick(null);
            // A cancelled pick, given as null, logs nothing at all.
            Assert.Equal("", Scene.Run("click Open"));
            Scene.Find("DialogTester").SetActive(false);
        }

        [Fact]
        public void LocalDialogSaveAnswersWithThePick()
        {
            // The file and title buffers are 256 and 64 characters long and match their max
            // fields; structSize is then filled from the marshalled size of the struct before the
            // call.
            var ofn = new OpenFileName { file = new string(new char[256]), maxFile = 256, fileTitle = new string(new char[64]), maxFileTitle = 64 };
            ofn.structSize = Marshal.SizeOf(ofn);
            Scene.Pick("/tmp/new show.json");
            // The call is expected to copy the pick into both the full path and the title.
            Assert.True(LocalDialog.GetSFN(ofn));
            Assert.Equal("/tmp/new show.json", ofn.file);
            Assert.Equal("new show.json", ofn.fileTitle);
            Scene.Pick(null);
            Assert.False(LocalDialog.GetSFN(ofn));
        }

        [Fact]
        public void CameraDepthIsTurnedOnOnlyWhereNoModeIsSet()
        {
            // The main camera, which has no mode of its own, is expected to have Depth turned on.
            Assert.Equal(DepthTextureMode.Depth, Camera.main.depthTextureMode);
            var go = new GameObject("Second Camera");
            go.AddComponent<Camera>().depthTextureMode = DepthTextureMode.DepthNormals;
            go.AddComponent<EnableCameraDepthInForward>();
            Scene.Run("wait 0");
            // A camera whose mode is already set keeps DepthNormals after a frame with the
            // component added.
            Assert.Equal(DepthTextureMode.DepthNormals, go.GetComponent<Camera>().depthTextureMode);
            go.SetActive(false);
        }

        [Fact]
        public void BezierValueFollowsDeCasteljau()
        {
            var points = new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(4, 4, 0) };
            // De Casteljau at t = 0.5: (0,0,0)–(2,0,0) gives (1,0,0), (2,0,0)–(4,4,0) gives
            // (3,2,0), and their midpoint is (2,1,0).
            Assert.Equal(new Vector3(2, 1, 0), MathTools.BezierValue(0.5f, points));
            Assert.Equal(new Vector3(4, 4, 0), MathTools.BezierValue(1, points));
            // A single point comes back unchanged for any t, while an empty array throws.
            Assert.Equal(new Vector3(3, 5, 7), MathTools.BezierValue(0.3f, new[] { new Vector3(3, 5, 7) }));
            Assert.Throws<ArgumentOutOfRangeException>(() => MathTools.BezierValue(0.5f, new Vector3[0]));
        }
    }
}
