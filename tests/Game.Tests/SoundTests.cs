/*
 * Tests the sound settings panel and the animation-event sound player against AudioController and
 * PlayerPrefs. J28 saves a BGM volume of 0.5 before the build. It then builds the SoundControl and
 * reads its canvas and three sliders by private field name. It also attaches a UGUIVolumeContents,
 * with soundtype 0 to 2, to each of three separate sliders. It checks the loaded values, the show
 * and hide events, how slider changes reach the global and category volumes, and what Hide saves.
 * J29 drives SoundPlay with SendMessage calls and checks the play, stop and fade timing.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SoundTests : EngineTest
    {
        /// <summary>
        /// The slider sits on its own new GameObject, outside the SoundControl hierarchy, so it
        /// only affects the UGUIVolumeContents added to it.
        /// </summary>
        static Slider NewSlider(string name) => new GameObject(name).AddComponent<Slider>();

        [Fact]
        public void J28_SoundVolume()
        {
            // This must come before the build so the load step reads 0.5. SE has no saved key, and
            // the test expects it to come up at full volume (1).
            PlayerPrefs.SetFloat("bgm_volume", 0.5f);
            SoundControl sc = null;
            Canvas canvas = null;
            Slider global = null, bgm = null, se = null;
            // The array is filled inside the build callback so the assertions that run after the
            // callback can still reach each contents.
            var contents = new UGUIVolumeContents[3];
            UnityHost.Build(() =>
            {
                sc = TitleScenes.BuildSoundControl();
                // The fields are read by their private names, so renaming "self", "global", "bgm"
                // or "se" in SoundControl breaks this test.
                canvas = UnityHost.GetField<Canvas>(sc, "self");
                global = UnityHost.GetField<Slider>(sc, "global");
                bgm = UnityHost.GetField<Slider>(sc, "bgm");
                se = UnityHost.GetField<Slider>(sc, "se");
                for (int i = 0; i < 3; i++)
                {
                    var slider = NewSlider("volume" + i);
                    var c = contents[i] = slider.gameObject.AddComponent<UGUIVolumeContents>();
                    // The index gives the type: 0 is GLOBAL, 1 is BGM and 2 is SE, as the later
                    // volume assertions show.
                    UnityHost.SetField(c, "soundtype", i);
                    UnityHost.SetField(c, "volume", slider);
                    // The lambda captures the per-iteration local c, so each slider's change calls
                    // only its own contents.
                    slider.onValueChanged.AddPersistentListener(_ => c.OnChanged());
                }
            });

            // Awake/Init: the saved volumes are set on the audio and the sliders.
            Assert.Equal(1f, AudioController.GetGlobalVolume());
            Assert.Equal(0.5f, AudioController.GetCategoryVolume("BGM"));
            Assert.Equal(0.5f, bgm.value);
            Assert.Equal(1f, se.value);

            // The handle is kept so that, after Hide, the volume of the playing track can be
            // compared with the BGM category value.
            var music = AudioController.PlayMusic("bgm_stage");
            int shown = 0, hidden = 0;
            // The counters show that each event fires exactly once per Show or Hide call.
            sc.OnShow += () => shown++;
            sc.OnHide += () => hidden++;
            sc.Show();
            Assert.True(canvas.enabled);
            Assert.Equal(1, shown);

            global.value = 0.8f;
            bgm.value = 0.25f;
            se.value = 0.3f;
            Assert.Equal(0.8f, AudioController.GetGlobalVolume());
            Assert.Equal(0.25f, AudioController.GetCategoryVolume("BGM"));
            Assert.Equal(0.3f, AudioController.GetCategoryVolume("SE"));
            // One SE slider drives both the "SE" and "StageSE" categories, so both read 0.3.
            Assert.Equal(0.3f, AudioController.GetCategoryVolume("StageSE"));

            sc.Hide();
            Assert.False(canvas.enabled);
            Assert.Equal(1, hidden);
            Assert.Equal(0.25f, music.volume);
            Assert.Equal(0.8f, PlayerPrefs.GetFloat("global_volume"));
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("bgm_volume"));
            Assert.Equal(0.3f, PlayerPrefs.GetFloat("se_volume"));
            // Played records sounds in order. The music comes first, then exactly two "btn" plays;
            // any other sound from Show, the slider changes or Hide would fail this check.
            Assert.Equal(new[] { "bgm_stage", "btn", "btn" }, AudioController.Played);

            // UGUIVolumeContents: GLOBAL, BGM, SE each set their volume and save it.
            contents[0].Volume = 0.1f;
            // No Hide runs between these setters and the PlayerPrefs checks below, so the setter
            // path must save on its own.
            contents[1].Volume = 0.2f;
            contents[2].Volume = 0.4f;
            Assert.Equal(0.1f, AudioController.GetGlobalVolume());
            Assert.Equal(0.2f, AudioController.GetCategoryVolume("BGM"));
            // For type 2 only the "StageSE" category is checked here.
            Assert.Equal(0.4f, AudioController.GetCategoryVolume("StageSE"));
            Assert.Equal(0.1f, PlayerPrefs.GetFloat("global_volume"));
            Assert.Equal(0.2f, PlayerPrefs.GetFloat("bgm_volume"));
            Assert.Equal(0.4f, PlayerPrefs.GetFloat("se_volume"));
        }

        [Fact]
        public void J29_SoundPlay()
        {
            SoundPlay sp = null;
            // SoundPlay needs no fields set; all of its input comes through the message arguments.
            UnityHost.Build(() => sp = new GameObject("anim").AddComponent<SoundPlay>());
            var go = sp.gameObject;

            // As animation events would send them.
            UnityHost.SendMessage(go, "Play", "door_open");
            Assert.True(AudioController.IsPlaying("door_open"));
            UnityHost.SendMessage(go, "Stop", "door_open");
            Assert.False(AudioController.IsPlaying("door_open"));

            UnityHost.SendMessage(go, "Play", "creak");
            // The extra 0.5 argument makes this a timed stop, so the clip is still playing
            // immediately afterwards.
            UnityHost.SendMessage(go, "Stop", "creak", 0.5f);
            Assert.True(AudioController.IsPlaying("creak"));

            UnityHost.SendMessage(go, "PlayMusic", "bgm_stage");
            Assert.Equal("bgm_stage", AudioController.GetCurrentMusic().audioID);
            UnityHost.SendMessage(go, "StopMusic", 0.5f);
            Assert.NotNull(AudioController.GetCurrentMusic());
            // Running 0.6 s of frames passes the 0.5 s timed stops for both the music and "creak".
            UnityHost.Run(0.6f);
            Assert.Null(AudioController.GetCurrentMusic());
            Assert.False(AudioController.IsPlaying("creak"));
            // Played lists only starts, in order. Stop and StopMusic add nothing.
            Assert.Equal(new[] { "door_open", "creak", "bgm_stage" }, AudioController.Played);
        }
    }
}
