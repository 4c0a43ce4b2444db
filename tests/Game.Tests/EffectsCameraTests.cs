/*
 * Drives effect, animation, camera, mask-fade and sorting components through a simulated engine
 * host and checks what they show afterwards. Each test builds its objects inside a builder
 * callback. That callback is either registered for a named scene and then loaded, or passed to
 * UnityHost.Build. Private component fields are wired by name with UnityHost.SetField, so those
 * strings must keep matching the components' field names. Frames advance only through Step, Run or
 * RunUntil, and clip events are raised by hand with SendMessage, so every assertion sees the state
 * after a known number of frames.
 */
using System.Collections.Generic;
using GameExtention;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Game.Tests
{
    public class EffectsCameraTests : EngineTest
    {
        [Fact]
        public void J61_Effects()
        {
            // These locals stay null until the scene callback runs, which happens only when
            // Stage03 is loaded below, so they must be declared outside it.
            SparkleEffect fx = null;
            Animator anima = null;
            ParticleSystem sparkle = null, tapfx = null, buffered = null;
            PrisonEffect prison = null;
            Animation chains = null;
            TapEffect tap = null;
            var ids = new List<Image>();
            var numbers = new List<Sprite>();
            // Ten sprites, one per digit, so numbers[n] is the sprite expected for the digit n.
            for (int i = 0; i < 10; i++) numbers.Add(Sprite.Create("number" + i));
            // The scene is registered under a stage name rather than built with UnityHost.Build,
            // because the prison check below expects the digits of stage 03.
            UnityHost.RegisterScene("Stage03", () =>
            {
                TitleScenes.BuildCameraFade();
                fx = Make<SparkleEffect>("Sparkle");
                anima = fx.gameObject.AddComponent<Animator>();
                var body = new GameObject("body");
                body.transform.parent = fx.transform;
                sparkle = Make<ParticleSystem>("sparkle", body.transform);
                // The particle system is placed under body, so while body is hidden the particles
                // are hidden in the hierarchy too, which the first sparkle assertion relies on.
                UnityHost.SetField(fx, "body", body);
                UnityHost.SetField(fx, "anima", anima);
                UnityHost.SetField(fx, "sparkle", sparkle);

                prison = Make<PrisonEffect>("Prison");
                chains = Make<Animation>("chains", prison.transform);
                // The chains start inactive so the test can see AnimaEffect switch them on.
                chains.gameObject.SetActive(false);
                ids.Add(Make<Image>("id0", prison.transform));
                ids.Add(Make<Image>("id1", prison.transform));
                UnityHost.SetField(prison, "chains", chains);
                UnityHost.SetField(prison, "stageid", ids);
                UnityHost.SetField(prison, "numbers", numbers);

                var cam = Make<Camera>("camera");
                // An orthographic size of 360 makes the view 720 world units tall, so one world
                // unit equals one pixel on a 720-pixel-high screen; the tap check relies on this.
                cam.orthographicSize = 360f;
                cam.transform.position = new Vector3(0f, 0f, -10f);
                tapfx = Make<ParticleSystem>("tapfx");
                // The effect's z of 5 differs from the camera's -10, so the check can show that a
                // tap moves only x and y.
                tapfx.transform.position = new Vector3(0f, 0f, 5f);
                tap = Make<TapEffect>("tap");
                tap.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1280f, 720f);   // the whole screen
                UnityHost.SetField(tap, "effect", tapfx);
                UnityHost.SetField(tap, "viewcamera", cam);

                buffered = Make<ParticleSystem>("buffer");
                // playOnAwake is off, so if the particles are playing after load, only
                // ParticleBuffer can have started them.
                buffered.playOnAwake = false;
                buffered.gameObject.AddComponent<ParticleBuffer>();
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Stage03");
            // One Step after loading lets the components' start-up code run before any check.
            UnityHost.Step();

            // Sparkle: hidden at start; Play shows it, sounds and animates; the clip's event stops the particles → end.
            Assert.False(sparkle.gameObject.activeInHierarchy);
            // Counts OnEffectEnd calls, to show that it fires exactly once and only after the clip
            // event.
            int ended = 0;
            fx.OnEffectEnd += () => ended++;
            fx.Play();
            Assert.Contains("clearitem", AudioController.Played);
            Assert.Equal("effect", anima.CurrentState);
            Assert.True(sparkle.isPlaying);
            // Three frames without the clip event leave the counter at zero, which ties the end to
            // AnimaFinish rather than to time passing.
            UnityHost.Step(3);
            Assert.Equal(0, ended);
            UnityHost.SendMessage(fx.gameObject, "AnimaFinish");
            UnityHost.Step();
            Assert.Equal(1, ended);
            Assert.False(fx.IsPlaying);

            // Prison: stage 03 → digits 3 and 0; the chains play after the loading text fades, then hide.
            prison.Init();
            // Trace for stage 03: the ones digit 3 goes to ids[0] and the tens digit 0 goes to
            // ids[1], so the slots run from the right.
            Assert.Same(numbers[3], ids[0].sprite);
            Assert.Same(numbers[0], ids[1].sprite);
            prison.AnimaEffect();
            Assert.True(chains.gameObject.activeSelf);
            // RunUntil returns false if no clip has played within one simulated second; exactly
            // one clip is expected by then.
            Assert.True(UnityHost.RunUntil(() => chains.PlayedClips.Count == 1, 1f));
            UnityHost.Step(3);
            // Three more frames leave the chains shown; they hide only after Stop below, within
            // two frames.
            Assert.True(chains.gameObject.activeSelf);
            chains.Stop();
            UnityHost.Step(2);
            Assert.False(chains.gameObject.activeSelf);

            // Tap (DOWN type): the effect moves under the mouse, keeps its z and emits; a mouse up does nothing.
            Input.SetMouse(new Vector3(740f, 460f, 0f), true);
            UnityHost.Step();
            Assert.Equal(new Vector3(100f, 100f, 5f), tapfx.transform.position);
            Assert.Equal(5, tapfx.EmittedCount);
            // Releasing the button at the same spot must not emit again, so the count stays where
            // the press left it.
            Input.SetMouse(new Vector3(740f, 460f, 0f), false);
            UnityHost.Step();
            Assert.Equal(5, tapfx.EmittedCount);

            // ParticleBuffer plays its system each time the object is enabled.
            Assert.True(buffered.isPlaying);
            // The steps run in this order (disable, stop, re-enable) so that any playing state
            // afterwards comes from the enable and not from particles left running.
            buffered.gameObject.SetActive(false);
            buffered.Stop();
            buffered.gameObject.SetActive(true);
            Assert.True(buffered.isPlaying);
        }

        [Fact]
        public void J63_Animations()
        {
            Animation anim = null;
            AnimationPlay play = null;
            Animator animator = null;
            AnimatorAutoLayer auto = null, manual = null;
            // UnityHost.Build makes the objects directly; these components need no named scene.
            UnityHost.Build(() =>
            {
                anim = Make<Animation>("door");
                play = anim.gameObject.AddComponent<AnimationPlay>();
                UnityHost.SetField(play, "self", anim);
                auto = Make<AnimatorAutoLayer>("auto");
                animator = auto.GetComponent<Animator>();
                UnityHost.SetField(auto, "state", "idle");
                manual = Make<AnimatorAutoLayer>("manual");
                UnityHost.SetField(manual, "state", "open");
                // manual keeps a state name but has auto switched off, so it must not play when
                // enabled.
                UnityHost.SetField(manual, "auto", false);
            });
            // Play with no name is recorded as an empty clip name and Play with a name as that
            // name, in call order.
            play.Play();
            play.Play("open");
            Assert.Equal(new[] { "", "open" }, anim.PlayedClips);

            // auto has already played its state once during the build, before any call from the
            // test.
            Assert.Equal(new[] { "idle" }, animator.PlayedStates);
            auto.gameObject.SetActive(false);
            // Each re-enable plays the state again, so one off/on cycle adds a second idle.
            auto.gameObject.SetActive(true);
            Assert.Equal(new[] { "idle", "idle" }, animator.PlayedStates);
            var manualAnimator = manual.GetComponent<Animator>();
            // With auto off nothing plays on enable; only the explicit Play sets the configured
            // open state.
            Assert.Empty(manualAnimator.PlayedStates);
            manual.Play();
            Assert.Equal("open", manualAnimator.CurrentState);
        }

        [Fact]
        public void J64_Cameras()
        {
            CameraController ctrl = null;
            BgCamera bg = null;
            UpCamera up = null;
            SpriteRenderer upeffect = null;
            Animator anima = null;
            BlurOptimized blur = null;
            Gauss gauss = null;
            Camera fovcam = null;
            RenderersData rd = null;
            // The screen is set to 1280 by 480 before building, so the conversions below work from
            // a screen centre of (640, 240), and CameraFOV sees a height of 480.
            Screen.SetResolution(1280, 480, false);
            UnityHost.Build(() =>
            {
                ctrl = Make<CameraController>("Cameras");
                anima = ctrl.gameObject.AddComponent<Animator>();
                UnityHost.SetField(ctrl, "camera_anima", anima);
                var cam = Make<Camera>("BgCamera", ctrl.transform);
                cam.transform.position = new Vector3(0f, 0f, -10f);
                // One pixel per metre makes screen offsets equal world offsets, so the conversions
                // give round numbers.
                cam.gameObject.AddComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter = 1f;
                blur = cam.gameObject.AddComponent<BlurOptimized>();
                bg = cam.gameObject.AddComponent<BgCamera>();
                // bgeffect ON is the case in which a menu over the room shows the up effect
                // itself.
                bg.bgeffect = BgCamera.BgEffect.ON;
                upeffect = Make<SpriteRenderer>("upeffect", cam.transform);
                UnityHost.SetField(bg, "upeffect_obj", upeffect.gameObject);
                up = Make<UpCamera>("UpCamera", ctrl.transform);
                gauss = up.gameObject.AddComponent<Gauss>();
                UnityHost.SetField(up, "gauss", gauss);

                fovcam = Make<Camera>("fov");
                fovcam.orthographic = false;
                fovcam.gameObject.AddComponent<CameraFOV>();

                rd = Make<RenderersData>("renderers");
                Make<SpriteRenderer>("a", rd.transform);
                // The second renderer is inactive, yet the count below is two, so RenderersData
                // includes inactive children.
                Make<SpriteRenderer>("b", rd.transform).gameObject.SetActive(false);
            });

            // Init: the controller found its cameras; the up camera and the up effect start hidden, the effect dimmed.
            ctrl.Init();
            Assert.Same(bg, ctrl.GetBgCamera);
            Assert.Same(up, ctrl.GetUpCamera);
            Assert.False(ctrl.IsUpCamera);
            Assert.False(bg.IsUpEffect);
            Assert.Equal(0.6f, upeffect.color.a);
            // Setting IsBlur to false turns off the BlurOptimized component on the same object,
            // while the up camera's Gauss blur stays on.
            bg.IsBlur = false;
            Assert.False(blur.enabled);
            Assert.True(up.IsGaussBlur);

            // Menu over the room → the effect; menu over a close-up → the effect object; closed → as the camera is.
            ctrl.MenuActive(true);
            Assert.True(bg.IsUpEffect);
            ctrl.MenuActive(false);
            Assert.False(bg.IsUpEffect);
            // Switching to a close-up and turning bgeffect off selects the other branch, in which
            // the separate effect object is shown instead.
            ctrl.IsUpCamera = true;
            bg.bgeffect = BgCamera.BgEffect.OFF;
            ctrl.MenuActive(true);
            Assert.True(bg.IsUpEffectObj);

            string finished = null;
            // OnAnimaFinish passes on the tag that the AnimationFinish message carries, so a
            // listener can tell which clip ended.
            ctrl.OnAnimaFinish += tag => finished = tag;
            ctrl.AnimationPlay("zoom");
            Assert.Equal("zoom", anima.CurrentState);
            UnityHost.SendMessage(ctrl.gameObject, "AnimationFinish", "zoom");
            Assert.Equal("zoom", finished);

            // Screen ↔ world through the 2D Toolkit camera (1 pixel a metre, then zoom 2); FOV; CameraFOV at 480 px.
            Assert.Equal(1f, bg.PPM);
            // Trace: (740, 340) is 100 px right and 100 px up of the centre (640, 240), which at
            // one pixel per metre is world (100, 100). A depth of 10 from a camera at z -10 lands
            // on z 0, and the next line checks the exact inverse.
            Assert.Equal(new Vector3(100f, 100f, 0f), bg.ScreenToWorldPoint(new Vector3(740f, 340f, 10f)));
            Assert.Equal(new Vector3(740f, 340f, 10f), bg.WorldToScreenPoint(new Vector3(100f, 100f, 0f)));
            bg.Zoom = 2f;
            // At zoom 2 the same 100-pixel offsets halve to 50 world units, and the ray starts on
            // the camera's plane at z -10.
            Assert.Equal(new Vector3(50f, 50f, -10f), bg.ScreenPointToRay(new Vector3(740f, 340f, 0f)).origin);
            bg.FOV = 30f;
            // One Step lets the new FOV reach the Camera and lets CameraFOV update its own camera.
            UnityHost.Step();
            Assert.Equal(30f, bg.GetCamera.fieldOfView);
            Assert.Equal(57.5f, fovcam.fieldOfView);

            // CameraOption keeps the camera's place and FOV under a parent, named by its index there.
            var points = new GameObject("points").transform;
            var opt = Make<CameraOption>("option");
            // SetParams reparents the option under points and copies the camera's position and FOV
            // onto it.
            opt.SetParams(points, bg);
            Assert.Same(points, opt.transform.parent);
            Assert.Equal(bg.Position, opt.transform.position);
            Assert.Equal(30f, opt.FOV);
            Assert.Equal("01", opt.name);

            rd.SetMaterialAlpha(0.5f);
            // Both renderers, the inactive one included, get alpha 0.5 on their material.
            Assert.Equal(2, rd.Renderers.Count);
            Assert.All(rd.Renderers, r => Assert.Equal(0.5f, r.material.color.a));
        }

        [Fact]
        public void J65_MaskFadesAndSorting()
        {
            FadeImage image = null;
            FadeUI fadeui = null;
            // mat is created here and handed to FadeUI, so the test can read _Range from it
            // directly.
            Material mat = new Material();
            SpriteRenderer sprite = null;
            SortingLayer sorting = null;
            AnimatedFillAmount fill = null;
            UnityHost.Build(() =>
            {
                image = Make<FadeImage>("fadeimage");
                fadeui = Make<FadeUI>("fadeui");
                UnityHost.SetField(fadeui, "mat", mat);
                UnityHost.SetField(fadeui, "rt", new RenderTexture(4, 4, 0));
                UnityHost.SetField(fadeui, "texture", new Texture2D(4, 4));
                sprite = Make<SpriteRenderer>("sprite");
                sorting = sprite.gameObject.AddComponent<SortingLayer>();
                UnityHost.SetField(sorting, "layerName", "UI");
                UnityHost.SetField(sorting, "orderInLayer", 5);
                fill = Make<AnimatedFillAmount>("fill");
                // The fill amount is set during the build, so the UISprite already shows 0.25 at
                // the first check, before any Step.
                fill.fillamount = 0.25f;
            });

            // FadeImage writes one minus the cutout into _Range, so 0.25 gives 0.75.
            image.UpdateMaskCutout(0.25f);
            Assert.True(image.enabled);
            Assert.Equal(0.75f, image.material.GetFloat("_Range"));
            // A cutout of zero disables the image altogether.
            image.UpdateMaskCutout(0f);
            Assert.False(image.enabled);
            var tex = new Texture2D(8, 8);
            image.UpdateMaskTexture(tex);
            Assert.Same(tex, image.material.GetTexture("_MaskTex"));

            // Unlike FadeImage, FadeUI writes the cutout unchanged (0.4 gives 0.4) and keeps its
            // Mask enabled.
            fadeui.UpdateMaskCutout(0.4f);
            Assert.Equal(0.4f, mat.GetFloat("_Range"));
            Assert.True(fadeui.GetComponent<Mask>().enabled);

            Assert.Equal("UI", sprite.sortingLayerName);
            Assert.Equal(5, sprite.sortingOrder);
            // Setting OrderInLayer reaches the renderer at once, without waiting for a frame.
            sorting.OrderInLayer = 7;
            Assert.Equal(7, sprite.sortingOrder);

            var uisprite = fill.GetComponent<UISprite>();
            Assert.Equal(0.25f, uisprite.fillAmount);
            // A later change to fillamount reaches the UISprite only after a frame has run.
            fill.fillamount = 0.5f;
            UnityHost.Step();
            Assert.Equal(0.5f, uisprite.fillAmount);
        }
    }
}
