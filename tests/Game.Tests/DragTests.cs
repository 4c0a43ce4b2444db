/*
 * Tests the drag, swipe, flick, rotation and joystick components by feeding them input one frame
 * at a time. The Mouse and Finger helpers map a world point to a screen point through a camera,
 * set that input and step one frame, so each call is one frame. Touch gestures end with
 * Input.SetTouches() and one more step, which empties the touch list. Some tests build bare
 * objects under UnityHost.Build with cameras from Cam. Others build a stage through Piece.Stage,
 * boot it, and drive its up or background camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EscapeSystem;
using UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DragTests : EngineTest
    {
        // A camera as the scenes hold it: 100 pixels a world unit.
        static Camera Cam(float z = -10)
        {
            var cam = Piece.Make<Camera>("camera", null, typeof(UICamera));
            cam.transform.position = new Vector3(0, 0, z);
            // Half the view height is 3.6 units; at 100 pixels a unit the full height is 7.2
            // units, or 720 pixels.
            cam.orthographicSize = 3.6f;
            return cam;
        }

        // The mouse at a world point, pressed or not, for a frame.
        static void Mouse(float x, float y, bool pressed)
        {
            // z 0 puts the point on the pieces' plane before it is mapped to the screen.
            Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)), pressed);
            UnityHost.Step();
        }

        static void Finger(Camera cam, float x, float y, TouchPhase phase)
        {
            // The phase tells the listening components whether the touch begins, moves or ends
            // this frame.
            StageScenes.Finger(cam.WorldToScreenPoint(new Vector3(x, y, 0)), phase);
            UnityHost.Step();
        }

        [Fact]
        public void J51_ObjectRangeHit()
        {
            ObjectRangeHit orh = null; UpObjEvent[] a = null; Transform[] r = null;
            var s = Piece.Stage((s, room) =>
            {
                var box = s.CloseUp("box");
                var ranges = StageScenes.Go("ranges", box.transform);
                // Two drop slots, r0 at local x 1 and r1 at x 2.5 under the box, each found by its
                // PolygonCollider2D.
                r = new[] { StageScenes.Go("r0", ranges.transform, 1, 0), StageScenes.Go("r1", ranges.transform, 2.5f, 0) }
                    .Select(g => StageScenes.Add<PolygonCollider2D>(g).transform).ToArray();
                var area = StageScenes.Add<SpriteRenderer>(StageScenes.Go("area", box.transform, 0, 0, 1));
                area.sprite = Sprite.Create("area", 6, 4);
                orh = StageScenes.Make<ObjectRangeHit>("rangehit", box.transform, "rangesprite", area, "objpareent", box.transform, "rangeparent", ranges.transform);
                // Three pieces at local x -2 and y 0, 1.5 and -1.5, one more than there are slots.
                a = new[] { s.UpObj(box, "a0", -2, 0), s.UpObj(box, "a1", -2, 1.5f), s.UpObj(box, "a2", -2, -1.5f) };  // more pieces than slots
                for (int i = 0; i < a.Length; i++)
                {
                    // k is fixed per pass, so each down handler reports its own piece index.
                    int k = i;
                    StageScenes.Add<TweenPosition>(a[i].gameObject).enabled = false;
                    StageScenes.Wire(a[i], "downevent", () => orh.OnAnimalDown(k));
                    StageScenes.Wire(a[i], "moveevent", orh.UpDate);
                    StageScenes.Wire(a[i], "upevent", orh.OnAnimalRelease);
                }
            });
            Assert.True(s.Boot());
            s.Up.Show("box");
            UnityHost.Step(2);
            var got = new List<string>();
            // Each result Init's callback receives is turned into a string by Piece.Keys and kept
            // in got.
            orh.Init(s.Manager, k => got.Add(Piece.Keys(k)));
            orh.IsMove = true;

            Finger(s.UpCam, 98, 0, TouchPhase.Began);
            // From x 98 the finger moves in steps of 0.4, one frame each, up to 101, where the
            // last move and release happen.
            for (float x = 98.4f; x < 101; x += 0.4f) Finger(s.UpCam, x, 0, TouchPhase.Moved);
            Finger(s.UpCam, 101, 0, TouchPhase.Moved);
            Finger(s.UpCam, 101, 0, TouchPhase.Ended);
            // An empty touch list and one more frame end the gesture before the parent is checked.
            Input.SetTouches();
            UnityHost.Step();
            Assert.Same(r[0], a[0].Parent);
            Finger(s.UpCam, 98, -1.5f, TouchPhase.Began);
            // A straight line from (98, -1.5), on a2, to (102.5, 0): at k 12, x is 98 + 4.5 and y
            // is 1.5 - 1.5 = 0.
            for (float k = 1; k <= 12; k++) Finger(s.UpCam, 98 + 4.5f * k / 12, 1.5f * k / 12 - 1.5f, TouchPhase.Moved);
            Finger(s.UpCam, 102.5f, 0, TouchPhase.Ended);
            Input.SetTouches();
            UnityHost.Step();
            Assert.Same(r[1], a[2].Parent);
            orh.OnOK();

            orh.Reset();
            Assert.True(s.Up.IsCollLock);        // locked while the pieces go back
            // 0.6 seconds of virtual time lets the pieces finish going back and the lock lift.
            UnityHost.Run(0.6f);
            Assert.False(s.Up.IsCollLock);
            Assert.True((a[0].LocalPosition - new Vector3(-2, 0, -1)).magnitude < 1e-4);
            orh.OnOK();
            // The first result is the OnOK with a0 in r0 and a2 in r1; the second comes after
            // Reset put the pieces back.
            Assert.Equal(new[] { "0,-1,1", "-1,-1,-1" }, got);
        }

        [Fact]
        public void J53_DragWithinBounds()
        {
            DragMoveObject dm = null; DragObj dobj = null;
            UnityHost.Build(() =>
            {
                var cam = Cam();
                var rage = Piece.Make<BoxCollider2D>("rage");
                // A 4 by 4 box at the origin spans -2 to 2 on each axis.
                rage.size = new Vector2(4, 4);
                rage.transform.position = new Vector3(0, 0, 1);   // behind the piece
                dm = Piece.At<DragMoveObject>("piece", 2, 0, Piece.At<Transform>("shelf", -2, 0).transform, typeof(BoxCollider2D)); // at 0 in the world
                StageScenes.Set(dm, "viewcamera", cam, "self", dm.transform, "coll", dm.GetComponent<BoxCollider2D>(), "rage", rage);
                dobj = Piece.At<DragObj>("dragobj", 3, 23, null, typeof(BoxCollider2D));
                var up = Cam();                                   // not the main camera: it sees y 20 where the main sees 0
                up.transform.position = new Vector3(0, 20, -10);
                StageScenes.Set(dobj, "viewcamera", up, "cache", dobj.transform);
            });
            bool allow = false; DragMoveObject dropped = null;
            // The drag may start only when the press handler returns true; allow is read afresh on
            // each press.
            dm.OnMouseDonwEvent += () => allow;
            dm.OnMouseUpEvent += d => dropped = d;

            Mouse(0.2f, 0, true);  // refused
            Mouse(1.2f, 0.5f, true);
            Mouse(1.2f, 0.5f, false);
            // Refused, the press and the moves after it leave the piece at the origin and no drop
            // is reported.
            Assert.Equal(Vector3.zero, dm.Position);
            Assert.Null(dropped);
            allow = true;
            Mouse(0.2f, 0, true);
            Mouse(1.2f, 0.5f, true);
            // Pressed at x 0.2 and moved to (1.2, 0.5), the piece keeps its 0.2 offset from the
            // mouse and lands at (1, 0.5).
            Assert.Equal(1f, dm.Position.x, 3);
            Assert.Equal(0.5f, dm.Position.y, 3);
            Mouse(5.2f, 0, true);  // kept inside rage
            // With the same offset the mouse at 5.2 would put the piece at 5; it stops at 1.5,
            // half a unit short of rage's edge at 2.
            Assert.Equal(1.5f, dm.Position.x, 3);
            Mouse(5.2f, 0, false);
            Assert.Same(dm, dropped);
            dm.PositionInit();
            // PositionInit puts the piece back at its local (2, 0, 0) under the shelf.
            Assert.Equal(new Vector3(2, 0, 0), dm.LocalPosition);

            Mouse(3.4f, 3, true);
            Mouse(1, 1, true);
            // The up camera sees (3.4, 23) where the main one sees (3.4, 3), an offset of 0.4 from
            // dobj at x 3; moved to (1, 21), dobj lands at (0.6, 21).
            Assert.Equal(0.6f, dobj.transform.position.x, 3);
            Assert.Equal(21f, dobj.transform.position.y, 3);
        }

        [Fact]
        public void J54_DragRotation()
        {
            DragRotation dr = null; Transform disc = null;
            var s = Piece.Stage((s, room) =>
            {
                var ev = s.BgObj(room, "disc", 0, 0, 4, 4);
                disc = ev.transform;
                dr = StageScenes.Make<DragRotation>("dragrotation", room.transform, "objetype", "Bg", "disc", disc,
                    "dummypointer", StageScenes.Go("dummy", room.transform).transform);
                // CollObj is a private nested type, so each sensor is wrapped in one made by
                // reflection and added to both colls and exitcolls.
                var type = typeof(DragRotation).GetNestedType("CollObj", BindingFlags.NonPublic);
                var colls = UnityHost.GetField<IList>(dr, "colls");
                foreach (var (x, y) in new[] { (1, 1), (-1, 1), (-1, -1), (1, -1) })
                {
                    // Four 1.5-unit sensors at the corners (±1, ±1), around the circle the finger
                    // will trace.
                    var c = StageScenes.Add<BoxCollider2D>(StageScenes.Go("sensor", room.transform, x, y, 1)); // behind the disc
                    c.size = new Vector2(1.5f, 1.5f);
                    var o = Activator.CreateInstance(type, true);
                    UnityHost.SetField(o, "coll", c);
                    colls.Add(o);
                    UnityHost.GetField<List<Collider2D>>(dr, "exitcolls").Add(c);
                }
                StageScenes.Wire(ev, "downevent", dr.OnDown);
                StageScenes.Wire(ev, "moveevent", dr.OnDrag);
                StageScenes.Wire(ev, "upevent", dr.OnRelease);
            });
            Assert.True(s.Boot());
            // Starts at -1 so the first check proves the callback was called with 0.
            int turns = -1;
            dr.OnRotationCheck = n => turns = n;
            // The finger sits on a circle of radius 1.5 at the given angle; 0 degrees is (1.5, 0)
            // and 90 is (0, 1.5).
            void At(int deg, TouchPhase phase) => Finger(s.BgCam, 1.5f * Mathf.Cos(deg * Mathf.Deg2Rad), 1.5f * Mathf.Sin(deg * Mathf.Deg2Rad), phase);

            At(0, TouchPhase.Began);
            At(30, TouchPhase.Moved);
            Assert.Equal(0, turns);
            Assert.NotEqual(0f, Piece.Z(disc), 0);   // the disc follows the finger
            // From 0 to 720 degrees in 30-degree steps the finger goes round twice, reported as 2
            // turns.
            for (int d = 60; d <= 720; d += 30) At(d, TouchPhase.Moved);
            Assert.Equal(2, turns);
            At(720, TouchPhase.Ended);
            At(30, TouchPhase.Moved);                // released: no more drags
            Assert.Equal(2, turns);
        }

        [Fact]
        public void J55_Swipes()
        {
            Swipe sw = null; SwipeObj so = null; FlickTest ft = null; Transform mover = null;
            var s = Piece.Stage((s, room) =>
            {
                sw = StageScenes.Add<Swipe>(StageScenes.Go("swipe", room.transform, -3, 0), "camera", s.BgCam);
                StageScenes.Add<BoxCollider2D>(sw.gameObject);
                // This object fires finish only for a rightward move within its min and max.
                so = StageScenes.Add<SwipeObj>(StageScenes.Go("swipeobj", room.transform, 3, 0), "direction", "RIGHT", "min", 0.9f, "max", 1f, "viewcamera", s.BgCam);
                StageScenes.Add<BoxCollider2D>(so.gameObject);
                UnityHost.SetField(so, "cache", so.transform);
                var ev = s.BgObj(room, "flick", 0, 0, 4, 4);
                mover = StageScenes.Go("mover", room.transform, 0, 2).transform;
                ft = StageScenes.Make<FlickTest>("flicktest", room.transform, "test", mover);
                StageScenes.Wire(ev, "downevent", ft.OnDown);
                StageScenes.Wire(ev, "upevent", ft.OnRelease);
            });
            Assert.True(s.Boot());
            var got = new List<string>();
            // Each direction's event adds its own name to got.
            foreach (var d in new[] { "up", "down", "left", "right" }) { var n = d; StageScenes.Wire(sw, "swipe_" + d, () => got.Add(n)); }
            StageScenes.Wire(so, "finish", () => got.Add("finish"));

            Mouse(-3, 0, true); Mouse(-3, 0.4f, true); Mouse(-2.9f, 0.4f, false);    // up
            Mouse(-3, 0, true); Mouse(-4, 0.2f, true); Mouse(-4, 0.2f, false);       // left, as the finger leaves it
            Mouse(-3, 0, true); Mouse(-2.95f, 0, false);                             // too short
            // A move of 1 to the right from the object at x 3 fires finish.
            Mouse(3, 0, true); Mouse(4, 0.1f, false);
            Mouse(3, 0, true); Mouse(3, 1, false);                                   // not its way
            // Only three events fire; the short and wrong-way moves add nothing.
            Assert.Equal(new[] { "up", "left", "finish" }, got);

            Finger(s.BgCam, -0.5f, 0, TouchPhase.Began);
            Finger(s.BgCam, 0.5f, 0.1f, TouchPhase.Ended);
            Input.SetTouches();
            UnityHost.Run(1.2f);
            // After a flick from x -0.5 to 0.5, 1.2 seconds moves the mover from (0, 2) to about x
            // 2 with y unchanged.
            Assert.Equal(2f, mover.position.x, 1);
            Assert.Equal(2f, mover.position.y, 3);
            Finger(s.BgCam, 0.5f, 0, TouchPhase.Began);           // a second flick, back to the left
            Finger(s.BgCam, -0.5f, 0.1f, TouchPhase.Ended);
            Input.SetTouches();
            UnityHost.Run(1.2f);
            // The flick back to the left returns it to about x 0.
            Assert.Equal(0f, mover.position.x, 1);
        }

        [Fact]
        public void J56_Joysticks()
        {
            JoyStick js = null; UIJoyStick ujs = null; UISprite knob = null, uknob = null;
            UnityHost.Build(() =>
            {
                var cam = Cam(0);
                var root = Piece.Make<UIRoot>("root");
                // At scale 0.01, 100 UI units make one world unit.
                root.transform.localScale = Vector3.one * 0.01f;
                js = Piece.Make<JoyStick>("joystick", root.transform);
                var bg = Piece.Make<UISprite>("bg", js.transform);
                bg.height = 100;
                knob = Piece.Make<UISprite>("stick", bg.transform);
                StageScenes.Set(js, "stickbg", bg, "stick", knob, "ui_camera", cam);
                ujs = Piece.Make<UIJoyStick>("uijoystick", root.transform);
                var ubg = Piece.Make<UISprite>("bg", ujs.transform);
                ubg.height = 100;
                uknob = Piece.Make<UISprite>("stick", ubg.transform);
                StageScenes.Set(ujs, "bgsprite", ubg, "joystick", uknob);
            });
            Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(1, 0, 0)), true);
            js.Show();
            Assert.True(js.IsActive);
            Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(1.3f, 0, 0)), true);
            js.JoysticUpdate();
            // Shown at world x 1, the mouse at 1.3 is 30 UI units off; over the rim radius of 55
            // that gives 30/55.
            Assert.Equal(30f / 55f, js.Velocity.x, 3);
            Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(1, 3, 0)), true);
            js.JoysticUpdate();                  // held on the rim
            // A move of 3 world units is 300 UI units up, cut to the 55-unit rim, so the vertical
            // velocity is 1.
            Assert.Equal(55f, js.StickLocalPos.y, 3);
            Assert.Equal(1f, js.Velocity.y, 3);
            js.Hide();
            Assert.False(js.IsActive);
            Assert.Equal(Vector2.zero, js.Velocity);

            var axes = new List<Vector2>();
            ujs.JoyStickEvent = axes.Add;
            ujs.Init();
            Assert.False(ujs.IsActive);
            ujs.IsActive = true;                 // shown by its bar
            Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(0.2f, 0, 0)), true);
            UnityHost.Step();
            // Activated but not yet pressed, the joystick reports nothing.
            Assert.Empty(axes);
            ujs.JoyStickDown();
            UnityHost.Step();
            // Pressed, the 20 UI-unit offset of x 0.2 over this joystick's 35-unit radius gives
            // 20/35.
            Assert.Equal(20f / 35f, axes[0].x, 3);
            ujs.JoyStickUp();
            UnityHost.Step();
            // After JoyStickUp no more axes are reported and the knob is back at its centre.
            Assert.Single(axes);
            Assert.Equal(Vector3.zero, uknob.transform.localPosition);
        }
    }
}
