/*
 * Checks that the remote settings XML updates ActData values, and that a second check within a
 * minute of the last fetch does not fetch. It also checks that a missing file leaves the values as
 * they were. Each test starts a game server on a folder under Dir and points GAME_SERVER_URL at
 * it, and Dispose stops the server and clears the variable. Serve writes the XML the server
 * returns, and Load runs LoadXmlUtility.ILoad to its end.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Act;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : EngineTest
    {
        readonly GameServerStub server = new GameServerStub();
        readonly string folder;

        public SettingsTests()
        {
            // The folder is created before the server starts serving from it.
            folder = Directory.CreateDirectory(Path.Combine(Dir, "server")).FullName;
            server.Start(folder);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        }

        public override void Dispose()
        {
            server.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            base.Dispose();
        }

        /// <summary>
        /// Writes init_and.php with a review URL and a game block holding the given clearanima and
        /// a show rate of 80; it has no fadetime entry.
        /// </summary>
        void Serve(string clearanima) => File.WriteAllText(Path.Combine(folder, "init_and.php"),
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<settings><reviewurl>market://details?id=test</reviewurl>" +
            "<game><clearanima>" + clearanima + "</clearanima><stselect_showrate>80</stselect_showrate></game></settings>");

        /// <summary>
        /// ILoad is a coroutine, so it is wrapped in one that sets done after it completes, and
        /// frames are run for up to 20 s until then.
        /// </summary>
        static void Load(bool ischeck)
        {
            bool done = false;
            CoroutineCommon.Start(Run());
            Assert.True(UnityHost.RunUntil(() => done, 20f));
            IEnumerator Run()
            {
                yield return LoadXmlUtility.ILoad(ischeck);
                done = true;
            }
        }

        [Fact]
        public void J31_RemoteSettings()
        {
            // Before any load clearanima reads on.
            Assert.Equal("on", ActData.GetString("clearanima"));
            Serve("off");
            Load(true);
            Assert.Equal("off", ActData.GetString("clearanima"));
            Assert.Equal(80, ActData.GetInt("stselect_showrate"));
            Assert.Equal("market://details?id=test", ActData.GetString("reviewurl"));
            // A key the XML lacks keeps its value, with a warning.
            Assert.Equal("0.5,2", ActData.GetString("fadetime"));
            Assert.Contains(UnityHost.Log, l => l.Contains("SetValue Err!!!") && l.Contains("settings/game/fadetime"));
            // An unknown key returns the given default, or an empty string when none is given.
            Assert.Equal(5, ActData.GetInt("none", 5));
            Assert.Equal(string.Empty, ActData.GetString("none"));

            // Checked again within the minute: not fetched.
            Serve("on");
            Load(true);
            Assert.Equal("off", ActData.GetString("clearanima"));

            // A minute later it is fetched.
            PlayerPrefs.SetString("getSettingXmlTime", DateTime.Now.AddMinutes(-2).ToString());
            Load(true);
            Assert.Equal("on", ActData.GetString("clearanima"));
            Assert.True(DateTime.Parse(PlayerPrefs.GetString("getSettingXmlTime")) > DateTime.Now.AddMinutes(-1));

            // Nothing served (the loader's own log is muted): the values stay.
            File.Delete(Path.Combine(folder, "init_and.php"));
            Load(false);
            Assert.Equal("on", ActData.GetString("clearanima"));
        }
    }
}
