// The start: does the host's part (boots the stand-in engine, loads the first scene) and plays frames.
using System;
using UnityEngine;

UnityHost.Reset();
UnityHost.Boot("Home");
UnityHost.Run(3f);
foreach (var line in UnityHost.Log) Console.WriteLine(line);
Console.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
