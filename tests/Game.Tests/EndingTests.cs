// J21–J23: the ending ("ED"), the opening and the credits ("Result"), each scene made as its file would hold it.
using System.Collections.Generic;
using EscapeSystem;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class EndingTests : EngineTest
    {
        /// <summary>
        /// These are set by the latest Scene call and read by ReadLines, so ReadLines works only on
        /// the scene built most recently.
        /// </summary>
        UITextWindow window;
        UILabel label;

        // What Ending/Opening hold: the tool bar, the text window over the scene's text data (one line a tag).
        T Scene<T>(string level, params string[] tags) where T : MonoBehaviour
        {
            // The camera fade is built first. The tool bar and text window are then wired by field
            // name and handed to the new scene component through its toolbar and textwindow
            // fields.
            TitleScenes.BuildCameraFade();
            var bar = new GameObject("ToolBar").AddComponent<UIToolBar>();
            Child("Topbar", bar.transform).AddComponent<UITopbar>();
            var bottom = Child("Bottombar", bar.transform).AddComponent<UIBottombar>();
            // Each of the bottom bar's two close buttons gets its own Close sprite as its button
            // field.
            foreach (var b in new[] { bottom.UpClose, bottom.BgUpClose })
                UnityHost.SetField(b, "button", Child("Close", bottom.transform).AddComponent<UI2DSprite>());

            window = new GameObject("TextWindow").AddComponent<UITextWindow>();
            var body = Child("Body", window.transform);
            UnityHost.SetField(window, "body", body);
            UnityHost.SetField(window, "sendbutton", Child("Send", body.transform).AddComponent<BoxCollider2D>());
            UnityHost.SetField(window, "chara", Child("Chara", body.transform).AddComponent<UITextWindowChara>());
            var plate = Child("Plate", body.transform).AddComponent<UITextWindowNamePlate>();
            UnityHost.SetField(plate, "body", plate.gameObject);
            UnityHost.SetField(window, "nameplate", plate);
            // The label sits under Body → Window → Label; the UILabel is kept in a field so
            // ReadLines can read the text shown.
            var text = Child("Label", Child("Window", body.transform).transform).AddComponent<UITextWindowLabel>();
            label = text.gameObject.AddComponent<UILabel>();
            UnityHost.SetField(text, "body", text.gameObject);
            UnityHost.SetField(text, "label", label);
            UnityHost.SetField(window, "windowlabel", text);
            var asset = ScriptableObject.CreateInstance<TextDataAsset>();
            // One level entry carries the given leveltag and one text entry per tag. Each entry's
            // text is the tag followed by の文, so a test can predict every line from its tag.
            var data = new TextDataAsset.LevelData { leveltag = level };
            foreach (var tag in tags)
                data.textdatas.Add(new TextDataAsset.TextData { calltag = tag, dataobjs = { new TextDataAsset.DataObj
                    { charatag = "", charaname = "", text = tag + "の文", options = new TextDataAsset.TextOption { colorcode = "" } } } });
            asset.GetLevelList.Add(data);
            UnityHost.SetField(window, "textasset", asset);

            // The scene component is added last, so everything it is given already exists.
            var scene = new GameObject(typeof(T).Name).AddComponent<T>();
            UnityHost.SetField(scene, "toolbar", bar);
            UnityHost.SetField(scene, "textwindow", window);
            return scene;
        }

        static GameObject Child(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name);
            // Passing false to SetParent keeps the child's local values rather than its world
            // position; the active flag is set only after parenting.
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        // Reads each line as it waits, then sends it on, as a tap on the window would.
        List<string> ReadLines(int count)
        {
            var lines = new List<string>();
            // The loop stops early if the window does not start waiting within ten seconds. The
            // list may then be shorter than count, and the equality check shows how far the text
            // got.
            while (lines.Count < count && UnityHost.RunUntil(() => window.IsWait, 10f))
            {
                lines.Add(label.text);
                // OnSend moves the window on to its next line, as a tap would.
                window.OnSend();
            }
            return lines;
        }

        static string Scene() => SceneManager.GetActiveScene().name;

        [Theory]
        [InlineData("OnNotReview", "Home")]
        [InlineData("OnSelect", "Select")]
        public void J21_Ending(string button, string next)
        {
            Ending ending = null;
            Animator gui = null;
            UnityHost.RegisterScene("ED", () =>
            {
                // The ED level gets three lines, and GUI starts inactive so the test can watch the
                // ending show it.
                ending = Scene<Ending>("ed", "ed1", "ed2", "ed3");
                gui = Child("GUI", ending.transform, false).AddComponent<Animator>();
                UnityHost.SetField(ending, "gui", gui);
            });
            UnityHost.Boot("ED");

            Assert.Equal(new[] { "ed1の文", "ed2の文", "ed3の文" }, ReadLines(3));
            Assert.False(gui.gameObject.activeSelf);
            // After the last line GUI must appear within three seconds; by then the text window is
            // closed and the ending sound has played.
            Assert.True(UnityHost.RunUntil(() => gui.gameObject.activeSelf, 3f));
            Assert.False(window.IsActive);
            Assert.Contains("ending", AudioController.Played);

            ending.OnReview();
            ending.OnMail();
            // The review flag is stored in PlayerPrefs. OpenedURLs keeps the order of the calls:
            // the store page first, then the mail.
            Assert.Equal(1, PlayerPrefs.GetInt("レビュー"));
            Assert.Equal("market://details?id=com.example.sakurafestival", UnityHost.OpenedURLs[0]);
            Assert.StartsWith("mailto:feedback@mail.example?subject=android%201.0.0", UnityHost.OpenedURLs[1]);

            // With OnSelect the scene still ends at Select even though OnHome is called after it,
            // so a later OnHome does not replace a destination already chosen. With OnNotReview,
            // OnHome leads Home.
            UnityHost.Call(ending, button);
            ending.OnHome();
            Assert.True(UnityHost.RunUntil(() => Scene() == next, 5f));
        }

        [Fact]
        public void J22_Opening()
        {
            UnityHost.RegisterScene("Opening", () => Scene<Opening>("op", "op1", "op2", "op3", "op4", "op5", "op6", "op7"));
            UnityHost.Boot("Opening");

            // All seven lines must be read before the scene moves on to Stage01.
            Assert.Equal(new[] { "op1の文", "op2の文", "op3の文", "op4の文", "op5の文", "op6の文", "op7の文" }, ReadLines(7));
            Assert.True(UnityHost.RunUntil(() => Scene() == "Stage01", 5f));
            // Tap sounds are filtered out, so the expected sound list does not depend on how many
            // lines were sent.
            Assert.Equal(new[] { "op", "wave", "wave" }, AudioController.Played.FindAll(id => id != "talk_tap"));
        }

        [Fact]
        public void J23_Credits()
        {
            Result result = null;
            Animator bg = null, credit = null, gui = null;
            GameObject review = null;
            UnityHost.RegisterScene("Result", () =>
            {
                TitleScenes.BuildCameraFade();
                // Result gets its animators and its review object by field name; the background
                // animator sits on Result's own object.
                result = new GameObject("Result").AddComponent<Result>();
                UnityHost.SetField(result, "bg_anima", bg = result.gameObject.AddComponent<Animator>());
                UnityHost.SetField(result, "credit", credit = Child("Credit", result.transform).AddComponent<Animator>());
                UnityHost.SetField(result, "gui", gui = Child("GUI", result.transform).AddComponent<Animator>());
                UnityHost.SetField(result, "review", review = Child("Review", result.transform));
            });
            UnityHost.Boot("Result");

            Assert.True(UnityHost.RunUntil(() => bg.CurrentState == "move", 3f));
            // Each BgAnimaEvent tag picks a credit state: app gives 0_1_05 and finish gives 1_0_1.
            // After finish, the GUI must reach 0_1_05 within two seconds.
            UnityHost.SendMessage(bg.gameObject, "BgAnimaEvent", "app");
            Assert.Equal("0_1_05", credit.CurrentState);
            UnityHost.SendMessage(bg.gameObject, "BgAnimaEvent", "finish");
            Assert.Equal("1_0_1", credit.CurrentState);
            Assert.True(UnityHost.RunUntil(() => gui.CurrentState == "0_1_05", 2f));

            result.OnReview();
            result.OnMail();
            Assert.Equal(1, PlayerPrefs.GetInt("レビュー"));
            Assert.Equal("market://details?id=com.example.sakurafestival", UnityHost.OpenedURLs[0]);
            Assert.StartsWith("mailto:feedback@mail.example?subject=", UnityHost.OpenedURLs[1]);
            // OnNotReview hides the review object.
            result.OnNotReview();
            Assert.False(review.activeSelf);

            // As in the ending, calling OnHome after OnSelect still ends at Select.
            result.OnSelect();
            result.OnHome();
            Assert.True(UnityHost.RunUntil(() => Scene() == "Select", 5f));
        }
    }
}
