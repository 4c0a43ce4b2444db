/*
 * One test drives the game's helper extensions on the engine host. It covers string-to-colour and
 * hiragana checks, colour and HSV conversion with per-channel setters, named watches, NGUI label
 * helpers, copy components, child-colour setters, the speaker switch of the text window, a
 * scene-driven hint label, scale tweens on the virtual clock, and XML readers. Scene objects are
 * built inside a callback registered for "Stage08". The captured locals stay null until LoadScene
 * and one Step have run that callback, so every assertion after that point depends on this order.
 */
using System.Collections.Generic;
using System.Xml;
using GameExtention;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XML.Extensions;
using Xunit;

namespace Game.Tests
{
    public class HelperTests : EngineTest
    {
        /// <summary>
        /// Compares each channel after rounding to three decimals. Float conversions such as
        /// 127/255 or an HSV round trip do not reproduce channels exactly, so an exact Color
        /// comparison would fail on rounding noise.
        /// </summary>
        static void Near(Color expected, Color actual)
        {
            Assert.Equal(expected.r, actual.r, 3);
            Assert.Equal(expected.g, actual.g, 3);
            Assert.Equal(expected.b, actual.b, 3);
            Assert.Equal(expected.a, actual.a, 3);
        }

        [Fact]
        public void J76_TextAndColourHelpers()
        {
            // Strings: HTML colours (any case) and the hiragana check (the long mark counts).
            Near(new Color(127 / 255f, 1f, 0f, 1f), "#7fff00ff".ToColor());
            Near(Color.red, "red".ToColor());
            Assert.True("さくらー".IsHiragana());
            Assert.False("サクラ".IsHiragana());
            // The empty string is expected to be rejected, so the check needs at least one
            // character.
            Assert.False("".IsHiragana());

            // Colours ↔ HSV.
            HSV hsv = Color.red.ToHSV();
            // Hue runs on a 0..1 scale rather than degrees: red is hue 0, and green is 1/3 on the
            // next line.
            Assert.Equal((0f, 1f, 1f), (hsv.Hue, hsv.Saturation, hsv.Value));
            Near(Color.green, new HSV(1f / 3f, 1f, 1f).ToColor);
            var teal = new Color(0.2f, 0.6f, 0.8f);
            Near(teal, new HSV(teal).ToColor);
            // The expected 0.8 is the largest of the three channels (0.2, 0.6, 0.8), which is HSV
            // value.
            Assert.Equal(0.8f, teal.ToValue(), 3);
            var c = Color.red;
            // The setters change c itself, because each assertion reads c after the calls. Hue 0.5
            // turns red into cyan (0,1,1) and keeps saturation and value. Saturation 0 with value
            // 0.5 then gives mid grey.
            c.SetHue(0.5f);
            Near(new Color(0f, 1f, 1f), c);
            c.SetSaturation(0f);
            c.SetValue(0.5f);
            Near(new Color(0.5f, 0.5f, 0.5f), c);

            // Watches are kept under the caller's names.
            int apples = 3, pears = 5;
            // Watch takes a lambda rather than a value. The expected dictionary keys are the
            // captured variable names, and the values are the numbers rendered as text.
            StageExtension.ConsoleProDebugEx.Watch(() => apples);
            StageExtension.ConsoleProDebugEx.Watch(() => pears);
            Assert.Equal(("3", "5"), (ConsoleProDebug.Watched["apples"], ConsoleProDebug.Watched["pears"]));

            // Declared outside the scene callback so the test can reach the objects once the scene
            // has loaded and run the callback.
            UILabel label = null, copy = null, copybase = null;
            TextMesh meshfrom = null, meshto = null;
            var sprites = new List<UI2DSprite>();
            var graphics = new List<Graphic>();
            NGUIChildColor ngui = null;
            uGUIChildColor ugui = null;
            UI.UITextWindowLabel chara = null, narration = null;
            UIWindowLabelChange change = null;
            TextMeshProUGUI hint = null;
            // The builder runs when "Stage08" loads. Private serialized fields are wired through
            // SetField, as a scene file would fill them.
            UnityHost.RegisterScene("Stage08", () =>
            {
                label = Make<UILabel>("label");
                copybase = Make<UILabel>("copybase");
                copy = Make<UILabel>("copy");
                var labelcopy = copy.gameObject.AddComponent<UILabelCopy>();
                // The copy component's target is the copy label itself and its source is copybase.
                UnityHost.SetField(labelcopy, "label", copy);
                UnityHost.SetField(labelcopy, "copybase", copybase);
                meshfrom = Make<TextMesh>("from");
                meshto = Make<TextMesh>("to");
                var meshcopy = meshto.gameObject.AddComponent<TextMeshCopy>();
                UnityHost.SetField(meshcopy, "meshfrom", meshfrom);
                UnityHost.SetField(meshcopy, "meshto", meshto);

                ngui = Make<NGUIChildColor>("ngui");
                sprites.Add(Make<UI2DSprite>("s0", ngui.transform));
                sprites.Add(Make<UI2DSprite>("s1", ngui.transform));
                UnityHost.SetField(ngui, "childs", sprites);
                ugui = Make<uGUIChildColor>("ugui");
                graphics.Add(Make<Image>("g0", ugui.transform));
                graphics.Add(Make<Text>("g1", ugui.transform));
                UnityHost.SetField(ugui, "childs", graphics);

                change = Make<UIWindowLabelChange>("window");
                chara = Make<UI.UITextWindowLabel>("chara", change.transform);
                narration = Make<UI.UITextWindowLabel>("narration", change.transform);
                // Each window label uses its own GameObject as its body and gets a fresh UILabel
                // to write into.
                foreach (var l in new[] { chara, narration })
                {
                    UnityHost.SetField(l, "body", l.gameObject);
                    UnityHost.SetField(l, "label", l.gameObject.AddComponent<UILabel>());
                }
                UnityHost.SetField(change, "label_chara", chara);
                UnityHost.SetField(change, "label_nonechara", narration);

                hint = Make<TextMeshProUGUI>("hint");
                // The hint label is the target of SceneIDtoTextChange. The expectations for it
                // further down depend on the loaded scene being "Stage08".
                UnityHost.SetField(hint.gameObject.AddComponent<SceneIDtoTextChange>(), "text", hint);
            });
            SceneManager.LoadScene("Stage08");
            // One Step lets the loaded scene run its builder, and the new components their
            // start-up, before anything is asserted.
            UnityHost.Step();

            // NGUI: numbers to text, colour and alpha, the rect from the pivot, line-start rule in wrapping.
            label.SetText(7, "d2");
            Assert.Equal("07", label.text);
            label.SetText(1.5f);
            Assert.Equal("1.5", label.text);
            // The second call changes only alpha, so blue from the first call survives with alpha
            // 0.25.
            label.SetColor(Color.blue, 0.5f);
            label.SetColor(0.25f);
            Assert.Equal(new Color(0f, 0f, 1f, 0.25f), label.color);
            label.transform.localPosition = new Vector3(20f, 10f, 0f);
            // At (20,10) with a 100×100 size, the default pivot gives x = 20 − 50 = −30 and y = 10
            // − 50 = −40, the centre. TopLeft gives x = 20 and y = 10 − 100 = −90.
            Assert.Equal(new Rect(-30f, -40f, 100f, 100f), label.GetRect());
            label.pivot = UIWidget.Pivot.TopLeft;
            Assert.Equal(new Rect(20f, -90f, 100f, 100f), label.GetRect());
            label.width = 48;
            // At width 48 the expected break comes after "あい". This keeps "。" on the line with "う"
            // instead of letting it start a line. Text that already fits stays unbroken.
            label.WrapTextConvert("あいう。え");
            Assert.Equal("あい\nう。え", label.text);
            label.WrapTextConvert("あい");
            Assert.Equal("あい", label.text);

            // Copies follow their source (UILabelCopy once), child colours are set together.
            copybase.text = "one";
            meshfrom.text = "mesh";
            UnityHost.Step();
            // The second change arrives after the copy has already happened once. The copy label
            // is expected to keep "one", while the TextMesh copy follows its source.
            copybase.text = "two";
            UnityHost.Step();
            Assert.Equal("one", copy.text);
            Assert.Equal("mesh", meshto.text);
            ngui.SetColor(1f, 0f, 0f, 1f);
            Assert.All(sprites, s => Assert.Equal(Color.red, s.color));
            ugui.SetColor(Color.gray);
            Assert.All(graphics, g => Assert.Equal(Color.gray, g.color));

            // The text window's label follows the speaker switch and carries the text over.
            bool ischara = UI.CharaSwitch.IsChara;
            if (!ischara) UI.CharaSwitch.Change();
            // The text is written to the narration label while chara mode is on. It is expected to
            // land in the chara label, with the narration label inactive.
            narration.Label = "hello";
            Assert.Same(chara, change.Label);
            Assert.Equal("hello", chara.Label);
            Assert.False(narration.IsActive);
            UI.CharaSwitch.Change();
            Assert.Same(narration, change.Label);
            Assert.False(chara.IsActive);
            if (UI.CharaSwitch.IsChara != ischara) UI.CharaSwitch.Change();

            // Scene 8 names the hints in hiragana.
            Assert.Equal(("ひんと", 34f, -2f), (hint.text, hint.fontSize, hint.characterSpacing));

            // TweenScale over the virtual clock; a zero duration lands at once.
            var tween = uTools.TweenScale.Begin(label.gameObject, Vector3.one, new Vector3(3f, 3f, 3f), 1f);
            UnityHost.Run(0.5f);
            Assert.Equal(2f, label.transform.localScale.x, 1);
            UnityHost.Run(0.6f);
            Assert.Equal(new Vector3(3f, 3f, 3f), label.transform.localScale);
            Assert.False(tween.enabled);
            // A zero duration sets the end scale without any clock time passing.
            uTools.TweenScale.Begin(copy.gameObject, Vector3.one, Vector3.zero, 0f);
            Assert.Equal(Vector3.zero, copy.transform.localScale);

            // XML readers: whitespace stripped, bad numbers read 0, lists split; a missing tag names itself.
            var doc = new XmlDocument();
            // " 1 2.5\n" is read with all whitespace removed, giving 12.5. "x" reads as 0, " ab c"
            // reads as "abc", and the list splits on commas after stripping.
            doc.LoadXml("<settings><game><speed> 1 2.5\n</speed><bad>x</bad><list>1, 2,\n3</list><name> ab c</name></game></settings>");
            Assert.Equal(12.5m, doc.DecimalParse("settings/game/speed"));
            Assert.Equal(12.5f, doc.SingleParse("settings/game/speed"));
            Assert.Equal(0, doc.IntParse("settings/game/bad"));
            Assert.Equal("abc", doc.StringParse("settings/game/name"));
            Assert.Equal(new[] { 1, 2, 3 }, doc.IntParses("settings/game/list"));
            Assert.Equal(new[] { 1m, 2m, 3m }, doc.DecimalParses("settings/game/list"));
            Assert.Equal(new[] { "1", "2", "3" }, doc.StringParses("settings/game/list"));
            // A path with no node throws XmlException, and its message starts with the path
            // followed by "Load Exception".
            var e = Assert.Throws<XmlException>(() => doc.StringParse("settings/game/none"));
            Assert.StartsWith("settings/game/none Load Exception", e.Message);
            // True here because "game" occurs in the text, even though "x" doesn't.
            Assert.True("settings/game".MultipleContains("x", "game"));
            // Parts are concatenated, and the null contributes nothing: "a" + null + 1 gives "a1".
            Assert.Equal("a1", XMLExtension.StringBuild("a", null, 1));
        }
    }
}
