using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using NW.GameFacde;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The one engine world of this test run: the scene as the player builds it, driven with the
    /// player's commands.
    /// </summary>
    public static class Scene
    {
        public static readonly string Show = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../examples/show.json"));
        private static readonly StringWriter Log = new StringWriter();

        static Scene()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), $"prefs-{Guid.NewGuid()}.json"));
            Console.SetOut(Log);
            Console.SetError(Log);
            EngineHost.RealTime = false;
            Player.Host.Start();
        }

        /// <summary>
        /// Runs the command as typed in the player and gives what was printed since the last
        /// command.
        /// </summary>
        public static string Run(string command)
        {
            Player.Host.Run(command);
            var output = Log.ToString();
            Log.GetStringBuilder().Clear();
            return output;
        }

        public static GameObject Find(string path) => GameObject.Find(path);

        public static string Text(string path) => Find(path).GetComponentInChildren<Text>().text;

        public static UWAEntity Drone(int index) => GlobalVariable.UWA_EntityArray[index].GetComponent<UWAEntity>();

        /// <summary>
        /// Back to the start panel, with nothing playing.
        /// </summary>
        public static void Home()
        {
            Run("wait 0");
            foreach (UIPanelType type in Enum.GetValues(typeof(UIPanelType)))
            {
                // Bounded: a panel whose OnEnter threw is shown but was never pushed.
                for (var i = 0; i < 5 && GameObject.Find($"Canvas/{type}(Clone)") != null; i++)
                    Facde.M_UI.PopPanel();
            }
            Facde.M_Procedure.SwitchProcedure<StartProcedure>();
            GlobalVariable.UWA_EntityState = ENUM_UWAEntityState.NULL;
            Time.timeScale = 1;
            Run("wait 0");
        }

        /// <summary>
        /// The file the dialog stand-in answers with; null cancels.
        /// </summary>
        public static void Pick(string path)
        {
            if (path == null)
                unsetenv("COMDLG32_FILE");
            else
                setenv("COMDLG32_FILE", path, 1);
        }

        /// <summary>
        /// Runs the player as a program with those commands on its standard input.
        /// </summary>
        public static (int code, string output) RunPlayer(string prefs, params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            start.Environment["PLAYERPREFS_PATH"] = prefs;
            using var process = Process.Start(start);
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEndAsync();
            Assert.True(process.WaitForExit(60000));
            return (process.ExitCode, output.Result);
        }

        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        [DllImport("libc")]
        private static extern int unsetenv(string name);
    }
}
