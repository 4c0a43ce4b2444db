/*
 * Drives the text window through a stage built in code: a room with one close-up, a three-line
 * conversation and a one-line close-up text, plus hand-wired portraits, name plates and a second
 * label. Each test boots that stage, opens a text with OnShow, OnEventShow or OnGameOutShow, and
 * moves it on by calling OnSend and stepping the host clock. It then checks labels, sprites,
 * colors and which bars are shown. The widget fields are filled inside BuildUI, so Stage() must
 * run before any assertion reads them. The viewpoint test also flips the static
 * CharaSwitch.IsChara and the saved "ischara" value, which decide whether the portrait or the
 * no-portrait plate and label are used.
 */
using System.Collections.Generic;
using EscapeSystem;
using UI;
using UI.TextWindowExtention.Chara;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TextWindowTests : EngineTest
    {
        /// <summary>
        /// Filled in BuildUI: the left portrait and its face image, the right portrait, and the
        /// plate images for the portrait and no-portrait views.
        /// </summary>
        UI2DSprite left, leftFace, right, plateChara, plateNone;
        /// <summary>
        /// labelChara is the window's own label and labelNone the one created here; the tests
        /// expect text in labelNone for the narration line and after the view is switched off
        /// portraits.
        /// </summary>
        UITextWindowLabel labelChara, labelNone;

        // A stage with a desk close-up; the text window gets its portraits, name plates and second label.
        StageScenes Stage()
        {
            var s = StageScenes.Register("Stage01", typeof(BaseGameManager), st =>
            {
                st.Room("さくらの部屋", "さくらの部屋", true);
                st.CloseUp("机");
            });
            // The widgets wired up here are stored in the test's fields so the assertions can
            // reach the exact instances the window writes to.
            s.BuildUI = st =>
            {
                var tw = st.TextWindow;
                var frame = tw.transform.Find("Body/Window");
                // Read by private field name so the test holds the same label instance the window
                // uses.
                labelChara = UnityHost.GetField<UITextWindowLabel>(tw, "windowlabel");
                labelNone = StageScenes.Make<UITextWindowLabel>("LabelNone", frame);
                // Gives the new label a body object and a UILabel component through named fields,
                // in the same shape as the window's own label.
                StageScenes.Set(labelNone, "body", labelNone.gameObject, "label", StageScenes.Add<UILabel>(labelNone.gameObject));
                // The label-change component is handed both labels under its named fields.
                StageScenes.Add<UIWindowLabelChange>(tw.gameObject, "label_chara", labelChara, "label_nonechara", labelNone);
                // Builds one portrait slot: an image under the window frame with a face image as
                // its child. Both come back through out parameters so the tests can check which
                // sprites land on them, and the point string is the value a line's point field
                // names.
                CharaSprite Portrait(string point, out UI2DSprite img, out UI2DSprite face)
                {
                    var c = new CharaSprite();
                    img = StageScenes.Make<UI2DSprite>("Img_" + point, frame);
                    face = StageScenes.Make<UI2DSprite>("Face_" + point, img.transform);
                    StageScenes.Set(c, "point", point, "img", img, "face", face);
                    return c;
                }
                var chara = UnityHost.GetField<UITextWindowChara>(tw, "chara");
                // Only the left slot keeps its face image; the right slot serves to show that the
                // other side is dimmed while someone speaks.
                StageScenes.Set(chara, "charas", new List<CharaSprite> { Portrait("left", out left, out leftFace), Portrait("right", out right, out _) });
                var plate = UnityHost.GetField<UITextWindowNamePlate>(tw, "nameplate");
                plateChara = StageScenes.Make<UI2DSprite>("PlateChara", plate.transform);
                plateNone = StageScenes.Make<UI2DSprite>("PlateNone", plate.transform);
                // addstart and addend wrap the speaker name, which yields the "【さくら】" plate label
                // asserted later; the single plate entry maps that tag to the plate sprite.
                StageScenes.Set(plate, "addstart", "【", "addend", "】", "plate_chara", plateChara, "plate_nonechara", plateNone,
                    "plates", new List<UITextWindowNamePlate.PlateObj> { new UITextWindowNamePlate.PlateObj { tag = "さくら", image = Sprite.Create("plate_sakura") } });
            };
            // Texture data for one character tag: a body sprite and a face sprite under a face
            // tag. It is appended to the text asset's private list so a line with matching
            // charatag and facetag shows both.
            var sakura = new TextDataAsset.TextureData { charatag = "さくら", chara = Sprite.Create("sakura") };
            sakura.faces.Add(new TextDataAsset.TextureData.FaceData { tag = "笑顔", face = Sprite.Create("sakura_smile") });
            UnityHost.GetField<List<TextDataAsset.TextureData>>(s.Texts, "texturedatas").Add(sakura);
            // Registers the three conversation lines; each is then given its speaker data by
            // index.
            s.StageText("会話", "こんにちは", "だれ？", "静かだ");
            var lines = s.Texts.GetTextData(s.StageLevel, "会話").dataobjs;
            lines[0].charatag = lines[0].charaname = "さくら";
            lines[0].facetag = "笑顔";
            lines[0].point = "left";
            lines[0].sendspeed = 0.1f;
            lines[0].options.colorcode = "#FF0000";
            lines[1].charatag = "不明";
            lines[2].charatag = "ナレーション";
            // A one-line text keyed by the close-up's name, used by the close-up and game-over
            // checks.
            s.StageText("机", "机だ");
            Assert.True(s.Boot());
            return s;
        }

        [Fact]
        public void J24_TextWindow()
        {
            var s = Stage();
            var tw = s.TextWindow;
            // Before any text the window is closed and the portrait view is on, so only the
            // portrait plate is active.
            Assert.False(tw.IsActive);
            Assert.True(plateChara.gameObject.activeSelf);
            Assert.False(plateNone.gameObject.activeSelf);

            // Typed out over the clock, with name plate and portrait; the bottom bar hides.
            tw.OnShow(s.StageLevel, "会話");
            UnityHost.Step(4);
            Assert.True(tw.IsActive);
            Assert.False(s.Bottombar.IsActive);
            Assert.Equal("こん", labelChara.Label);
            Assert.Equal("【さくら】", UnityHost.GetField<UITextWindowNamePlate>(tw, "nameplate").Label);
            Assert.Equal("plate_sakura", plateChara.sprite2D.name);
            Assert.True(left.gameObject.activeSelf);
            Assert.Equal("sakura", left.sprite2D.name);
            Assert.Equal("sakura_smile", leftFace.sprite2D.name);
            // The speaker's point is lit white and the other slot is dimmed gray.
            Assert.Equal(Color.white, left.color);
            Assert.Equal(Color.gray, right.color);
            Assert.Equal(Color.red, labelChara.GetLabel.color);

            // The first send skips the typing, the next ones advance.
            tw.OnSend();
            UnityHost.Step(4);
            Assert.Equal("こんにちは", labelChara.Label);
            // After the skip the window waits for another send instead of moving to the next line.
            Assert.True(tw.IsWait);
            tw.OnSend();
            UnityHost.Step(2);
            Assert.Equal("だれ？", labelChara.Label);
            Assert.Equal(new Color(127 / 255f, 1f, 0f, 1f), labelChara.GetLabel.color);
            tw.OnSend();
            UnityHost.Step(2);
            // The narration line goes to the no-portrait label and hides the left portrait.
            Assert.Equal("静かだ", labelNone.Label);
            Assert.False(left.gameObject.activeSelf);
            tw.OnSend();
            UnityHost.Step(2);
            Assert.False(tw.IsActive);
            Assert.True(s.Bottombar.IsActive);
            // Sends play the "talk_tap" sound.
            Assert.Contains("talk_tap", AudioController.Played);

            // A missing tag falls back to "共通"/"テキストデータなし" and names the tag.
            tw.OnShow(s.StageLevel, "ない");
            UnityHost.Step(3);
            Assert.Equal("(no text)\n[01DF74][stage_1]の[ない]", labelNone.Label);
            Assert.Contains(UnityHost.Log, l => l.Contains("テキストデータがありません"));
            tw.OnSend();
            UnityHost.Step(2);
            Assert.False(tw.IsActive);

            // Over a close-up: the bars stay, the close-up's close button hides, and the close-up is closed at the end.
            s.Up.Show("机");
            UnityHost.Step(2);
            Assert.True(s.Up.IsUp);
            tw.OnShow(s.StageLevel, "机");
            UnityHost.Step(2);
            Assert.True(s.Bottombar.IsActive);
            Assert.False(s.Bottombar.UpClose.IsActive);
            tw.OnSend();
            UnityHost.Step(2);
            Assert.False(tw.IsActive);
            Assert.False(s.Up.IsUp);
        }
        [Fact]
        public void TextWindow_EventAndGameOutShow()
        {
            var s = Stage();
            var tw = s.TextWindow;

            // An event text over a close-up hides the bottom bar and leaves the close-up open.
            s.Up.Show("机");
            UnityHost.Step(2);
            tw.OnEventShow(s.StageLevel, "机");
            UnityHost.Step(2);
            Assert.Equal("机だ", labelChara.Label);
            Assert.False(s.Bottombar.IsActive);
            // IsSendButton is true while the event text waits for a send.
            Assert.True(tw.IsSendButton);
            tw.OnSend();
            UnityHost.Step(2);
            Assert.False(tw.IsActive);
            Assert.True(s.Bottombar.IsActive);
            // Unlike a plain OnShow, ending an event text leaves the close-up open.
            Assert.True(s.Up.IsUp);

            // The game-over text shows nothing for a missing tag, and opens the window for a present one.
            tw.OnGameOutShow(s.StageLevel, "ない");
            UnityHost.Step(2);
            // For a missing tag OnGameOutShow opens nothing, unlike OnShow, which shows the
            // fallback text.
            Assert.False(tw.IsActive);
            // IsWindow is cleared first so the next assertion proves that OnGameOutShow sets it.
            tw.IsWindow = false;
            tw.OnGameOutShow(s.StageLevel, "机");
            UnityHost.Step(2);
            Assert.True(tw.IsWindow);
            Assert.Equal("机だ", labelChara.Label);
            tw.OnSend();
            UnityHost.Step(2);
            Assert.False(tw.IsActive);
        }

        [Fact]
        public void J25_ViewpointSwitch()
        {
            var s = Stage();
            // The switch's slider tween and the first child sprite of its color helper are read by
            // private field name.
            var slider = UnityHost.GetField<TweenPosition>(s.CharaSwitch, "sliderbutton");
            var sprite = UnityHost.GetField<List<UI2DSprite>>(UnityHost.GetField<NGUIChildColor>(s.CharaSwitch, "charaswitch"), "childs")[0];
            // A short tween to a known target lets Run(0.3f) finish it and check its end position.
            slider.to = new Vector3(1f, 0f, 0f);
            slider.duration = 0.2f;
            Assert.True(CharaSwitch.IsChara);
            int events = 0;
            // Counts buttonevent calls; two switches must give exactly 2.
            s.CharaSwitch.buttonevent += () => events++;

            // The open text window closes; the slider slides over, the switch greys, the choice is saved.
            s.TextWindow.OnShow(s.StageLevel, "机");
            UnityHost.Step(2);
            Assert.True(s.TextWindow.IsActive);
            s.CharaSwitch.OnSwitch();
            Assert.False(CharaSwitch.IsChara);
            // The read uses default 1, so a missing key would fail the check instead of passing as
            // 0.
            Assert.Equal(0, PlayerPrefs.GetInt("ischara", 1));
            Assert.False(s.TextWindow.IsActive);
            Assert.Equal(Color.gray, sprite.color);
            UnityHost.Run(0.3f);
            // The slider rests at its to position while the portrait view is off and returns to
            // zero when it is back on.
            Assert.Equal(new Vector3(1f, 0f, 0f), slider.transform.localPosition);

            // The window follows: the next line takes the name plate and label of the view without portraits.
            s.TextWindow.OnShow(s.StageLevel, "会話");
            UnityHost.Step(4);
            // With the view off, even a line with a portrait speaker uses the no-portrait plate
            // with the plate sprite and the no-portrait label.
            Assert.True(plateNone.gameObject.activeSelf);
            Assert.False(plateChara.gameObject.activeSelf);
            Assert.Equal("plate_sakura", plateNone.sprite2D.name);
            Assert.Equal("こん", labelNone.Label);

            // And back.
            s.CharaSwitch.OnSwitch();
            Assert.True(CharaSwitch.IsChara);
            // Read with default 0, so only a saved 1 passes.
            Assert.Equal(1, PlayerPrefs.GetInt("ischara", 0));
            Assert.Equal(Color.white, sprite.color);
            Assert.True(plateChara.gameObject.activeSelf && !plateNone.gameObject.activeSelf);
            UnityHost.Run(0.3f);
            Assert.Equal(Vector3.zero, slider.transform.localPosition);
            Assert.Equal(2, events);
            // Each switch plays "btn" once.
            Assert.Equal(2, AudioController.Played.FindAll(id => id == "btn").Count);
        }
    }
}
