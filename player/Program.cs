// The start: does the host's part (the server stand-in, the title's scenes), boots to "Home" and plays frames to the title.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The server is started before anything boots and its Url is put into GAME_SERVER_URL, so
// ServerExamination.BaseURL resolves to it instead of Constans.baseurl for every request the title
// makes.
var server = new GameServer.GameServerStub();
server.Start(Directory.CreateTempSubdirectory("game-server").FullName);
Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);

UnityHost.Reset();
TitleScenes.Register();
UnityHost.Boot("Home");
// RunUntil plays frames until the camera fade has ended and the "title" music plays, or until its
// 10f limit; reached says which, and the report below is printed either way.
bool reached = UnityHost.RunUntil(() => !CameraFade.IsActive && AudioController.IsPlaying("title"), 10f);

Console.WriteLine("log (" + UnityHost.Log.Count + " lines):");
foreach (var line in UnityHost.Log) Console.WriteLine("  " + line);
Console.WriteLine("music: " + AudioController.GetCurrentMusic()?.audioID + (AudioController.IsPlaying("title") ? " (playing)" : ""));
Console.WriteLine("sounds: " + string.Join(", ", AudioController.Played));
Console.WriteLine("ads: " + string.Join(", ", AdManager.History));
Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
Console.WriteLine("fade: " + (CameraFade.IsActive ? "running" : "done"));
Console.WriteLine((reached ? "title reached at " : "title not reached by ") + Time.time.ToString("0.00") + " s");
server.Stop();
