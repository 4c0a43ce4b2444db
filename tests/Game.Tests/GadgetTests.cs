/*
 * Drives stage gadget components built with the Piece helpers and checks screw tweens, alpha and
 * colour groups, moves to targets and open/close toggles. Fields are wired by name through
 * UnityHost.SetField or Piece.Fill, and tweens advance by simulated seconds through UnityHost.Run.
 * The checks then read positions, alpha values, active flags and the sounds played. Run times are
 * set just past a tween's length, so its end state can be compared exactly.
 */
using System.Collections.Generic;
using EscapeSystem;
using StageExtension;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GadgetTests : EngineTest
    {
        [Fact]
        public void J57_TweenScrew()
        {
            TweenScrew ts = null; var s = new List<BgObjEvent>();
            UnityHost.Build(() =>
            {
                ts = Piece.Make<TweenScrew>("screws");
                // Each of the two screws gets a TweenObj that turns it 90° about z in 0.5 s and,
                // when done, reports its own collider to the TweenScrew.
                for (int i = 0; i < 2; i++)
                {
                    s.Add(Piece.Bg("screw" + i, ts.transform));
                    var t = s[i].gameObject.AddComponent<TweenObj>();
                    UnityHost.SetField(t, "duration", 0.5f);
                    UnityHost.SetField(t, "rotation", new Vector3(0, 0, 90));
                    // coll is a fresh local in each pass of the loop, so each listener keeps its
                    // own screw's collider.
                    var coll = s[i].GetColl2D;
                    t.onFinished.AddPersistentListener(() => ts.TweenFinish(coll));
                    // The TweenObj is added to the screws list the TweenScrew already holds, while
                    // the screw objects go in through screwobjs.
                    UnityHost.GetField<List<TweenObj>>(ts, "screws").Add(t);
                }
                UnityHost.SetField(ts, "screwobjs", s);
            });
            bool allow = false, done = false; var counts = new List<int>();
            // OnTapEbent acts as a gate: a tap goes ahead only while it returns true.
            ts.OnTapEbent += () => allow;
            // OnTapFinishEbent receives 1 after the first screw finishes and 2 after the second.
            ts.OnTapFinishEbent += counts.Add;
            ts.OnFinish += () => done = true;
            ts.Init();

            ts.OnScrew(0);                       // refused
            allow = true;
            // An allowed tap turns the screw's collider off at once, before the tween has run.
            ts.OnScrew(0);
            Assert.False(s[0].IsColl);
            // 0.6 s is past the 0.5 s tween, so the screw has made its full 90° turn and faded
            // out; with one screw left, OnFinish has not fired yet.
            UnityHost.Run(0.6f);
            Assert.Equal(90f, Piece.Z(s[0]), 2);
            Assert.Equal(0f, s[0].GetSpriteRenderer.color.a, 3);
            Assert.False(done);
            ts.OnScrew(1);
            UnityHost.Run(0.6f);
            Assert.True(done);
            Assert.Equal(new[] { 1, 2 }, counts);
        }

        [Fact]
        public void J58_SpriteGroupFadesAndColours()
        {
            SpriteGroupTweenAlpha fade = null; SpriteGroup ga = null, gc = null; SpriteColorCopy cc = null;
            SpriteRenderer[] r = null;
            UnityHost.Build(() =>
            {
                r = new[] { Piece.Make<SpriteRenderer>("r0"), Piece.Make<SpriteRenderer>("r1"), Piece.Make<SpriteRenderer>("r2"),
                    Piece.Make<SpriteRenderer>("r3"), Piece.Make<SpriteRenderer>("self") };
                // The fade object carries a BoxCollider2D, which is wired in as coll.
                fade = Piece.Make<SpriteGroupTweenAlpha>("fade", null, typeof(BoxCollider2D));
                UnityHost.SetField(fade, "_from", 1f);
                UnityHost.SetField(fade, "coll", fade.GetComponent<BoxCollider2D>());
                UnityHost.SetField(fade, "tween_groups", new[] { r[0], r[1] });
                // The component is disabled so nothing runs until Play; the half-second delay
                // counts in every run time below.
                fade.delay = 0.5f;
                fade.enabled = false;
                ga = Piece.Make<SpriteGroup>("alpha");
                UnityHost.SetField(ga, "animatype", "Alpha");
                UnityHost.SetField(ga, "groups", new[] { r[2] });
                gc = Piece.Make<SpriteGroup>("color");
                UnityHost.SetField(gc, "groups", new[] { r[3] });
                cc = Piece.Make<SpriteColorCopy>("copy");
                UnityHost.SetField(cc, "self", r[4]);
                UnityHost.SetField(cc, "copy", r[3]);
            });
            int finished = 0; float told = -1;
            fade.OnFinish.AddPersistentListener(() => finished++);
            UnityHost.GetField<ChangeAlpha>(ga, "OnChangeAlpha").AddPersistentListener(a => told = a);

            fade.Play();
            UnityHost.Run(1f);                   // 0.5 s delay, then about half the fade
            Assert.InRange(r[1].color.a, 0.3f, 0.8f);
            // Another 0.6 s finishes the fade: alpha reaches 0, IsFinished is set and IsPlaying is
            // cleared.
            UnityHost.Run(0.6f);
            Assert.Equal(0f, r[0].color.a);
            Assert.True(fade.IsFinished && !fade.IsPlaying);
            // ResetParam(0, 1) turns the fade round; 1.1 s brings alpha back to 1, and OnFinish
            // has now been raised twice.
            fade.ResetParam(0f, 1f);
            fade.Play();
            UnityHost.Run(1.1f);
            Assert.Equal(1f, r[1].color.a);
            Assert.Equal(2, finished);
            fade.ResetParam();                   // the same fade again: the delay, then about half of it
            fade.Play();
            UnityHost.Run(1f);
            Assert.InRange(r[1].color.a, 0.2f, 0.8f);

            // ga uses the Alpha type, so it writes the value to its renderer's alpha and passes it
            // to OnChangeAlpha; gc, with no type set, writes the whole colour.
            UnityHost.SetField(ga, "alpha", 0.25f);  // as its animation moves the value
            UnityHost.SetField(gc, "color", Color.green);
            // Two frames let green pass from gc to r[3] and from there to r[4] through
            // SpriteColorCopy.
            UnityHost.Step(2);
            Assert.Equal(0.25f, r[2].color.a);
            Assert.Equal(0.25f, told);
            Assert.Equal(Color.green, r[3].color);
            Assert.Equal(Color.green, r[4].color);
        }

        [Fact]
        public void J59_MovesToATarget()
        {
            ObjectLiner ol = null; Transform target = null; Mochi m = null;
            BgObjEvent[] selfs = null; Transform[] spots = null;
            UnityHost.Build(() =>
            {
                // The target sits at (4, 2), and the liner is given 1 s to reach it.
                target = Piece.At<Transform>("target", 4, 2);
                ol = Piece.Make<ObjectLiner>("liner");
                UnityHost.SetField(ol, "target_obj", target);
                UnityHost.SetField(ol, "time", 1f);
                m = Piece.Make<Mochi>("mochi");
                selfs = new[] { Piece.Bg("m0", m.transform), Piece.Bg("m1", m.transform) };
                spots = new[] { Piece.At<Transform>("p0", 5, 5), Piece.At<Transform>("p1", 7, 7) };
                // m1 starts at (1, 0, 0), the place OnMochi must later return it to.
                selfs[1].LocalPosition = new Vector3(1, 0, 0);
                Piece.Fill(m, "selfs", selfs);
                Piece.Fill(m, "targets", spots);
            });
            int ended = 0;
            // The completion callback is registered on the liner's AddEventDelegate.
            ol.GetComponent<AddEventDelegate>().AddEvent(() => ended++);

            UnityHost.Run(0.5f);
            // Trace: the expected (2, 1) after 0.5 of the 1 s move is halfway to (4, 2), so the
            // move runs evenly from the origin.
            Assert.Equal(2f, ol.transform.position.x, 3);
            Assert.Equal(1f, ol.transform.position.y, 3);
            // Once past the end, the liner sits exactly on the target, has called back once and
            // has disabled itself.
            UnityHost.Run(0.6f);
            Assert.Equal(target.position, ol.transform.position);
            Assert.Equal(1, ended);
            Assert.False(ol.enabled);

            m.OnMochi(1);
            Assert.Equal(new Vector3(7, 7, 0), selfs[1].LocalPosition);
            // OnMochi(i) moves selfs[i] to spots[i], and moving m0 sends m1 back to its starting
            // place.
            m.OnMochi(0);
            Assert.Equal(new Vector3(5, 5, 0), selfs[0].LocalPosition);
            Assert.Equal(new Vector3(1, 0, 0), selfs[1].LocalPosition);
        }

        [Fact]
        public void J60_StageGadgets()
        {
            Bg1_Shelf shelf = null; Box box = null; FrontAndBack fb = null; Armoire ar = null;
            // d[i, j] is drawer row i (0 the top, 2 the bottom) in sprite j; the checks below show
            // j 1 as the open sprite and j 0 as the closed one.
            var d = new BgObjEvent[3, 2]; GameObject close = null, open = null, front = null, back = null;
            BgObjEvent cover = null;
            UnityHost.Build(() =>
            {
                shelf = Piece.Make<Bg1_Shelf>("shelf");
                for (int i = 0; i < 3; i++)
                {
                    var sub = new BgObjEventSubList();
                    var list = new BgObjEventList();
                    // Each row's two sprites go into a BgObjEventList inside a BgObjEventSubList,
                    // which is passed to the shelf's drawers field.
                    for (int j = 0; j < 2; j++) list.Add(d[i, j] = Piece.Bg("drawer" + i + j, shelf.transform));
                    UnityHost.SetField(sub, "list", list);
                    Piece.Fill(shelf, "drawers", sub);
                }
                box = Piece.Make<Box>("box");
                UnityHost.SetField(box, "enabletype", "ON");
                UnityHost.SetField(box, "close", close = new GameObject("close"));
                UnityHost.SetField(box, "open", open = new GameObject("open"));
                fb = Piece.Make<FrontAndBack>("frontandback");
                UnityHost.SetField(fb, "enabletype", "ON");
                UnityHost.SetField(fb, "front", front = new GameObject("front"));
                UnityHost.SetField(fb, "back", back = new GameObject("back"));
                ar = Piece.Make<Armoire>("armoire", null, typeof(Animator));
                // The cover starts at (1, 1), the place ArmoireClose returns it to.
                cover = Piece.At<BgObjEvent>("cover", 1, 1, ar.transform);
                UnityHost.SetField(ar, "armoire", ar.GetComponent<Animator>());
                UnityHost.SetField(ar, "armoire_cover", cover);
            });
            Assert.False(open.activeSelf);          // OnEnable closes the box
            Assert.True(front.activeSelf && !back.activeSelf);

            shelf.OnOpenTopDrawer(true);
            Assert.True(d[0, 1].IsActive && !d[0, 0].IsActive);
            // Opening the bottom drawer also shuts the top one, so d[0, 0] shows again.
            shelf.OnOpenBottomDrawer(false);
            Assert.True(d[0, 0].IsActive && !d[0, 1].IsActive && d[2, 1].IsActive);
            shelf.OnCloseBottomDrawer(true);
            Assert.True(d[2, 0].IsActive && !d[2, 1].IsActive);

            box.OnOpen(true);
            Assert.True(open.activeSelf && !close.activeSelf);
            box.OnClose(false);
            Assert.True(close.activeSelf && !open.activeSelf);

            fb.OnFront();
            // OnFront shows the back and leaves IsFront false; OnBack does the reverse.
            Assert.True(back.activeSelf && !fb.IsFront);
            fb.OnBack();
            Assert.True(front.activeSelf && fb.IsFront);

            ar.OnArmoire();
            Assert.Equal("open", ar.GetComponent<Animator>().CurrentState);
            cover.LocalPosition = new Vector3(3, 0, 0);
            ar.ArmoireClose();
            Assert.Equal(new Vector3(1, 1, 0), cover.LocalPosition);
            // Only the calls given true, plus the armoire, make a sound: open top, close bottom,
            // open box, then the armoire door. The calls given false and the front/back flips stay
            // silent.
            Assert.Equal(new[] { "drawer", "drawer", "shelf_box_open", "door_open" }, AudioController.Played);
        }
    }
}
