/*
 * Checks SaveDataUtility's key/value saving, with one file per scene, and SaveDataToObj's
 * per-object state. It follows the data from first defaults through flushing to disk, reloading,
 * deleting and resetting. The utility holds its data in statics, so the constructor clears them by
 * reflection before each test. The test builds Stage03 with a door object whose starting values
 * are set by field. It then alternates setting values, Save, Flush, Load and DataSet, so each step
 * depends on what earlier steps left in memory and on disk.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using EscapeSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SaveDataTests : EngineTest
    {
        public SaveDataTests()
        {
            // SaveDataUtility keeps its data, its changed files, its folder and its load flag in statics.
            ClearSaveData();
        }

        /// <summary>
        /// The fields savedatas, updatefiles and _path and the property IsLoad are found by name;
        /// if one is renamed, GetField or GetProperty returns null and this reset throws a
        /// NullReferenceException.
        /// </summary>
        static void ClearSaveData()
        {
            var type = typeof(SaveDataUtility);
            var flags = BindingFlags.Static | BindingFlags.NonPublic;
            ((IDictionary)type.GetField("savedatas", flags).GetValue(null)).Clear();
            ((IList)type.GetField("updatefiles", flags).GetValue(null)).Clear();
            // _path goes back to null and IsLoad to false, so the utility starts as though nothing
            // had been loaded.
            type.GetField("_path", flags).SetValue(null, null);
            type.GetProperty("IsLoad").SetValue(null, false);
        }

        [Fact]
        public void J30_SaveData()
        {
            // Counts Stage03 builds: the camera fade is made only on the first, and the init
            // button's reload shows up as loads reaching 2.
            int loads = 0;
            SpriteRenderer door = null;
            SaveDataToObj saved = null;
            SaveDataInit initbtn = null;
            UnityHost.RegisterScene("Stage03", () =>
            {
                if (++loads == 1) TitleScenes.BuildCameraFade();
                var go = new GameObject("Door");
                door = go.AddComponent<SpriteRenderer>();
                saved = go.AddComponent<SaveDataToObj>();
                UnityHost.SetField(saved, "uni2d", door);
                UnityHost.SetField(saved, "coll2d", go.AddComponent<BoxCollider2D>());
                UnityHost.SetField(saved, "instanceid", "door");
                // initinfo is the door's starting state, which DataSet applies when nothing is
                // saved and DataInit restores.
                var info = UnityHost.GetField<object>(saved, "initinfo");
                UnityHost.SetField(info, "isenable", true);
                UnityHost.SetField(info, "position", new Vector3(1, 2, 0));
                UnityHost.SetField(info, "scale", Vector3.one);
                UnityHost.SetField(info, "color", Color.green);
                initbtn = new GameObject("InitButton").AddComponent<SaveDataInit>();
            });
            UnityHost.Boot("Stage03");
            UnityHost.Step();

            // Nothing saved yet: the object takes its starting values.
            saved.DataSet();
            Assert.True(door.enabled);
            Assert.Equal(new Vector3(1, 2, 0), door.transform.localPosition);
            Assert.Equal(Color.green, door.color);

            // A device with decimal commas: vectors and colours still read back.
            var culture = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            SaveDataUtility.SetBool("flag", true);
            SaveDataUtility.SetInt("count", 3);
            SaveDataUtility.SetFloat("speed", 1.5f);
            SaveDataUtility.SetString("name", "key");
            SaveDataUtility.SetString("note", "two\nlines");
            SaveDataUtility.SetVector3("point", new Vector3(1, 2.5f, 0));
            SaveDataUtility.SetColor("tint", Color.red);
            // This overload writes into Stage01.sav; the two-argument setters and the door's Save
            // go to the active scene's Stage03.sav.
            SaveDataUtility.SetInt("Stage01", "other", 7);
            door.enabled = false;
            door.transform.localPosition = new Vector3(5, 6, 0);
            door.transform.localRotation = Quaternion.Euler(0, 0, 90);
            saved.Save();
            // Save only records the door's state; Flush writes the changed files to
            // persistentDataPath/savedata as one .sav per scene, with entries written as
            // key→value.
            SaveDataUtility.Flush();
            string folder = Path.Combine(Application.persistentDataPath, "savedata");
            Assert.Contains("door_enable→False", File.ReadAllText(Path.Combine(folder, "Stage03.sav")));
            Assert.Contains("other→7", File.ReadAllText(Path.Combine(folder, "Stage01.sav")));

            // Unflushed changes are lost to Load, which reads the files back.
            SaveDataUtility.SetInt("count", 99);
            door.enabled = true;
            door.transform.localPosition = Vector3.zero;
            // Load rereads the files and drops the unflushed count of 99, so count is back to 3
            // and DataSet restores the saved door, its 90 degree turn included.
            SaveDataUtility.Load();
            saved.DataSet();
            Assert.False(door.enabled);
            Assert.Equal(new Vector3(5, 6, 0), door.transform.localPosition);
            Assert.Equal(90f, door.transform.localEulerAngles.z, 3);
            Assert.Equal(3, SaveDataUtility.GetInt("count"));
            Assert.Equal(1.5f, SaveDataUtility.GetFloat("speed"));
            Assert.Equal("key", SaveDataUtility.GetString("name", null));
            Assert.Equal("two\nlines", SaveDataUtility.GetString("note", null));
            Assert.Equal(new Vector3(1, 2.5f, 0), SaveDataUtility.GetVector3("point"));
            Assert.Equal(Color.red, SaveDataUtility.GetColor("tint"));
            Assert.Equal(7, SaveDataUtility.GetInt("Stage01", "other"));
            // With flag saved true and door_enable false, the result turns on the first argument:
            // false gives true and true gives false.
            Assert.True(SaveDataUtility.GetBool(false, "flag", "door_enable"));
            Assert.False(SaveDataUtility.GetBool(true, "flag", "door_enable"));
            // The culture is put back before the next Flush, so the deletion below is written
            // under the usual format.
            CultureInfo.CurrentCulture = culture;
            SaveDataUtility.Flush();
            // Delete returns true here because count existed.
            Assert.True(SaveDataUtility.Delete("count"));
            SaveDataUtility.Flush(); // the deleted key leaves the file
            Assert.DoesNotContain("count→", File.ReadAllText(Path.Combine(folder, "Stage03.sav")));
            // With count gone, GetInt falls back to the given default of -1.
            Assert.Equal(-1, SaveDataUtility.GetInt("count", -1));

            // DataInit puts the door back to initinfo: enabled at (1, 2, 0).
            saved.DataInit();
            Assert.True(door.enabled);
            Assert.Equal(new Vector3(1, 2, 0), door.transform.localPosition);

            // The wired init button deletes the stage's data and reloads the stage; a later Flush still works.
            initbtn.OnInitBtn();
            Assert.False(File.Exists(Path.Combine(folder, "Stage03.sav")));
            SaveDataUtility.Flush();
            // The reload builds Stage03 a second time, so loads reaches 2; the wait also requires
            // the fade to have ended.
            Assert.True(UnityHost.RunUntil(() => loads == 2 && !CameraFade.IsActive, 5f));
            Assert.Equal("Stage03", SceneManager.GetActiveScene().name);
            // Stage03's keys are gone while Stage01's other key remains, so the init button clears
            // only the active stage.
            Assert.False(SaveDataUtility.HasKey("flag"));
            Assert.Equal(7, SaveDataUtility.GetInt("Stage01", "other"));

            SaveDataUtility.SetInt("count", 1);
            // InitData after setting count leaves no save file at all once flushed.
            SaveDataUtility.InitData();
            SaveDataUtility.Flush();
            Assert.Empty(SaveDataUtility.GetFileNames());
        }
    }
}
