/*
 * Tests for the puzzle lock components. Each test builds its objects through the Piece helpers
 * inside UnityHost.Build or a registered stage, then subscribes to OnCheck or passes a callback to
 * Init, recording each reported key list as comma-joined text. Taps are driven directly, and timed
 * behaviour is advanced with UnityHost.Run past the configured interval before transforms, colours
 * and collider state are read. The final recorded list shows both the order of reports and which
 * taps were ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Pieces made as a scene holds them: objects, their components and serialized fields.
    static class Piece
    {
        /// <summary>
        /// The extra component types are added when the GameObject is created. Parenting with
        /// worldPositionStays false keeps local values as given. Transform cannot be added as a
        /// component, so it is returned directly. Otherwise a T already on the object, for example
        /// one listed in more, is reused before a new one is added.
        /// </summary>
        public static T Make<T>(string name, Transform parent = null, params Type[] more) where T : Component
        {
            var go = new GameObject(name, more);
            if (parent != null) go.transform.SetParent(parent, false);
            return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// Places the new component at local (x, y, 0), for pieces whose positions the test checks.
        /// </summary>
        public static T At<T>(string name, float x, float y, Transform parent = null, params Type[] more) where T : Component
        {
            var c = Make<T>(name, parent, more);
            c.transform.localPosition = new Vector3(x, y, 0);
            return c;
        }

        /// <summary>
        /// Appends to the ReorderableArray that the field already holds. The field must hold an
        /// array instance, and calling Fill twice on the same field appends to it.
        /// </summary>
        public static void Fill<T>(object target, string field, params T[] items)
        {
            var list = UnityHost.GetField<Malee.ReorderableArray<T>>(target, field);
            foreach (var i in items) list.Add(i);
        }

        /// <summary>
        /// A sprite button with a SpriteRenderer and a BoxCollider2D, both wired into the button's
        /// render and coll2d fields.
        /// </summary>
        public static ButtonSprite Btn(string name)
        {
            var b = Make<ButtonSprite>(name, null, typeof(SpriteRenderer), typeof(BoxCollider2D));
            UnityHost.SetField(b, "render", b.GetComponent<SpriteRenderer>());
            UnityHost.SetField(b, "coll2d", b.GetComponent<BoxCollider2D>());
            return b;
        }

        // A background object with a sprite and a collider.
        public static BgObjEvent Bg(string name, Transform parent = null)
            => Make<BgObjEvent>(name, parent, typeof(SpriteRenderer), typeof(BoxCollider2D));

        /// <summary>
        /// Local Euler angles read 0..360, so a turn of −30° reads 330 and −90° reads 270.
        /// </summary>
        public static float Z(Component c) => c.transform.localEulerAngles.z;

        /// <summary>
        /// Joins keys with commas. An empty list gives an empty string.
        /// </summary>
        public static string Keys(List<int> k) => string.Join(",", k);

        // A booted-to-be stage with one open room for the piece.
        public static StageScenes Stage(Action<StageScenes, BgObjGroup> build)
            => StageScenes.Register("Stage01", typeof(BaseGameManager), s => build(s, s.Room("部屋", "部屋", true)));
    }

    public class LockTests : EngineTest
    {
        [Fact]
        public void J39_ColourCycleLocks()
        {
            ColorLock cl = null; SpriteColorLock sl = null;
            ButtonSprite[] cb = null, sb = null;
            UnityHost.Build(() =>
            {
                cl = Piece.Make<ColorLock>("colorlock");
                sl = Piece.Make<SpriteColorLock>("spritecolorlock");
                cb = new[] { Piece.Btn("c0"), Piece.Btn("c1") };
                sb = new[] { Piece.Btn("s0"), Piece.Btn("s1") };
                // The palette cycles red, green, blue. Tapping button 1 goes 0→1→2 (blue), and the
                // third tap wraps back to 0 (red). Each tap reports the full key list.
                Piece.Fill(cl, "colors", Color.red, Color.green, Color.blue);
                Piece.Fill(sl, "colors", Color.red, Color.green);
                Piece.Fill(cl, "buttons", cb);
                Piece.Fill(sl, "buttons", sb);
            });
            var got = new List<string>();
            cl.OnCheck += k => got.Add(Piece.Keys(k));
            sl.OnCheck += k => got.Add("s" + Piece.Keys(k));
            bool allow = false;
            // OnPush returns a bool and the lambda reads allow when it runs. Flipping allow later
            // changes whether OnPiece is accepted.
            sl.OnPush += () => allow;

            cl.OnButtonTap(1); cl.OnButtonTap(1);
            Assert.Equal(Color.blue, cb[1].color);
            cl.OnButtonTap(1);
            Assert.Equal(Color.red, cb[1].color);
            sl.OnPiece(0);                      // refused by OnPush
            allow = true;
            sl.OnPiece(0);
            Assert.Equal(Color.green, sb[0].color);
            // The refused OnPiece reports nothing. The accepted one moves piece 0 to green and
            // reports "s1,0".
            Assert.Equal(new[] { "0,1", "0,2", "0,0", "s1,0" }, got);
            // Exactly one sound is expected across all the taps above.
            Assert.Equal(new[] { "lock_btn" }, AudioController.Played);
        }

        [Fact]
        public void J40_SpriteLock()
        {
            SpriteLock sl = null; ButtonSprite[] b = null;
            var s = new[] { Sprite.Create("s0"), Sprite.Create("s1"), Sprite.Create("s2") };
            UnityHost.Build(() =>
            {
                sl = Piece.Make<SpriteLock>("spritelock");
                b = new[] { Piece.Btn("b0"), Piece.Btn("b1"), Piece.Btn("ok") };
                // "OK" mode stores taps silently until OnOK reports them.
                UnityHost.SetField(sl, "inputtype", "OK");
                Piece.Fill(sl, "sprites", s);
                Piece.Fill(sl, "buttons", b);
            });
            var got = new List<string>();
            sl.OnCheck += k => got.Add(Piece.Keys(k));

            sl.OnButtonKey(1); sl.OnButtonKey(1);
            // Two taps on button 1 move it to the third sprite, s[2].
            Assert.Same(s[2], b[1].GetSprite);
            Assert.Empty(got);                  // OK mode: only OnOK reports
            sl.OnOK();
            Assert.Equal(new[] { "0,2" }, got);

            // Error greys every button, the OK button included, and turns their colliders off.
            // After 1.1 s the colours and colliders are expected to be back.
            sl.Error();
            Assert.True(sl.IsError);
            Assert.Equal(Color.gray, b[2].color);
            Assert.False(b[0].IsColl);
            UnityHost.Run(1.1f);
            Assert.False(sl.IsError);
            Assert.Equal(Color.white, b[0].color);
            Assert.True(b[0].IsColl);

            // After Finish a tap changes nothing: b[0] still has no sprite and the colliders stay
            // off until Init turns them back on.
            sl.Finish();
            sl.OnButtonKey(0);
            Assert.Null(b[0].GetSprite);
            Assert.False(b[1].IsColl);
            sl.Init();
            Assert.True(b[1].IsColl);
        }

        [Fact]
        public void J41_Labellock()
        {
            Labellock ll = null;
            var s = new[] { Sprite.Create("l0"), Sprite.Create("l1"), Sprite.Create("l2") };
            var labels = new List<ButtonLabel>();
            UnityHost.Build(() =>
            {
                ll = Piece.Make<Labellock>("labellock");
                UnityHost.SetField(ll, "labelsprites", s);
                for (int i = 0; i < 2; i++)
                {
                    // Labels are children named "0" and "1", because OnButtonTap takes the button
                    // name as a string.
                    var bl = Piece.Make<ButtonLabel>(i.ToString(), ll.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(BgObjEvent));
                    UnityHost.SetField(bl, "label", bl.GetComponent<SpriteRenderer>());
                    labels.Add(bl);
                }
            });
            var got = new List<string>();
            ll.Init(k => got.Add(Piece.Keys(k)));

            ll.OnButtonTap("1"); ll.OnButtonTap("1");
            Assert.Same(s[2], labels[1].LabelSprite);
            // PushkeyInit resets the stored keys, so the next tap on "1" starts from 0 again and
            // reaches 1, reporting "0,1".
            ll.PushkeyInit();
            ll.OnButtonTap("1");
            Assert.Same(s[1], labels[1].LabelSprite);
            Assert.Equal(new[] { "0,1", "0,2", "0,1" }, got);
            ll.CollDisable();
            Assert.False(labels[0].GetComponent<BgObjEvent>().IsColl);
        }

        [Fact]
        public void J42_Text3DLock()
        {
            Text3DLock num = null, str = null;
            ButtonTextMesh[] b = null;
            UnityHost.Build(() =>
            {
                num = Piece.Make<Text3DLock>("number");
                str = Piece.Make<Text3DLock>("string");
                b = new[] { Piece.Make<ButtonTextMesh>("t0", null, typeof(TextMesh)),
                    Piece.Make<ButtonTextMesh>("t1", null, typeof(TextMeshPro)), Piece.Make<ButtonTextMesh>("t2", null, typeof(TextMesh)) };
                UnityHost.SetField(b[0], "textmesh", b[0].GetComponent<TextMesh>());
                UnityHost.SetField(b[1], "textmeshpro", b[1].GetComponent<TextMeshPro>());
                UnityHost.SetField(b[2], "textmesh", b[2].GetComponent<TextMesh>());
                // In NUMBER mode the buttons show digits and the report is the digits
                // concatenated. The TextMeshPro button starts at "0".
                UnityHost.SetField(num, "inputtype", "NUMBER");
                Piece.Fill(num, "buttons", b[0], b[1]);
                Piece.Fill(str, "labels", "A", "B");
                Piece.Fill(str, "buttons", b[2]);
            });
            var got = new List<string>();
            ButtonTextMesh changed = null;
            num.OnCheck += v => got.Add(v);
            str.OnCheck += v => got.Add(v);
            num.OnStringChange += x => changed = x;

            Assert.Equal("0", b[1].GetTextMeshPro.text);
            // Taps go 1→1, 1→2, then button 0 to 1, giving reports "01", "02", "12".
            // OnStringChange hands over the button changed last.
            num.OnTextMesh(1); num.OnTextMesh(1); num.OnTextMesh(0);
            Assert.Same(b[0], changed);
            Assert.Equal("2", b[1].GetTextMeshPro.text);
            // The string lock cycles its labels "A", "B". Two taps on its only button report "B"
            // then "A", ending on "A".
            str.OnTextMesh(0); str.OnTextMesh(0);
            Assert.Equal(new[] { "01", "02", "12", "B", "A" }, got);
            Assert.Equal("A", b[2].GetTextMesh.text);
        }

        [Fact]
        public void J43_ToggleLock()
        {
            ToggleLock tl = null; var push = new List<GameObject>();
            UnityHost.Build(() =>
            {
                tl = Piece.Make<ToggleLock>("togglelock");
                for (int i = 0; i < 2; i++)
                {
                    var tb = Piece.Make<ToggleButton>("t" + i, tl.transform);
                    // Each toggle button switches between a normal object and a push object, and
                    // the push object starts hidden.
                    var n = new GameObject("normal"); var p = new GameObject("push");
                    p.SetActive(false);
                    UnityHost.SetField(tb, "normal", n);
                    UnityHost.SetField(tb, "push", p);
                    push.Add(p);
                    Piece.Fill(tl, "buttons", tb);
                }
            });
            var got = new List<string>();
            tl.OnCheck += k => got.Add(Piece.Keys(k));

            tl.OnButtonTap(1);
            Assert.True(push[1].activeSelf);
            tl.OnButtonTap(0); tl.OnButtonTap(1);
            // Once IsAnswer is set the fourth tap is ignored. Nothing more is reported and push[1]
            // stays as the third tap left it, hidden.
            tl.IsAnswer = true;
            tl.OnButtonTap(1);
            Assert.Equal(new[] { "0,1", "1,1", "1,0" }, got);
            Assert.False(push[1].activeSelf);
        }

        [Fact]
        public void J44_SequenceLocks()
        {
            CountLock cl = null; UpCountLock ul = null; SpriteCountLock sl = null;
            ButtonSprite[] b = null; UpObjEvent[] u = null; GameObject normal = null;
            UnityHost.Build(() =>
            {
                cl = Piece.Make<CountLock>("countlock");
                b = new[] { Piece.Btn("b0"), Piece.Btn("b1"), Piece.Btn("b2") };
                Piece.Fill(cl, "buttons", b);
                ul = Piece.Make<UpCountLock>("upcountlock");
                u = new[] { Piece.Make<UpObjEvent>("u0", null, typeof(BoxCollider2D)), Piece.Make<UpObjEvent>("u1", null, typeof(BoxCollider2D)) };
                foreach (var e in u) e.Init();
                normal = new GameObject("normal0");
                UnityHost.SetField(ul, "buttons", u);
                UnityHost.SetField(ul, "normals", new[] { normal });
                sl = Piece.Make<SpriteCountLock>("spritecountlock");
            });
            var got = new List<string>();
            cl.OnCheck += k => got.Add(Piece.Keys(k));
            ul.OnCheck += k => got.Add("u" + Piece.Keys(k));
            sl.OnCheck += k => got.Add("s" + Piece.Keys(k));

            // CountLock records taps in order, so tap 2 then tap 0 reports "2" and then "2,0".
            cl.OnButtonTap(2); cl.OnButtonTap(0);
            cl.Error();                          // clears and locks for errtime
            Assert.Equal(Color.gray, b[1].color);
            // This tap lands during the error lockout and is ignored. After 1.1 s the keys are
            // cleared, so the next tap reports just "1".
            cl.OnButtonTap(1);
            UnityHost.Run(1.1f);
            cl.OnButtonTap(1);
            // After Finish, tap 0 is ignored and its collider stays off.
            cl.Finish();
            cl.OnButtonTap(0);
            Assert.False(b[0].IsColl);

            // A pressed button loses its collider and its normal object hides. After both buttons
            // are pressed and 0.2 s passes, all colliders and the normal object come back.
            ul.OnButtonTap(0);
            Assert.False(u[0].IsColl);
            Assert.False(normal.activeSelf);
            ul.OnButtonTap(1);
            UnityHost.Run(0.2f);
            Assert.True(u[0].IsColl && u[1].IsColl && normal.activeSelf);
            // Clear empties the keys, so tapping 1 reports "u1" alone.
            ul.Clear(); ul.OnButtonTap(1);

            // With no buttons the sprite count lock still records indices. Repeats are kept
            // ("s1,1"), and Clear restarts the list.
            sl.OnButtonTap(1); sl.OnButtonTap(1); sl.Clear(); sl.OnButtonTap(0);
            Assert.Equal(new[] { "2", "2,0", "1", "u0", "u0,1", "u1", "s1", "s1,1", "s0" }, got);
        }

        [Fact]
        public void J45_NeedleDialAndRotatingButtons()
        {
            RoteLock rl = null; RotationLock tl = null;
            Transform needle = null; BgObjEvent knob = null; BgObjEvent[] r = null;
            UnityHost.Build(() =>
            {
                rl = Piece.Make<RoteLock>("rotelock");
                needle = Piece.Make<Transform>("needle", rl.transform);
                knob = Piece.Bg("knob", rl.transform);
                UnityHost.SetField(rl, "needles", new[] { needle });
                UnityHost.SetField(rl, "buttons", new[] { knob });
                UnityHost.SetField(rl, "interval", 0.2f);
                UnityHost.SetField(rl, "pushkeys", new[] { 0 });
                tl = Piece.Make<RotationLock>("rotationlock");
                r = new[] { Piece.Bg("r0", tl.transform), Piece.Bg("r1", tl.transform) };
                Piece.Fill(tl, "buttons", r);
                UnityHost.SetField(tl, "oktype", "ON");
            });
            var got = new List<string>();
            rl.OnCheck += k => got.Add(Piece.Keys(k));
            tl.OnCheck += k => got.Add("r" + Piece.Keys(k));

            // While pressed, the knob has no collider and is scaled to 0.9. After the 0.2 s
            // interval it returns to 1, and the needle has turned −30° (330).
            rl.OnButtonTap(0);
            Assert.False(knob.IsColl);
            Assert.Equal(0.9f, knob.LocalScale.x, 3);
            UnityHost.Run(0.3f);
            Assert.Equal(330f, Piece.Z(needle), 2);
            Assert.True(knob.IsColl);
            Assert.Equal(1f, knob.LocalScale.x, 3);

            // IsRotation is true only while the button turns. One tap turns r[1] −90° (270). With
            // oktype "ON" only OnOK reports, giving "r0,1".
            tl.OnButtonTap(1);
            Assert.True(tl.IsRotation);
            UnityHost.Run(0.2f);
            Assert.False(tl.IsRotation);
            Assert.Equal(270f, Piece.Z(r[1]), 2);
            tl.OnOK();
            Assert.Equal(new[] { "1", "r0,1" }, got);
        }

        [Fact]
        public void J46_ClockRotation()
        {
            ClockRotation cr = null; BgObjEvent[] h = null;
            var s = Piece.Stage((s, room) =>
            {
                cr = StageScenes.Make<ClockRotation>("clock", room.transform, "values", new[] { 0, 5 });
                h = new[] { s.BgObj(room, "h0", -1, 0), s.BgObj(room, "h1", 1, 0) };
                // k copies i because a lambda capturing the loop variable of a for loop would see
                // its final value, 2, for both handles.
                for (int i = 0; i < 2; i++) { int k = i; StageScenes.Wire(h[i], "upevent", () => cr.OnHandlesTap(k)); }
                Piece.Fill(cr, "handles", h);
                Piece.Fill(cr, "buttons", h);
            });
            Assert.True(s.Boot());
            var got = new List<string>();
            cr.OnCheck += k => got.Add(Piece.Keys(k));

            // Tapping h[1] turns it to 180 within 0.3 s. Its collider is off during the turn and
            // back afterwards.
            s.TapBg(h[1]);
            Assert.True(s.Bg.IsColl);            // the stage is locked while the handle turns
            Assert.False(h[1].IsColl);
            UnityHost.Run(0.3f);
            Assert.False(s.Bg.IsColl);
            Assert.True(h[1].IsColl);
            Assert.Equal(180f, Piece.Z(h[1]), 2);
            s.TapBg(h[0]);
            UnityHost.Run(0.3f);
            Assert.Equal(330f, Piece.Z(h[0]), 2);
            Assert.Equal(new[] { "0,6", "1,6" }, got);
            cr.CollDisable();
            Assert.False(h[0].IsColl);
        }

        [Fact]
        public void J47_ObjectRotation()
        {
            ObjectRotation or = null; BgObjEvent[] t = null;
            UnityHost.Build(() =>
            {
                or = Piece.Make<ObjectRotation>("objectrotation");
                var parent = Piece.Make<Transform>("tiles", or.transform);
                t = new[] { Piece.Bg("t0", parent), Piece.Bg("t1", parent), Piece.Bg("t2", parent) };
                // Quarter turns are −90° each, so a tile placed at 90° counts as 3 (90 ≡ −270)
                // with rate 4.
                t[2].LocalRotation = Quaternion.Euler(0, 0, 90);   // placed turned: three quarter turns on
                UnityHost.SetField(or, "rotationobj", parent);
                UnityHost.SetField(or, "rate", 4);
            });
            var got = new List<string>();
            or.Init(k => got.Add(Piece.Keys(k)));

            // Tapping t1 turns it −90° to 270, and its key becomes 1. The report "0,1,3" includes
            // t2's starting 3.
            or.OnObjTap(1);
            Assert.False(t[1].IsColl);
            UnityHost.Run(0.3f);
            Assert.Equal(270f, Piece.Z(t[1]), 2);
            Assert.True(t[1].IsColl);
            // t2 goes 90 − 90 = 0 and its count wraps from 3 to 0 under rate 4, reporting "0,1,0".
            or.OnObjTap(2);
            UnityHost.Run(0.3f);
            Assert.Equal(0f, Piece.Z(t[2]), 2);
            Assert.Equal(new[] { "0,1,3", "0,1,0" }, got);
        }

        [Fact]
        public void J48_ClockHandRotation()
        {
            ClockHandRotation ch = null; BgObjEvent[] h = null;
            UnityHost.Build(() =>
            {
                ch = Piece.Make<ClockHandRotation>("clock");
                h = new[] { Piece.Bg("hour", ch.transform), Piece.Bg("minute", ch.transform), Piece.Bg("second", ch.transform) };
                Piece.Fill(ch, "hands", h);
            });
            var got = new List<string>();
            ch.OnCheck += k => got.Add(Piece.Keys(k));

            // Taps add to the time: the hour tap gives 1:00:00, and the minute tap adds 59, giving
            // 1:59:00.
            ch.OnHourTap();
            UnityHost.Run(0.2f);
            ch.OnMinuteTap(59);
            // The 5-second tap is ignored because it arrives while the minute hand is still
            // turning. This is why the later 30-second tap gives 30 and not 35.
            ch.OnSecondTap(5);                   // ignored while a hand turns
            UnityHost.Run(0.2f);
            Assert.Equal(6f, Piece.Z(h[1]), 2);
            // The hour hand sits at −(30 + 59 × 0.5) = −59.5°, which reads 300.5. The minute hand
            // sits at −354°, which reads 6.
            Assert.Equal(300.5f, Piece.Z(h[0]), 2); // the hour hand follows the minutes
            ch.OnSecondTap(30);
            UnityHost.Run(0.2f);
            Assert.Equal(180f, Piece.Z(h[2]), 2);
            // Thirty seconds add −3° to the minute hand: −357° reads 3. The second hand sits at
            // −180°.
            Assert.Equal(3f, Piece.Z(h[1]), 2);  // the minute hand follows the seconds
            // 30 + 29 seconds gives the final report "1,59,59".
            ch.OnSecondTap(29);
            UnityHost.Run(0.2f);
            Assert.Equal(new[] { "1,0,0", "1,59,0", "1,59,30", "1,59,59" }, got);
        }

        [Fact]
        public void J49_PointLock()
        {
            PointLock pl = null; PointLever[] l = null;
            UnityHost.Build(() =>
            {
                pl = Piece.Make<PointLock>("pointlock");
                l = new[] { Piece.At<PointLever>("l0", 0, 1), Piece.At<PointLever>("l1", 3, 0) };
                // A vertical lever moves along y only and a horizontal one along x only, keeping
                // its other coordinate.
                l[1].direction = PointLever.Direction.VERTICAL;
                UnityHost.SetField(pl, "interval", 0.2f);
                foreach (var x in l) UnityHost.SetField(x, "cache", x.transform);
                Piece.Fill(pl, "levers", l);
                foreach (var stops in new[] { new[] { 0f, 2f, 4f }, new[] { 0f, 5f } })
                {
                    // Lever 0 has stops at 0, 2 and 4, and lever 1 at 0 and 5. Each stop Transform
                    // sits at (s, s).
                    var c = new PointLock.TransformChild { t_list = new StageExtension.TransformList() };
                    foreach (var s in stops) c.t_list.Add(Piece.At<Transform>("stop", s, s).transform);
                    Piece.Fill(pl, "targets", c);
                }
            });
            var got = new List<string>();
            pl.OnCheck += v => got.Add(v);

            // Lever 0 moves to its next stop (x 2, y kept at 1). The report concatenates each
            // lever's stop index, giving "10".
            pl.OnLever(0);
            Assert.True(l[0].IsMove);
            UnityHost.Run(0.3f);
            Assert.Equal(new Vector3(2, 1, 0), l[0].Position);
            pl.OnLever(1);
            UnityHost.Run(0.3f);
            Assert.Equal(new Vector3(3, 5, 0), l[1].Position);
            // Lever 1 wraps from its last stop back to 0, reporting "10" again.
            pl.OnLever(1);
            Assert.Equal(new[] { "10", "11", "10" }, got);
        }

        [Fact]
        public void J50_ChangeLock()
        {
            ChangeLock cl = null; BgObjEvent[] c = null;
            var s = new[] { Sprite.Create("c0"), Sprite.Create("c1"), Sprite.Create("c2") };
            UnityHost.Build(() =>
            {
                cl = Piece.Make<ChangeLock>("changelock");
                c = new[] { Piece.Bg("c0", cl.transform), Piece.Bg("c1", cl.transform), Piece.Bg("c2", cl.transform) };
                for (int i = 0; i < 3; i++) { c[i].LocalPosition = new Vector3(i, 1, 0); c[i].sprite = s[i]; }
                Piece.Fill(cl, "contents", c);
            });
            var got = new List<string>();
            cl.OnCheck += k => got.Add(Piece.Keys(k));

            // The first tap raises c0 by 0.2 to mark it selected.
            cl.OnContents(0);
            Assert.Equal(1.2f, c[0].LocalPosition.y, 3);
            // The second tap swaps sprites between c0 and c2 and lowers c0. The report "2,1,0"
            // gives each slot's sprite index.
            cl.OnContents(2);
            Assert.Equal(1f, c[0].LocalPosition.y, 3);
            Assert.Same(s[2], c[0].sprite);
            Assert.Same(s[0], c[2].sprite);
            Assert.Equal(new[] { "2,1,0" }, got);

            cl.OnContents(1);
            // PointReset lowers the raised piece. ContentsShow turns hidden renderers back on.
            cl.PointReset();
            Assert.Equal(1f, c[1].LocalPosition.y, 3);
            c[1].IsRender = false;
            cl.ContentsShow();
            Assert.True(c[1].IsRender);
        }

        [Fact]
        public void J52_TwoTapExchange()
        {
            ObjctExchange ex = null; UpObjEvent[] o = null;
            UnityHost.Build(() =>
            {
                ex = Piece.Make<ObjctExchange>("exchange");
                // Pieces sit at x −1, 0 and 1 and carry sprites named "a", "b" and "c", so the
                // order can be read from the names.
                o = new[] { "a", "b", "c" }.Select((n, i) => Piece.At<UpObjEvent>(n, i - 1, 0, ex.transform, typeof(SpriteRenderer), typeof(BoxCollider2D))).ToArray();
                foreach (var u in o) u.GetComponent<SpriteRenderer>().sprite = Sprite.Create(u.name);
                UnityHost.SetField(ex, "exchangeobjs", o.ToList());
            });
            foreach (var u in o) u.Init();
            List<int> got = null;
            // The callback keeps its own copy of the reported keys.
            ex.Init(k => got = new List<int>(k));
            string Sprites() => string.Join("", o.Select(u => u.GetComponent<SpriteRenderer>().sprite.name));

            // The first tap lifts the piece; tapping it again puts it back, and nothing is reported.
            ex.OnObjTap(1);
            // While a piece is lifted, the other pieces' colliders are off. The lift is 0.3 in
            // local y.
            Assert.False(o[0].IsColl);
            UnityHost.Run(0.5f);
            Assert.Equal(0.3f, o[1].transform.localPosition.y, 3);
            Assert.True(o[0].IsColl);
            ex.OnObjTap(1);
            UnityHost.Run(0.5f);
            Assert.Equal(0f, o[1].transform.localPosition.y, 3);
            Assert.Null(got);

            // Two different pieces swap their sprites and orders.
            ex.OnObjTap(0);
            UnityHost.Run(0.5f);
            ex.OnObjTap(2);
            // Swapping pieces 0 and 2 reports "2,1,0" and reverses the sprites to "cba". The first
            // piece drops back to y 0.
            Assert.Equal("2,1,0", Piece.Keys(got));
            Assert.Equal("cba", Sprites());
            Assert.Equal(0f, o[0].transform.localPosition.y, 3);
            ex.IsAnswer = true;
            // With IsAnswer set the tap lifts nothing, so the other pieces keep their colliders.
            ex.OnObjTap(0);
            Assert.True(o[1].IsColl);
        }
    }
}
