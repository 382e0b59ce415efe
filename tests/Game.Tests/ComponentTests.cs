// The remaining components do their jobs where scenes and prefabs hold them, or on objects set up as the engine would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using Object = UnityEngine.Object;
using S = Player.Scenes;

namespace Game.Tests
{
    public class ComponentTests
    {
        static CountryBallBackground Ball()
        {
            var b = Engine.Prefab(new GameObject("ball")).AddComponent<CountryBallBackground>();
            (b.renderer = S.Add<SkinnedMeshRenderer>("body", b.transform)).sharedMaterial = new Material(Shader.Find("Ball"));
            S.Node("top", b.transform);
            return b;
        }

        [Fact]
        public void MenuSceneryPlacesFlaggedBallsApartAndCoinsRiseAndVanish()
        {
            World.Boot("menu");
            World.Run(0.5f);
            var floor = World.Find<CountriesOnFloor>("CountriesOnFloor");
            var balls = floor.GetComponentsInChildren<CountryBallBackground>();
            Assert.Equal(12, balls.Length);
            foreach (var a in balls)
            {
                Assert.Same(a.getCountry().getTexture(), a.getFlagMaterial().mainTexture);
                foreach (var b in balls) Assert.True(a == b || Vector3.Distance(a.transform.position, b.transform.position) >= 10f);
            }
            Assert.Contains(balls, b => b.GetComponent<Animation>().IsPlaying("ball_idle1") || b.GetComponent<Animation>().IsPlaying("ball_idle2"));
            Transform logo = GameObject.Find("CreditLogo").transform;
            Assert.Equal(30f, logo.position.y, 3);
            var full = new GameObject("full").AddComponent<CountriesOnFloor>();
            full.transform.position = new Vector3(100, 0, 0);
            full.countrySource = floor.countrySource;
            full.items = new CountriesOnFloor.TransformItem[0];
            var iso = new GameObject("iso").AddComponent<CountrysOnFloorIso>();
            iso.countrySource = floor.countrySource;
            iso.area = new Vector2(30, 20);
            Transform[] coins = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Coin(Clone)").ToArray();
            float y = coins[0].position.y;
            Engine.Step();
            Vector3[] p = iso.GetComponentsInChildren<CountryBallBackground>().Select(c => c.transform.position).ToArray();
            Assert.Equal(10, p.Length);
            Assert.Single(full.GetComponentsInChildren<CountryBallBackground>());
            Assert.True(p[3] == new Vector3(-15, 0, 0) && p[9] == new Vector3(10, 0, 10));
            Assert.True(coins[0].position.y > y);
            World.Run(3f);
            Assert.Equal(8f, logo.position.y, 2);
            Assert.True(coins[0] == null);
            coins = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Coin(Clone)").ToArray();
            Assert.InRange(coins.Length, 14, 16);
            Assert.All(coins, c => Assert.InRange(c.position.y, 0f, 5f));
        }

        [Fact]
        public void EffectsAnimateThenRemoveThemselves()
        {
            World.Fresh();
            S.MainCamera(new Vector3(0, 0, -180), Quaternion.identity);
            var mat = new Material(Shader.Find("Fx"));
            var tap = new GameObject("tap", typeof(MeshRenderer), typeof(TapEffect));
            tap.GetComponent<Renderer>().sharedMaterial = mat;
            var lit = new GameObject("lit", typeof(MeshRenderer), typeof(FlashingOutline));
            var r = lit.GetComponent<Renderer>();
            r.sharedMaterial = lit.GetComponent<FlashingOutline>().originalMaterial = mat;
            FlashEffect.create(lit, 1f);
            var ring = new GameObject("ring", typeof(RectTransform)).AddComponent<Image>();
            ring.gameObject.AddComponent<UIFlashingRIng>();
            var smoke = new GameObject("smoke", typeof(LineRenderer), typeof(SmokeLine)).GetComponent<LineRenderer>();
            var boom = new GameObject("boom", typeof(NuclearExplosion), typeof(SelfDestruct));
            boom.GetComponent<SelfDestruct>().life = 1.2f;
            var top = boom.GetComponent<NuclearExplosion>().mushroomTop = S.Add<ParticleSystem>("top", boom.transform);
            top.Emit(new ParticleSystem.EmitParams { position = new Vector3(0, 18, 1) }, 1);
            var icon = new GameObject("icon", typeof(CrisisIcon)).transform;
            var corpse = Resources.Load<GameObject>("Prefabs/Corpse");
            GameObject far = Object.Instantiate(corpse, new Vector3(0, 0, 60), Quaternion.identity), near = Object.Instantiate(corpse, new Vector3(0, 0, -60), Quaternion.identity);
            World.Run(0.5f);
            Assert.Equal(1f, tap.transform.localScale.x, 2);
            Assert.Equal(new Vector2(1, 0), tap.GetComponent<Renderer>().material.mainTextureOffset);
            Assert.NotSame(mat, r.sharedMaterials[0]);
            Assert.Equal(0.5f, r.sharedMaterials[0].GetColor("_OutlineColor").r, 2);
            Assert.Equal(0.25f, r.sharedMaterials[1].GetColor("_TintColor").a, 2);
            Assert.Equal(0.5f, ring.color.a, 2);
            Assert.Equal(1.5f, ring.transform.localScale.x, 2);
            Assert.Equal(1f, top.transform.localPosition.y, 2);
            var ps = new ParticleSystem.Particle[1];
            top.GetParticles(ps);
            Assert.Equal(0.5f, ps[0].position.z, 2);
            Assert.Equal(1f, (ps[0].position - new Vector3(0, 18, 0)).magnitude, 3);
            Assert.True(far.transform.Find("skeleton").gameObject.activeSelf || far.transform.Find("skull").gameObject.activeSelf || far.transform.childCount > 3);
            World.Run(1f);
            Assert.True(tap == null && boom == null && lit.GetComponent<FlashEffect>() == null);
            Assert.Single(r.sharedMaterials);
            Assert.InRange(smoke.positionCount, 29, 31);
            Assert.InRange(icon.localScale.x, 0.9f, 1.1f);
            Assert.True(far != null);
            World.Run(21.6f);
            Assert.True(far == null && near != null);
        }

        [Fact]
        public void PlacementHelpersFollowCameraAndTargetsAndBubblesHideAfterTheirTime()
        {
            World.Boot("main");
            var gc = GameController.instance;
            var arrow = gc.tutorLibrary.arrow;
            arrow.gameObject.SetActive(true);
            (arrow.target = new GameObject("t").transform).position = new Vector3(0, 60, 0);
            var cam = S.Add<Camera>("cam2", null);
            var face = new GameObject("face").AddComponent<FaceToCamera>();
            face.rotation = new Vector3(0, 180, 0);
            var archer = new GameObject("archer").AddComponent<CameraArcher>();
            archer.camera = cam;
            archer.horizontal = true;
            archer.transform.position = new Vector3(30, 20, 50);
            var canvas = new GameObject("canvas", typeof(RectTransform)).AddComponent<WorldCanvasResize>();
            canvas.positionRef = canvas.projectRef = cam;
            canvas.transform.position = new Vector3(5, 5, 10);
            gc.tutorLibrary.leadingPath.updateMesh(Vector3.up, Vector3.right);
            Vector3[] v = gc.tutorLibrary.leadingPath.GetComponent<MeshFilter>().sharedMesh.vertices;
            Assert.Equal(38, v.Length);
            Assert.True(Vector3.Distance((v[0] + v[1]) / 2, new Vector3(0, 70, 0)) < 1e-3f && Vector3.Distance((v[36] + v[37]) / 2, new Vector3(60, 0, 0)) < 1e-3f);
            var bubble = gc.uiLibrary.upperTextBubble;
            World.Run(0.1f);
            bubble.showText("hi", true, 0.5f);
            gc.countrySpeak(new Texture2D(1, 1), "yo");
            var say = GameObject.Find("CountryTextBubble(Clone)").GetComponent<CountryOnEarthTextBubble>();
            Assert.True(bubble.rightSide.gameObject.activeSelf && !bubble.leftSide.gameObject.activeSelf && bubble.rightText.text == "hi");
            Assert.Equal("yo", say.leftText.text);
            Engine.Step();
            Assert.Equal(72f, arrow.transform.position.y, 3);
            Assert.True(Quaternion.Angle(face.transform.rotation, Camera.main.transform.rotation * Quaternion.Euler(0, 180, 0)) < 0.1f);
            Assert.Equal(-50f * MathF.Tan(MathF.PI / 6) * 1080f / 1920f, archer.transform.position.x, 2);
            Assert.Equal(20f, archer.transform.position.y, 3);
            var rt = (RectTransform)canvas.transform;
            Assert.Equal(new Vector2(337.5f, 600f), rt.sizeDelta);
            Assert.True(rt.position == new Vector3(0, 0, 10));
            Assert.Equal(20f * MathF.Tan(MathF.PI / 6) / 600f, rt.localScale.x, 5);
            World.Run(0.5f);
            Assert.False(bubble.rightSide.gameObject.activeSelf);
            Assert.True(say.gameObject.activeSelf);
            World.Run(1.5f);
            Assert.False(say.gameObject.activeSelf);
            say.speak(new Texture2D(1, 1), "again");
            Engine.Step();
            Assert.True(say.gameObject.activeSelf);
        }

        [Fact]
        public void HealthUIShowsOnlyInFrontOfTheGlobeFollowsAndDiesWithItsTarget()
        {
            World.Boot("main");
            World.Run(0.1f);
            var ball = Object.FindObjectOfType<CountryBall>();
            ball.StopAllCoroutines();
            ball.enabled = false;
            ball.hp = 5;
            GameController.instance.setHealthUI(ball.transform, 10f);
            var ui = Object.FindObjectOfType<HealthUI>();
            var r = ui.GetComponent<Renderer>();
            Vector3 n = Camera.main.transform.position.normalized;
            void Put(Vector3 at) { ball.transform.position = at * 60; ball.transform.rotation = Quaternion.FromToRotation(Vector3.up, at); Engine.Step(); }
            Put(n);
            Assert.True(r.enabled);
            Assert.True(Vector3.Distance(n * 70, ui.transform.position) < 1e-3f);
            Assert.Equal(0.5f, r.material.GetFloat("_Progress"), 3);
            Put(-n);
            Assert.False(r.enabled);
            Object.Destroy(ball.gameObject);
            Engine.Step();
            Engine.Step();
            Assert.True(ui == null);
        }

        [Fact]
        public void SkyBlendsWithTheCameraAndShadowsLieOnTheGround()
        {
            World.Boot("main");
            Transform cam = Camera.main.transform;
            cam.GetComponent<CameraController>().enabled = false;
            cam.rotation = Quaternion.Euler(60, 0, 0);
            World.Run(0.1f);
            var sky = World.Find<SkyManager>("Sky");
            Assert.Equal(2f / 3f, sky.background.sharedMaterial.GetFloat("_Pointer"), 3);
            Assert.Equal(1f / 3f, World.Find<Renderer>("SkyPaint").sharedMaterial.GetFloat("_Pointer"), 3);
            Assert.True(sky.starSystem.gameObject.activeSelf);
            Assert.Equal(200, sky.starSystem.particleCount);
            Assert.Equal(sky.starAppearCurve.Evaluate(2f / 3f) * 0.5f, sky.starSystem.GetComponent<ParticleSystemRenderer>().material.GetColor("_TintColor").a, 3);
            cam.rotation = Quaternion.identity;
            Engine.Step();
            Assert.False(sky.starSystem.gameObject.activeSelf);
            var ps = new ParticleSystem.Particle[ShadowObject.list.Count + 1];
            Assert.Equal(ShadowObject.list.Count, World.Find<ParticleSystem>("Shadows").GetParticles(ps));
            Assert.True(ShadowObject.list.Count >= 72);
            Assert.Equal(MainData.EarthRadius + 0.2f, ps[0].position.magnitude, 3);
            Assert.Equal(6f * ShadowObject.list[0].transform.localScale.x, ps[0].startSize, 3);
        }

        [Fact]
        public void BallHelpersSnapToTheMeshTakeTheFlagRollMapAndLag()
        {
            World.Fresh();
            var src = Ball();
            var mesh = src.renderer.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(2, 0, 0), new Vector3(0, 2, 0), new Vector3(2, 2, 0) }, triangles = new[] { 0, 1, 2, 3, 2, 1 }, uv = new Vector2[4] };
            mesh.boneWeights = new[] { new BoneWeight(), new BoneWeight(), new BoneWeight(), new BoneWeight { boneIndex0 = 1 } };
            src.renderer.bones = new[] { S.Node("bone0", src.transform).transform, S.Node("bone1", src.transform).transform };
            S.Node("item", src.transform, typeof(StickToSkinnedMesh)).transform.localPosition = new Vector3(1.8f, 1.8f, 5);
            var hat = S.Add<MeshRenderer>("hat", src.transform);
            hat.sharedMaterials = new[] { hat.gameObject.AddComponent<GetCountryMaterial>().replaceMaterial = new Material(Shader.Find("Flag")), src.renderer.sharedMaterial };
            var ball = Object.Instantiate(src);
            ball.transform.position = new Vector3(10, 0, 0);
            src.country = Resources.Load<CountryData>("country/sealand");
            var small = Object.Instantiate(src);
            small.gameObject.SetActive(false);
            small.gameObject.SetActive(true);
            Assert.Equal(0.6f, small.transform.localScale.x, 3);
            Transform item = ball.transform.Find("item");
            var plane = new GameObject("plane", typeof(MeshFilter), typeof(RealTimePlanarMapping)).GetComponent<MeshFilter>();
            plane.sharedMesh = mesh;
            plane.GetComponent<RealTimePlanarMapping>().mappingSize = new Vector2(4, 4);
            var foot = new GameObject("foot", typeof(Football)).transform;
            foot.position = new Vector3(0, 60, 0);
            var rope = new GameObject("rope");
            rope.SetActive(false);
            Transform joint = S.Node("joint", rope.transform).transform;
            joint.localPosition = -Vector3.up;
            rope.AddComponent<StringPhysics>().joints = new[] { joint };
            rope.SetActive(true);
            Engine.Step();
            foot.position += new Vector3(MathF.PI / 2, 0, 0);
            rope.transform.position = new Vector3(5, 0, 0);
            Engine.Step();
            Assert.True(Vector3.Distance(new Vector3(11.8f, 1.8f, 0), item.position) < 1e-3f);
            Assert.Same(ball.renderer.bones[1], item.parent);
            Assert.Same(ball.getFlagMaterial(), ball.transform.Find("hat").GetComponent<Renderer>().sharedMaterials[0]);
            Assert.NotSame(mesh, plane.sharedMesh);
            Assert.Equal(new Vector2(1, 1), plane.sharedMesh.uv[3]);
            Assert.Equal(Vector2.zero, mesh.uv[3]);
            Assert.Equal(90f, Quaternion.Angle(Quaternion.identity, foot.rotation), 1);
            Assert.True(joint.position.x < 4.5f);
            World.Run(5f);
            Assert.True(Vector3.Distance(new Vector3(5, -1, 0), joint.position) < 0.05f);
        }

        [Fact]
        public void DateDecorationsOnlyInsideTheirRangeWhichMayWrapPastNewYear()
        {
            World.Fresh();
            string D(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");
            int Decorated(string from, string to)
            {
                var ball = Object.Instantiate(Ball());
                var d = new GameObject("d").AddComponent<DateDecorateSystem>();
                d.startTime = from;
                d.endTime = to;
                d.list = new[] { new DateDecorateSystem.DecorateItem { decorate = Resources.Load<ObjectData>("decoration/sunglasses"), balls = new CountryBallBase[] { ball } } };
                Engine.Step();
                return ball.renderer.sharedMaterials.Length - 1;
            }
            Assert.Equal(1, Decorated(D(-1), D(1)));
            Assert.Equal(1, Decorated(D(1), D(0)));
            Assert.Equal(0, Decorated(D(1), D(-1)));
            Assert.Equal(0, Decorated(D(-3), D(-1)));
        }

        [Fact]
        public void MenuButtonsSoundFireOnTheMenuKeyScrollOnUpdateAndClipEventsReachTheShop()
        {
            World.Boot("menu");
            World.Run(0.2f);
            Player.Host.Tap("DrawButton", Vector2.zero);
            Assert.Contains(MusicSoundController.instance.GetComponents<AudioSource>(), s => s.clip?.name == "button");
            World.Run(1.6f);
            Assert.NotNull(GameObject.Find("GashaponBall(Clone)"));
            Input.Press(KeyCode.Menu);
            Engine.Step();
            Assert.Equal(2f, World.Find<Camera>("SettingsCamera").depth);
            var scroll = World.Find<CustomScrollRect>("MenuScroll");
            Vector2 at = scroll.content.anchoredPosition;
            scroll.OnBeginDrag(new PointerEventData(null) { position = Vector2.zero });
            scroll.OnDrag(new PointerEventData(null) { position = new Vector2(0, 300) });
            Assert.Equal(at, scroll.content.anchoredPosition);
            Engine.Step();
            Assert.Equal(at.y + 300, scroll.content.anchoredPosition.y, 3);
            scroll.content.anchoredPosition = at;
            Engine.Step();
            Assert.Equal(at, scroll.content.anchoredPosition);
            var list = World.Find<ScrollRect>("CollectionScroll");
            list.content.sizeDelta = new Vector2(0, 5000);
            list.verticalNormalizedPosition = 0;
            list.gameObject.SetActive(false);
            list.gameObject.SetActive(true);
            Engine.Step();
            Assert.Equal(1f, list.verticalNormalizedPosition, 3);
        }

        [Fact]
        public void SoundFramerateAndRenderQueueHelpers()
        {
            World.Fresh();
            new GameObject("sound").AddComponent<PlaySound>().clip = new AudioClip { name = "ding", length = 5 };
            var anim = new GameObject("anim", typeof(AnimationAudio)).AddComponent<Animation>();
            anim.clip = new AnimationClip { name = "wave", length = 1 };
            anim.clip.AddEvent(new AnimationEvent { time = 0.2f, functionName = "playAudio", objectReferenceParameter = new AudioClip { name = "whoosh", length = 5 } });
            anim.Play();
            var fps = new GameObject("fps", typeof(Text), typeof(FPSDisplay)).GetComponent<Text>();
            new GameObject("rate").AddComponent<ForceFramerate>();
            var mat = new Material(Shader.Find("M"));
            var r = new GameObject("queue", typeof(MeshRenderer), typeof(ForceRenderQuene)).GetComponent<Renderer>();
            r.sharedMaterial = mat;
            World.Run(3f);
            Assert.Equal(new[] { "ding", "whoosh" }, MusicSoundController.instance.GetComponents<AudioSource>().Select(s => s.clip.name));
            Assert.Equal("33.3 ms (30 fps)", fps.text);
            Assert.True(Application.targetFrameRate == 24 && QualitySettings.vSyncCount == 0);
            Assert.True(r.sharedMaterial.renderQueue == 100 && mat.renderQueue == 2000 && r.GetComponent<ForceRenderQuene>() == null);
        }

        [Fact]
        public void NicerOutlineStampsOneShiftedShadowCopyPerIterationUnderTheOriginal()
        {
            World.Fresh();
            var outline = new GameObject("o", typeof(RectTransform), typeof(Text)).AddComponent<NicerOutline>();
            var quad = new[] { new Vector3(0, 0), new Vector3(0, 10), new Vector3(10, 10), new Vector3(10, 10), new Vector3(10, 0), new Vector3(0, 0) }
                .Select(p => new UIVertex { position = p, color = new Color32(255, 255, 255, 128) }).ToList();
            var vh = new VertexHelper();
            vh.AddUIVertexTriangleStream(quad);
            outline.ModifyMesh(vh);
            var v = new List<UIVertex>();
            vh.GetUIVertexStream(v);
            Assert.Equal(24, v.Count);
            Assert.True(v[1].position == quad[1].position + new Vector3(0, 1) && v[7].position == quad[1].position + new Vector3(0.8660254f, -0.5f) && v[13].position == quad[1].position + new Vector3(-0.8660254f, -0.5f));
            Assert.True(v[19].position == quad[1].position && v[19].color.a == 128);
            Assert.True(v[1].color.r == 0 && v[1].color.a == 64 && v[13].color.a == 64);
        }

        [Fact]
        public void WhereMericaSpreadsAThousandBallsHidesOneHattedUsaAndWritesAPng()
        {
            World.Fresh();
            MainData.SelfInit();
            File.Delete("whereMerica.png");
            var w = new GameObject("w").AddComponent<WhereMerica>();
            w.cam = S.Add<Camera>("cam", null);
            w.countrySource = Ball();
            w.testDisplay = new GameObject("display", typeof(RectTransform)).AddComponent<RawImage>();
            w.area = new Vector2(300, 300);
            w.america = Resources.Load<CountryData>("country_out/united_state_america");
            w.waldoHat = Resources.Load<ObjectData>("decoration/tophat");
            World.Run(1.5f);
            var balls = w.GetComponentsInChildren<CountryBallBackground>();
            Assert.Equal(1000, balls.Length);
            var usa = Assert.Single(balls, b => b.getCountry() == w.america);
            Assert.Equal("usa", usa.name);
            Assert.Equal("tophat(Clone)", usa.transform.Find("top").GetChild(0).name);
            Assert.InRange(balls.Max(b => Math.Abs(b.transform.position.x)), 150f, 300f);
            Assert.Same(w.cam.targetTexture, w.testDisplay.texture);
            Assert.Equal(2048, w.cam.targetTexture.width);
            Assert.Contains(w.cam.targetTexture.depth, new[] { 16, 24, 32 });
            Assert.False(File.Exists("whereMerica.png"));
            World.Run(3f);
            byte[] png = File.ReadAllBytes("whereMerica.png");
            File.Delete("whereMerica.png");
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        }

        [Fact]
        public void SplineSamplesDriveWhatTheyHoldAlongTheSplines()
        {
            World.Fresh();
            Spline Line(params Vector3[] at)
            {
                var s = new GameObject("spline").AddComponent<Spline>();
                foreach (Vector3 p in at) s.AddSplineNode().transform.position = p;
                return s;
            }
            Spline a = Line(Vector3.zero, new Vector3(10, 0, 0), new Vector3(20, 0, 0)), b = Line(new Vector3(20, 0, 0), new Vector3(20, 0, 10));
            var car = new GameObject("car").AddComponent<CarAnimator>();
            car.spline = a;
            car.wrapMode = WrapMode.Loop;
            car.speed = 0.5f;
            var demo = new GameObject("demo").AddComponent<BranchingSplineDemo>();
            (demo.bSpline = new GameObject("b").AddComponent<BranchingSpline>()).splines.AddRange(new[] { a, b });
            var maker = new GameObject("maker").AddComponent<NodeCreator>();
            maker.spline = b;
            maker.splineMesh = b.gameObject.AddComponent<SplineMesh>();
            var sine = new GameObject("sine").AddComponent<AlterSineMeshModifier>().meshModifier = b.gameObject.AddComponent<SplineSineScaleModifier>();
            var twist = new GameObject("twist").AddComponent<AlterTwistMeshModifier>().meshModifier = b.gameObject.AddComponent<SplineTwistModifier>();
            var vai = new GameObject("vai").AddComponent<VectorArrayInterpolation>();
            vai.vectorData = new[] { Vector3.zero, new Vector3(4, 0, 0), new Vector3(4, 4, 0) };
            vai.animatedObject = new GameObject("dot").transform;
            Input.SetKey(KeyCode.UpArrow, true);
            Input.SetKey(KeyCode.W, true);
            World.Run(2.5f);
            Assert.True(Vector3.Distance(a.GetPositionOnSpline(0.25f), car.transform.position) < 1e-3f);
            Assert.True(Vector3.Distance(new Vector3(20, 0, 5), demo.transform.position) < 1e-2f);
            Assert.True(Vector3.Distance(new Vector3(4, 0, 0), vai.animatedObject.position) < 1e-2f);
            Assert.Equal(5f, sine.offset, 3);
            Assert.Equal(MathF.Pow(MathF.Sin(2.5f) * 0.75f, 2) + 0.5f, sine.sinMultiplicator, 3);
            Assert.Equal(0.25f, twist.twistOffset, 3);
            Input.SetKey(KeyCode.W, false);
            Input.Press(KeyCode.Space);
            Engine.Step();
            Assert.Equal(3, b.SplineNodes.Length);
            Assert.True(Vector3.Distance(new Vector3(0, 0, 10), b.SplineNodes[2].transform.position) < 1e-2f);
            Assert.Equal(53, maker.splineMesh.segmentCount);
            Input.Press(KeyCode.X);
            Engine.Step();
            Assert.Equal(new Vector3(20, 0, 10), b.SplineNodes[0].transform.position);
            Assert.Equal(50, maker.splineMesh.segmentCount);
        }
    }
}
