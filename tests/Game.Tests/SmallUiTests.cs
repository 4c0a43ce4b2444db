/*
 * Builds small scenes by hand for the game's standalone UI helpers, wiring each component's fields
 * by name. It drives them through the host's frames, simulated touches and clock. Finger places
 * one touch at the screen centre for a single frame, and Tap is a press followed by a release.
 * UICam supplies the camera those touches go through. Several tests change the static Android
 * device values, so Dispose puts them back to battery 100, API level 28 and no clipboard text for
 * later tests.
 */
using System;
using System.Collections.Generic;
using EscapeSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SmallUiTests : EngineTest
    {
        // The device stand-in is static: put it back for the next test.
        public override void Dispose()
        {
            AndroidDevice.BatteryLevel = 100;
            AndroidDevice.SdkInt = 28;
            AndroidDevice.Clipboard = null;
            base.Dispose();
        }

        // The UI camera (NGUI's UICamera on it) looking at the origin.
        static void UICam() => Make<Camera>("uicamera").gameObject.AddComponent<UICamera>().transform.position = new Vector3(0f, 0f, -10f);

        // A finger at the middle of the screen (the origin, through the UI camera) for a frame.
        static void Finger(TouchPhase phase)
        {
            Input.SetTouches(new Touch(new Vector2(640f, 360f), phase));
            // Each call holds the touch for exactly one Step, so Began and Ended reach the
            // components on separate frames.
            UnityHost.Step();
        }

        static void Tap()
        {
            Finger(TouchPhase.Began);
            Finger(TouchPhase.Ended);
        }

        [Fact]
        public void J62_ShowHideSwitches()
        {
            ActiveSwitch objswitch = null, spriteswitch = null;
            GameObject target = null, android = null, ios = null, shown = null, hidden = null;
            SpriteRenderer sprite = null;
            UnityHost.Build(() =>
            {
                target = new GameObject("target");
                sprite = Make<SpriteRenderer>("sprite");
                objswitch = Make<ActiveSwitch>("objswitch");
                // objswitch acts on a GameObject's active state; spriteswitch, with objtype 1,
                // acts on a SpriteRenderer's enabled flag instead.
                UnityHost.SetField(objswitch, "obj", target);
                spriteswitch = Make<ActiveSwitch>("spriteswitch");
                UnityHost.SetField(spriteswitch, "objtype", 1);
                UnityHost.SetField(spriteswitch, "sprite", sprite);
                android = Make<DeviceObjActive>("android").gameObject;
                // DeviceObjActive controls its own object by device, while DeviceObjectActive
                // controls a separate obj, with ALL meaning every device.
                UnityHost.SetField(android.GetComponent<DeviceObjActive>(), "device", DeviceObjActive.Device.Android);
                ios = Make<DeviceObjActive>("ios").gameObject;
                UnityHost.SetField(ios.GetComponent<DeviceObjActive>(), "device", DeviceObjActive.Device.iOS);
                shown = new GameObject("shown");
                hidden = new GameObject("hidden");
                var all = Make<DeviceObjectActive>("all");
                UnityHost.SetField(all, "device", DeviceObjectActive.Device.ALL);
                UnityHost.SetField(all, "obj", shown);
                var i = Make<DeviceObjectActive>("i");
                UnityHost.SetField(i, "device", DeviceObjectActive.Device.iOS);
                UnityHost.SetField(i, "obj", hidden);
            });

            // OnSwitch flips the current state, while OnActive and OnInActive set it outright.
            objswitch.OnSwitch();
            Assert.False(target.activeSelf);
            objswitch.OnActive();
            Assert.True(target.IsActive());
            spriteswitch.OnSwitch();
            Assert.False(sprite.enabled);
            spriteswitch.OnActive();
            Assert.True(sprite.enabled);
            spriteswitch.OnInActive();
            Assert.False(sprite.enabled);

            // GameObjInActive deactivates the whole object of the component it is given, not only
            // the renderer.
            new GameObject("runner").AddComponent<GameObjInActive>().Execute(sprite);
            Assert.False(sprite.gameObject.activeSelf);

            // The device parts follow the Android device the game runs on.
            Assert.True(android.activeSelf);
            Assert.False(ios.activeSelf);
            Assert.True(shown.activeSelf);
            Assert.False(hidden.activeSelf);

            var buttons = new GameObject("buttons").AddComponent<UIButtonActive>();
            buttons.InActive(target);
            Assert.False(target.activeSelf);
            buttons.Active(target);
            Assert.True(target.activeSelf);
            // IsActive with an argument sets the active state, and without one reads it.
            target.IsActive(false);
            Assert.False(target.IsActive());
        }

        [Fact]
        public void J66_StatusBar()
        {
            UI.UIStatus status = null;
            UILabel time = null, battery = null;
            UI2DSprite bar = null;
            // Set before the scene is built, so the first read already sees 40.
            AndroidDevice.BatteryLevel = 40;
            UnityHost.Build(() =>
            {
                status = Make<UI.UIStatus>("status");
                var uitime = Make<UI.UITime>("time", status.transform);
                time = uitime.gameObject.AddComponent<UILabel>();
                UnityHost.SetField(uitime, "timelabel", time);
                var uibattery = Make<UI.UIBattery>("battery", status.transform);
                battery = uibattery.gameObject.AddComponent<UILabel>();
                bar = Make<UI2DSprite>("bar", uibattery.transform);
                UnityHost.SetField(uibattery, "batterylabel", battery);
                UnityHost.SetField(uibattery, "batterylevel", bar);
                UnityHost.SetField(status, "uitime", uitime);
                UnityHost.SetField(status, "uibattery", uibattery);
            });
            // The time is sampled before and after the frame because the minute may change between
            // them; either string is accepted.
            var before = DateTime.Now.ToShortTimeString();
            UnityHost.Step();
            Assert.Contains(time.text, new[] { before, DateTime.Now.ToShortTimeString() });
            Assert.Equal(time.text, status.GetTime());
            Assert.Equal("40", battery.text);
            // At 40 the bar is yellow and filled to 0.4, and GetBatteryLevel returns true for 40
            // with the bounds 30 and 50.
            Assert.Equal(Color.yellow, bar.color);
            Assert.Equal(0.4f, bar.fillAmount);
            Assert.True(status.GetBatteryLevel(30, 50));

            // The level is read again every 180 s.
            AndroidDevice.BatteryLevel = 20;
            // 10 s in the label still reads 40; by 185 s the 180 s read has taken place and 20
            // shows in red, and another 185 s picks up 50 and turns the bar green.
            UnityHost.Run(10f);
            Assert.Equal("40", battery.text);
            UnityHost.Run(175f);
            Assert.Equal("20", battery.text);
            Assert.Equal(Color.red, bar.color);
            AndroidDevice.BatteryLevel = 50;
            UnityHost.Run(185f);
            Assert.Equal(Color.green, bar.color);
        }

        [Fact]
        public void J67_LogConsole()
        {
            LogMessage console = null;
            Text label = null;
            Camera viewcamera = null;
            UnityHost.Build(() =>
            {
                console = Make<LogMessage>("LogMessage");
                label = Make<Text>("log", console.transform);
                label.gameObject.AddComponent<ContentSizeFitter>();
                viewcamera = Make<Camera>("logcamera", console.transform);
                UnityHost.SetField(console, "loglabel", label);
                UnityHost.SetField(console, "viewcamera", viewcamera);
            });
            // The log view's camera starts inactive.
            Assert.False(viewcamera.gameObject.activeSelf);

            Debug.Log("hello");
            Debug.Log("");
            Debug.LogWarning("low fps");
            Debug.LogError("broken");
            // Splits the label on the platform newline and drops empty entries.
            string[] Lines() => label.text.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            // Each level is wrapped in a colour tag: white for logs, yellow for warnings, red for
            // errors.
            Assert.Equal(new[] { "<color=white>hello</color>", "<color=yellow>low fps</color>", "<color=red>broken</color>" }, Lines());

            // Each On button toggles one level: warnings off, then logs and errors off leaves
            // nothing, then warnings back on shows only that line.
            console.OnLogWarning();
            Assert.Equal(new[] { "<color=white>hello</color>", "<color=red>broken</color>" }, Lines());
            console.OnLog();
            console.OnLogErr();
            Assert.Empty(Lines());
            console.OnLogWarning();
            Assert.Equal(new[] { "<color=yellow>low fps</color>" }, Lines());

            UnityHost.Call(console, "LogShowSwitch");   // the wired show button
            Assert.True(viewcamera.gameObject.activeSelf);
            UnityHost.Call(console, "LogShowSwitch");
            Assert.False(viewcamera.gameObject.activeSelf);
        }

        [Fact]
        public void J68_Clipboard()
        {
            // At API level 28 the text reaches the device clipboard and reads back, and the API
            // level the helper used is logged.
            ClipBoardHelper.ClipBoard = "ABC123";
            Assert.Equal("ABC123", AndroidDevice.Clipboard);
            Assert.Equal("ABC123", ClipBoardHelper.ClipBoard);
            Assert.Contains("Log: apilevel->28", UnityHost.Log);

            // Below API 11 the text is set directly.
            AndroidDevice.SdkInt = 10;
            ClipBoardHelper.ClipBoard = "old";
            Assert.Equal("old", AndroidDevice.Clipboard);
            Assert.Contains("Log: apilevel->10", UnityHost.Log);
        }

        [Fact]
        public void J69_InstallAndLaunchDates()
        {
            // The dates are read when the class is first used, as at the game's launch: run that again here.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(AppliDate).TypeHandle);
            var relaunch = new System.Reflection.Emit.DynamicMethod("Launch", null, null, typeof(AppliDate), true);
            var il = relaunch.GetILGenerator();
            il.Emit(System.Reflection.Emit.OpCodes.Call, typeof(AppliDate).TypeInitializer);
            il.Emit(System.Reflection.Emit.OpCodes.Ret);
            var Launch = (Action)relaunch.CreateDelegate(typeof(Action));
            // Clearing PlayerPrefs after that first run makes the next Launch find no install date
            // and count as the first start.
            PlayerPrefs.DeleteAll();

            Launch();
            Assert.True(AppliDate.IsFirstStartup);
            Assert.Equal(DateTime.Today, AppliDate.InstallDate);
            Assert.Equal(DateTime.Today, AppliDate.BeforeDate);
            Assert.Equal(0, AppliDate.CourseInstDays());
            // Dates are kept in PlayerPrefs as DateTime.ToBinary strings.
            Assert.Equal(DateTime.Today.ToBinary().ToString(), PlayerPrefs.GetString("インストした日"));

            // Installed ten days ago, last launched three days ago.
            PlayerPrefs.SetString("インストした日", DateTime.Today.AddDays(-10).ToBinary().ToString());
            PlayerPrefs.SetString("前回起動した日", DateTime.Today.AddDays(-3).ToBinary().ToString());
            Launch();
            Assert.False(AppliDate.IsFirstStartup);
            // Ten and three days are counted from today; setting BeforeDate to now brings the gap
            // to 0, and the stored last-launch date has already moved to today.
            Assert.Equal(10, AppliDate.CourseInstDays());
            Assert.Equal(3, AppliDate.CourseBeforeDays());
            AppliDate.BeforeDate = DateTime.Now;
            Assert.Equal(0, AppliDate.CourseBeforeDays());
            Assert.Equal(DateTime.Today.ToBinary().ToString(), PlayerPrefs.GetString("前回起動した日"));
        }

        [Fact]
        public void J70_TypewriterLabel()
        {
            UILabelTypewriter writer = null;
            UILabel label = null;
            BoxCollider2D coll = null;
            int done = 0;
            UnityHost.Build(() =>
            {
                UICam();
                coll = Make<BoxCollider2D>("typewriter");
                writer = coll.gameObject.AddComponent<UILabelTypewriter>();
                label = Make<UILabel>("label", writer.transform);
                UnityHost.SetField(writer, "label", label);
                // The content ab, a line break and cd, typed at 0.1 s per character with 0.2 s
                // after the last; done counts how often the event fires.
                UnityHost.SetField(writer, "content", "ab\ncd");
                UnityHost.SetField(writer, "delaychars", 0.1f);
                UnityHost.SetField(writer, "delaylast", 0.2f);
                UnityHost.GetField<UnityEvent>(writer, "unityevent").AddPersistentListener(() => done++);
            });
            // The tap collider stays off until Play turns it on.
            Assert.False(coll.enabled);

            // A tap while typing shows the whole text; the next tap clears it and fires the event.
            writer.Play();
            Assert.True(coll.enabled);
            // Play shows the first character at once.
            Assert.Equal("a", label.text);
            Tap();
            Assert.Equal("ab\ncd", label.text);
            Assert.False(writer.IsPlaying);
            // Once complete the text stays for 2 s with no tap.
            UnityHost.Run(2f);
            Assert.Equal("ab\ncd", label.text);
            Tap();
            Assert.Equal("", label.text);
            Assert.Equal(1, done);
            Assert.False(coll.enabled);

            // Played again, it types to the end (1 s after the line break), then waits for the tap.
            writer.Play();
            // After 0.25 s a, b and the line break are shown; the rest waits out the longer pause
            // after the break, so the end is awaited for up to 3 s.
            UnityHost.Run(0.25f);
            Assert.Equal("ab\n", label.text);
            Assert.True(UnityHost.RunUntil(() => !writer.IsPlaying, 3f));
            Assert.Equal("ab\ncd", label.text);
            Tap();
            Assert.Equal(2, done);

            // IFadeout(0.5) lowers the label's alpha: part way at 0.3 s and fully 0 by 0.8 s.
            writer.StartCoroutine(writer.IFadeout(0.5f));
            UnityHost.Run(0.3f);
            Assert.InRange(label.color.a, 0.01f, 0.99f);
            UnityHost.Run(0.5f);
            Assert.Equal(0f, label.color.a);
        }

        [Fact]
        public void J71_TextEntryHiragana()
        {
            UIInputUGUI entry = null;
            Canvas canvas = null;
            InputField input = null;
            UnityHost.Build(() =>
            {
                entry = Make<UIInputUGUI>("entry");
                canvas = entry.gameObject.AddComponent<Canvas>();
                input = Make<InputField>("input", entry.transform);
                UnityHost.SetField(entry, "inputtype", "Hiragana");
                UnityHost.SetField(entry, "canvas", canvas);
                UnityHost.SetField(entry, "input", input);
            });
            input.text = "old";
            // Init hides the canvas and clears the old text.
            entry.Init();
            Assert.False(canvas.enabled);
            Assert.Equal("", input.text);
            var ends = new List<(string, string)>();
            entry.OnEndEdit += (v, e) => ends.Add((v, e));
            // The handler returns the value to keep and cuts input to five characters, which is
            // what the field then shows.
            entry.OnValueChanged += v => v.Length > 5 ? v.Substring(0, 5) : v;

            entry.IsActive = true;
            entry.ValueChanged("さくらもち!");
            Assert.Equal("さくらもち", input.text);
            entry.EndEdit("さくらもち");
            entry.OnOK();
            Assert.False(canvas.enabled);

            // Not hiragana: the field is emptied and the last good answer is kept.
            entry.ValueChanged("abc");
            entry.EndEdit("abc");
            Assert.Equal("", input.text);
            entry.OnOK();
            // The first item of each pair is empty for the accepted entry and holds abc for the
            // rejected one; the second is the last good answer both times.
            Assert.Equal(new[] { ("", "さくらもち"), ("abc", "さくらもち") }, ends);
        }

        [Fact]
        public void J72_RepeatButton()
        {
            RepeatButton repeat = null;
            UISprite button = null;
            BoxCollider2D coll = null;
            UnityHost.Build(() =>
            {
                UICam();
                button = Make<UISprite>("button");
                coll = button.gameObject.AddComponent<BoxCollider2D>();
                repeat = button.gameObject.AddComponent<RepeatButton>();
                UnityHost.SetField(repeat, "button", button);
                UnityHost.SetField(repeat, "interval", 0.25f);
            });
            int count = 0;
            // Held, the button fires once at the press and then once per 0.25 s interval.
            repeat.SetEvent(() => count++);

            // Held 0.6 s: once at the press, then every 0.25 s.
            Finger(TouchPhase.Began);
            Assert.Equal(1, count);
            UnityHost.Run(0.6f);
            // 0.6 s of holding adds calls at 0.25 and 0.5 s, three in all, and after the release a
            // further second adds none.
            Assert.Equal(3, count);
            Finger(TouchPhase.Ended);
            UnityHost.Run(1f);
            Assert.Equal(3, count);

            // Greyed while held, it stops repeating; a grey button takes no press.
            Finger(TouchPhase.Began);
            Assert.Equal(4, count);
            // This call greys the button while it is held: its collider turns off, repeating
            // stops, and the next press is ignored.
            repeat.SetActive(true, false);
            Assert.False(coll.enabled);
            UnityHost.Run(1f);
            Finger(TouchPhase.Ended);
            Finger(TouchPhase.Began);
            UnityHost.Run(1f);
            Assert.Equal(4, count);
        }

        [Fact]
        public void J73_StageNumber()
        {
            UI.UIMenuNumber menu = null;
            UIStageNumber label = null, sprite = null, user = null;
            var digits = new List<UISprite>();
            // Sprites for the SPRITE style, one per stage from the first.
            var sprites = new[] { Sprite.Create("one"), Sprite.Create("two"), Sprite.Create("three") };
            UnityHost.RegisterScene("Stage03", () =>
            {
                menu = Make<UI.UIMenuNumber>("menu");
                digits.Add(Make<UISprite>("digit0", menu.transform));
                digits.Add(Make<UISprite>("digit1", menu.transform));
                UnityHost.SetField(menu, "stageids", digits);
                label = Make<UIStageNumber>("label");
                UnityHost.SetField(label, "number_label", label.gameObject.AddComponent<UILabel>());
                sprite = Make<UIStageNumber>("sprite");
                UnityHost.SetField(sprite, "labeltype", "SPRITE");
                UnityHost.SetField(sprite, "number_sprite", sprite.gameObject.AddComponent<UI2DSprite>());
                foreach (var s in sprites) UnityHost.GetField<StageExtension.SpriteList>(sprite, "sprites").Add(s);
                user = Make<UIStageNumber>("user");
                UnityHost.SetField(user, "labeltype", "USER");
                UnityHost.SetField(user, "number_label", user.gameObject.AddComponent<UILabel>());
                UnityHost.SetField(user, "labels", new[] { "一", "二", "三" });
            });
            SceneManager.LoadScene("Stage03");
            UnityHost.Step();
            // Init is called by hand on each number component, with null, once Stage03 has loaded.
            foreach (UI.IUIObject o in new UI.IUIObject[] { menu, label, sprite, user }) o.Init(null);

            // The number 3 comes from the scene name Stage03: the label shows 3, the SPRITE style
            // picks the third sprite and the USER style the third entry of labels.
            Assert.Equal("menu_number_03", digits[0].spriteName);
            Assert.Equal("menu_number_00", digits[1].spriteName);
            Assert.Equal("3", label.GetComponent<UILabel>().text);
            Assert.Same(sprites[2], sprite.GetComponent<UI2DSprite>().sprite2D);
            Assert.Equal("三", user.GetComponent<UILabel>().text);
        }

        [Fact]
        public void J74_FrameRate()
        {
            UILabel label = null;
            UnityHost.Build(() =>
            {
                label = Make<UILabel>("fps");
                UnityHost.SetField(label.gameObject.AddComponent<FPSCheck>(), "label", label);
            });
            // After 1 s at the host's default frame time the label reads 30 to one decimal; a 0.05
            // s frame time then gives 20.
            UnityHost.Run(1f);
            Assert.Equal(30f, float.Parse(label.text), 1);
            UnityHost.FrameTime = 0.05f;
            UnityHost.Run(1f);
            Assert.Equal(20f, float.Parse(label.text), 1);
        }
    }
}
