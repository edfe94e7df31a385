/*
 * Plays the controller's part with a TcpListener on loopback port 20191: the player connects when
 * Connect is clicked, receives the example show as a single line and opens playback. Connecting
 * again after Back keeps the same socket. A connect with no answer must give the start panel its
 * input back, and a player that quits must close the socket and exit cleanly.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using NW.GameFacde;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A listener of the test's own on the controller's port stands in for the controller.
    /// </summary>
    public class NetworkTests
    {
        private const string Connect = "click Canvas/StartPanel(Clone)/Connect";
        /// <summary>
        /// The show file with its newlines removed and one added at the end, so it is sent as a
        /// single line.
        /// </summary>
        private static readonly string Message = File.ReadAllText(Scene.Show).Replace("\n", "") + "\n";

        private static void Send(Socket controller) => controller.Send(Encoding.UTF8.GetBytes(Message));

        /// <summary>
        /// Gives null while the playback panel is not open.
        /// </summary>
        private static string TimeShow() => Scene.Find("Canvas/PlayBackPanel(Clone)/TimeShow")?.GetComponent<UnityEngine.UI.Text>().text;

        [Fact]
        public void ConnectPlaysTheShowsTheControllerSends()
        {
            Scene.Home();
            var listener = new TcpListener(IPAddress.Loopback, 20191);
            listener.Start();
            // Real time is on only inside this test; the finally block turns it off, disconnects
            // and stops the listener even when an assert fails.
            EngineHost.RealTime = true;
            try
            {
                Scene.Run(Connect);
                using var controller = listener.AcceptSocket();
                Scene.Run("wait 0.2");
                Assert.True(Facde.M_Network.IsConnect);
                // Connected, but with no show sent yet there is no playback panel.
                Assert.Null(TimeShow());
                Send(controller);
                Scene.Run("wait 1.5");
                // Once the show arrives, playback opens at 0 of 20 with three drones.
                Assert.Equal("0/20", TimeShow());
                Assert.Equal(3, GlobalVariable.UWA_EntityArray.Length);

                Scene.Run("click Canvas/PlayBackPanel(Clone)/Back");
                // After Back, Connect reuses the open socket: the start panel goes at once, and
                // the second show is sent on the same accepted connection.
                Scene.Run(Connect);
                Assert.Null(Scene.Find("Canvas/StartPanel(Clone)"));
                Assert.Null(TimeShow());
                Send(controller);
                Scene.Run("wait 1.5");
                Assert.Equal("0/20", TimeShow());
            }
            finally
            {
                EngineHost.RealTime = false;
                Facde.M_Network.DisconnectServer();
                listener.Stop();
            }
        }

        [Fact]
        public void AFailedConnectGivesTheStartPanelItsClicksBack()
        {
            Scene.Home();
            var group = Scene.Find("Canvas/StartPanel(Clone)").GetComponent<CanvasGroup>();
            // Invoking onClick directly starts the connect, and the panel stops taking raycasts
            // while it runs.
            Scene.Find("Canvas/StartPanel(Clone)/Connect").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.False(group.blocksRaycasts);
            // Waits up to 5 seconds, in steps of 0.1, for raycasts to come back after the connect
            // fails.
            for (var i = 0; i < 50 && !group.blocksRaycasts; i++)
                Scene.Run("wait 0.1");
            Assert.True(group.blocksRaycasts);
            Assert.False(Facde.M_Network.IsConnect);
        }

        [Fact]
        public void QuitClosesTheConnectionBeforeThePlayerEnds()
        {
            var listener = new TcpListener(IPAddress.Loopback, 20191);
            listener.Start();
            try
            {
                var prefs = Path.GetTempFileName();
                // The player runs on a thread-pool task with its own temp prefs file and this list
                // of commands, while the test accepts its connection.
                var player = System.Threading.Tasks.Task.Run(() =>
                    Scene.RunPlayer(prefs, Connect, "wait 2", "click Canvas/PlayBackPanel(Clone)/Back",
                        "click Canvas/StartPanel(Clone)/Quit", "wait 5"));
                using var controller = listener.AcceptSocket();
                Send(controller);
                controller.ReceiveTimeout = 20000;
                // Receive gives 0 when the player has closed the socket; the 20 second timeout
                // bounds the wait.
                Assert.Equal(0, controller.Receive(new byte[16]));
                // The player must exit with code 0 and log no refused connection.
                Assert.Equal(0, player.Result.code);
                Assert.DoesNotContain("refused", player.Result.output);
                File.Delete(prefs);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
