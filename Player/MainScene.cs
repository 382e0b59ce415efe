// The "main" scene: a game round (GameController with its libraries, camera, globe, HUD, weapons, sky and shadows).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildMain()
        {
            Material Mat(string n) => Resources.Load<Material>("Material/" + n);
            Sprite Spr(string n) => Resources.Load<Sprite>("icons/" + n);
            AudioClip Snd(string n, float len = 1f) => new AudioClip { name = n, length = len };
            AnimationClip Anim(string n) => Resources.Load<AnimationClip>("Animations/" + n);
            T Rend<T>(GameObject go, string mat) where T : Renderer { T r = go.AddComponent<T>(); r.sharedMaterial = Mat(mat); return r; }
            GameObject Fx(string n, float life) { GameObject go = Node(n, null, typeof(ParticleSystem), typeof(SelfDestruct)); go.GetComponent<SelfDestruct>().life = life; return Engine.Prefab(go); }
            GameObject TapFx(string n) { GameObject go = Node(n, null); Rend<MeshRenderer>(go, n); go.AddComponent<TapEffect>(); return Engine.Prefab(go); }
            AudioSource Src(GameObject go, string clip, bool loop = false) { var s = go.AddComponent<AudioSource>(); s.clip = Snd(clip, 2f); s.loop = loop; s.playOnAwake = false; return s; }

            var gc = Add<GameController>("GameController", null);
            Camera cam = MainCamera(new Vector3(0f, 0f, -180f), Quaternion.identity);
            var camCtrl = cam.gameObject.AddComponent<CameraController>();
            camCtrl.dragSpeed = 180f;
            camCtrl.rollSound = Src(cam.gameObject, "roll", true);
            camCtrl.rollSound.playOnAwake = true;

            // The globe: the ground the weapons hit (BG) and the wider sphere that tells a globe drag from a roll (Touch).
            var earth = Add<SphereCollider>("Earth", null);
            earth.radius = MainData.EarthRadius;
            earth.gameObject.layer = LayerMask.NameToLayer("BG");
            Rend<MeshRenderer>(earth.gameObject, "Earth");
            var touchSphere = Add<SphereCollider>("EarthTouch", null);
            touchSphere.radius = 68f;
            touchSphere.gameObject.layer = LayerMask.NameToLayer("Touch");

            // Sky and shadows.
            var sky = Add<SkyManager>("Sky", null);
            sky.sunSkyAngle = new Vector3(60f, 0f, 0f);
            sky.background = Rend<MeshRenderer>(Node("SkyBackground", sky.transform), "Sky");
            sky.starSystem = Add<ParticleSystem>("Stars", sky.transform);
            sky.starSystem.maxParticles = 200;
            Rend<ParticleSystemRenderer>(sky.starSystem.gameObject, "Star");
            sky.starAppearCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.4f, 0f), new Keyframe(1f, 1f));
            Rend<MeshRenderer>(Node("SkyPaint", sky.transform), "SkyPaint").gameObject.AddComponent<SkyPaint>();
            var shadows = Node("Shadows", null, typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(ShadowManager));
            shadows.GetComponent<ShadowManager>().ground = MainData.EarthRadius + 0.2f;
            shadows.GetComponent<ParticleSystemRenderer>().sharedMaterial = Mat("Shadow");

            // UI: the canvas centre sits at the screen centre, so a UI object's position is its screen point.
            var canvas = UI<RectTransform>("Canvas", null);
            canvas.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
            T Ui<T>(string n, Transform p, float x, float y, float w, float h) where T : Component
            {
                T c = UI<T>(n, p);
                var rt = (RectTransform)c.transform;
                rt.localPosition = new Vector3(x, y, 0f);
                rt.sizeDelta = new Vector2(w, h);
                return c;
            }
            Button Btn(string n, Transform p, float x, float y, UnityAction a)
            {
                var b = Ui<Image>(n, p, x, y, 160f, 100f).gameObject.AddComponent<Button>();
                b.onClick.AddListener(a);
                return b;
            }

            var drag = Ui<EventTrigger>("DragArea", canvas, 0f, 0f, Screen.width, Screen.height);
            void On(EventTriggerType id, UnityAction<BaseEventData> a) { var e = new EventTrigger.Entry { eventID = id }; e.callback.AddListener(a); drag.triggers.Add(e); }
            // GameController.Start adds its own entries (BeginDrag, EndDrag, PointerDown, PointerUp, PointerClick).
            On(EventTriggerType.BeginDrag, camCtrl.onEarthDragStart);
            On(EventTriggerType.Drag, camCtrl.onEarthDrag);
            On(EventTriggerType.Drag, gc.OnEarthDrag);
            On(EventTriggerType.EndDrag, camCtrl.onEarthDragEnd);

            var ui = gc.uiLibrary = new GameController.UILibrary();
            ui.dragArea = drag;
            ui.score = Ui<Text>("Score", canvas, 300f, 900f, 400f, 80f);
            var bar = ui.happinessBar = Ui<HappinessBar>("HappinessBar", canvas, -100f, 900f, 600f, 40f);
            bar.barBack = Ui<RectTransform>("BarBack", bar.transform, -300f, 0f, 600f, 40f);
            bar.barFront = Ui<RectTransform>("BarFront", bar.transform, -300f, 0f, 600f, 40f);
            bar.icon = Ui<Image>("HappinessIcon", bar.transform, 0f, 0f, 60f, 60f);
            bar.icons = new[] { Spr("happiness_0"), Spr("happiness_1"), Spr("happiness_2"), Spr("happiness_3") };
            bar.reducingEffect = Ui<RawImage>("ReducingEffect", bar.transform, 0f, 0f, 600f, 40f);
            bar.reducingEffect.color = new Color(1f, 0f, 0f, 0f);

            var bubble = ui.upperTextBubble = Ui<UpperPanelTextBubble>("UpperTextBubble", canvas, 0f, 700f, 1000f, 200f);
            bubble.leftSide = Ui<RectTransform>("LeftBubble", bubble.transform, -100f, 0f, 700f, 180f);
            bubble.rightSide = Ui<RectTransform>("RightBubble", bubble.transform, 100f, 0f, 700f, 180f);
            bubble.leftText = Ui<Text>("Text", bubble.leftSide, 0f, 0f, 660f, 160f);
            bubble.rightText = Ui<Text>("Text", bubble.rightSide, 0f, 0f, 660f, 160f);

            ui.crisisIcons = Ui<GridLayoutGroup>("CrisisIcons", canvas, -400f, 550f, 200f, 600f);

            var tp = ui.tutorialPanel = Ui<TutorialPanel>("TutorialPanel", canvas, 0f, 0f, 900f, 1400f);
            tp.title = Ui<Text>("Title", tp.transform, 0f, 600f, 800f, 100f);
            tp.image = Ui<Image>("Image", tp.transform, 0f, 150f, 800f, 700f);
            tp.instruction = Ui<Text>("Instruction", tp.transform, 0f, -400f, 800f, 300f);
            Btn("TutorialLastButton", tp.transform, -300f, -620f, tp.onLastTap);
            Btn("TutorialNextButton", tp.transform, 300f, -620f, tp.onNextTap);
            Btn("TutorialExitButton", tp.transform, 0f, -620f, tp.onExitTap);
            tp.gameObject.SetActive(false);

            var say = ui.countryTextBubbleSource = Ui<CountryOnEarthTextBubble>("CountryTextBubble", canvas, 0f, 450f, 900f, 200f);
            CountryOnEarthTextBubble.CountryProfile Profile(GameObject root)
            {
                return new CountryOnEarthTextBubble.CountryProfile
                {
                    ball = Ui<RectTransform>("Ball", root.transform, 0f, 0f, 120f, 120f).gameObject,
                    line = Ui<RectTransform>("Line", root.transform, 0f, -70f, 120f, 10f).gameObject,
                    flag = Ui<RawImage>("Flag", root.transform, 0f, 0f, 120f, 120f),
                    uniqueProfile = Ui<RawImage>("UniqueProfile", root.transform, 0f, 0f, 120f, 120f),
                };
            }
            say.leftRoot = Ui<RectTransform>("LeftRoot", say.transform, -350f, 0f, 150f, 150f).gameObject;
            say.rightRoot = Ui<RectTransform>("RightRoot", say.transform, 350f, 0f, 150f, 150f).gameObject;
            say.leftText = Ui<Text>("LeftText", say.transform, 50f, 0f, 700f, 180f);
            say.rightText = Ui<Text>("RightText", say.transform, -50f, 0f, 700f, 180f);
            say.leftProfile = Profile(say.leftRoot);
            say.rightProfile = Profile(say.rightRoot);
            say.gameObject.SetActive(false);

            var pause = ui.pausePanel = Ui<PausePanel>("PausePanel", canvas, 0f, 0f, Screen.width, Screen.height);
            Btn("ResumeButton", pause.transform, 0f, 100f, pause.onResumeTap);
            Btn("QuitButton", pause.transform, 0f, -100f, pause.onExitTap);
            pause.gameObject.SetActive(false);
            Btn("PauseButton", canvas, 460f, 820f, gc.onPauseTap);

            ui.testPanel = Ui<RectTransform>("TestPanel", canvas, 0f, -300f, 1000f, 300f).gameObject;
            ui.testDifficultySlider = Ui<Slider>("TestDifficultySlider", ui.testPanel.transform, 0f, 100f, 800f, 40f);
            ui.testDifficultySlider.maxValue = 100f;
            ui.testDifficultySlider.wholeNumbers = true;
            ui.testDifficultySlider.onValueChanged.AddListener(gc.setSolvedSpawnsForTest);
            CrisisData[] crises = Resources.LoadAll<CrisisData>("crisis");
            for (int i = 0; i < crises.Length; i++)
            {
                int n = i;
                Btn("TestSpawn" + crises[i].name, ui.testPanel.transform, -450f + 150f * i, -50f, () => gc.onTestSpawnEnemy(n));
            }

            ui.losingAlertRed = Ui<Image>("LosingAlertRed", canvas, 0f, 0f, Screen.width, Screen.height);
            ui.losingAlertRed.color = new Color(1f, 0f, 0f, 0f);
            HealthUI Health(string n) { GameObject go = Node(n, null); Rend<MeshRenderer>(go, n); var h = go.AddComponent<HealthUI>(); Engine.Prefab(go); return h; }
            ui.healthEnemy = Health("HealthEnemy");
            ui.healthFriend = Health("HealthFriend");
            ui.gameOver = Ui<RectTransform>("GameOver", canvas, 0f, 0f, Screen.width, Screen.height).gameObject;
            ui.gameOverMessage = Ui<Text>("GameOverMessage", ui.gameOver.transform, 0f, 0f, 900f, 200f);
            ui.gameOver.SetActive(false);

            // Sources: the ball from Resources, a coin and the weapon button (the inactive template the bar's buttons are made from).
            var src = gc.sourceLibrary = new GameController.SourceLibrary();
            src.countryBall = Resources.Load<CountryBall>("Prefabs/CountryBall");
            GameObject coin = Node("Coin", null, typeof(SphereCollider), typeof(ShadowObject), typeof(Coin));
            coin.layer = LayerMask.NameToLayer("Objects");
            coin.GetComponent<SphereCollider>().radius = 3f;
            Rend<MeshRenderer>(coin, "Coin");
            coin.GetComponent<Coin>().hitEffect = Fx("CoinEffect", 1f);
            src.coin = Engine.Prefab(coin);
            var weaponBar = Ui<HorizontalLayoutGroup>("WeaponBar", canvas, 0f, -860f, 1000f, 200f);
            var wb = src.weaponButton = Ui<BottomWeaponButton>("WeaponButton", weaponBar.transform, 0f, 0f, 200f, 200f);
            wb.buttonBase = wb.gameObject.AddComponent<Image>();
            wb.image1 = Ui<Image>("Icon", wb.transform, 0f, 0f, 160f, 160f);
            wb.buttonDark = Ui<Image>("Dark", wb.transform, 0f, 0f, 200f, 200f);
            wb.spriteOff = Spr("weapon_button_off");
            wb.spriteOn = Spr("weapon_button_on");
            wb.clickSound = Snd("button");
            wb.gameObject.SetActive(false);

            // Tutorial: the leading path and arrow to the first crisis, the ring on the first weapon button.
            var tut = gc.tutorLibrary = new GameController.TutorLibrary();
            tut.tutorCrisis = Resources.Load<CrisisData>("crisis/Rioter");
            tut.leadingPath = Node("LeadingPath", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(LeadingPath)).GetComponent<LeadingPath>();
            tut.leadingPath.GetComponent<MeshRenderer>().sharedMaterial = Mat("LeadingPath");
            tut.leadingPath.textureOffset = new Vector2(0f, -1f);
            tut.arrow = Add<EarthObjectMarker>("TutorArrow", null);
            tut.arrow.relativeOffset = new Vector3(0f, 12f, 0f);
            Rend<MeshRenderer>(tut.arrow.gameObject, "Arrow");
            tut.arrow.gameObject.SetActive(false);
            tut.blackBlock1 = Ui<Image>("TutorBlackBlock", canvas, 0f, 0f, Screen.width, Screen.height);
            tut.blackBlock1.color = Color.black;
            tut.ring = Ui<Image>("TutorRing", canvas, 0f, -860f, 240f, 240f).gameObject;
            tut.ring.AddComponent<UIFlashingRIng>();

            // The HUD balls: the USA (left, with the McFreedom table) and the player's avatar (right).
            UpperPanelCountryBall Hud(string n, float x)
            {
                Transform panel = Node(n + "Panel", null).transform;
                panel.position = new Vector3(x, 500f, 0f);
                GameObject go = Node(n, panel, typeof(Animation));
                Transform center = Node("center", Node("bottom", go.transform).transform).transform;
                center.localPosition = new Vector3(0f, 3f, 0f);
                var body = Node("body", center, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
                body.sharedMaterials = new[] { Mat("CountryBall") };
                GameObject remote = Node("remote", center), key = Node("key", center);
                remote.SetActive(false);
                key.SetActive(false);
                var b = go.AddComponent<UpperPanelCountryBall>();
                b.renderer = body;
                b.equipmentsForAnimation = new[] { remote, key };
                var a = b.animations = new UpperPanelCountryBall.Animations
                {
                    idleAnimations = new[] { Anim("ball_idle1"), Anim("ball_idle2") },
                    keyUp = new AnimationClip { name = "key_up", length = 1f },
                    keyDown = new AnimationClip { name = "key_down", length = 0.5f },
                    remotePick = new AnimationClip { name = "remote_pick", length = 1f },
                    remoteControl = new AnimationClip { name = "remote_control", length = 2f },
                };
                go.GetComponent<Animation>().clips = new[] { a.idleAnimations[0], a.idleAnimations[1], a.keyUp, a.keyDown, a.remotePick, a.remoteControl };
                return b;
            }
            var lib = gc.gameLibrary = new GameController.GameLibrary();
            lib.leftBall = Hud("USA", -40f);
            Node("table", lib.leftBall.transform.parent).transform.localPosition = new Vector3(0f, -1f, 2f);
            lib.rightBall = Hud("Avatar", 40f);
            lib.crisises = crises;

            gc.setting = new GameController.Setting { HappinessRecover = 0.01f, learningCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)) };
            var snd = gc.soundLibrary = new GameController.SoundLibrary
            {
                nukeSiren = Snd("nuke_siren", 3f), musicNormal = Snd("music_normal", 60f), musicUrgent = Snd("music_urgent", 60f), music = Snd("music_game", 60f),
                switchAttack = Snd("switch_attack"), coins = Snd("coins"), failTap = Snd("fail_tap", 0.5f),
            };
            snd.droneFlight = Src(gc.gameObject, "drone_flight", true);
            snd.losingAlert = Src(gc.gameObject, "losing_alert", true);

            // Weapons, named as their PlayerWeaponData.
            Transform weaponRoot = Node("Weapons", null).transform;
            T Weapon<T>(string n) where T : PlayerWeapon
            {
                T w = Add<T>(n, weaponRoot);
                w.data = Resources.Load<PlayerWeaponData>("weapon/" + n);
                w.icon = w.data.icon;
                return w;
            }
            var tap = Weapon<TapSystem>("tap");
            tap.tapEffect = TapFx("TapEffect");
            tap.tapCountry = Snd("tap_country", 0.3f);
            tap.tapGround = Snd("tap_ground", 0.3f);

            var drone = Weapon<DroneSystem>("drone");
            drone.tapEffect = TapFx("DroneTarget");
            drone.coolDownDuration = 3f;
            GameObject droneGo = Node("Drone", null);
            Rend<MeshRenderer>(droneGo, "Drone");
            drone.droneSource = droneGo.AddComponent<Drone>();
            drone.droneSource.missileSource = Resources.Load<TinyMissile>("Prefabs/TinyMissile");
            Engine.Prefab(droneGo);

            var gun = Weapon<Minigun>("minigun");
            gun.startSound = Src(gun.gameObject, "minigun_start");
            gun.fireSound = Src(gun.gameObject, "minigun_fire", true);
            gun.cameraCtrl = camCtrl;
            gun.uiRoot = Ui<RectTransform>("MinigunUI", canvas, 0f, 0f, Screen.width, Screen.height).gameObject;
            gun.crosshair = Ui<RectTransform>("Crosshair", gun.uiRoot.transform, 0f, 100f, 160f, 160f);
            gun.crosshairFill = Ui<Image>("CrosshairFill", gun.crosshair, 0f, 0f, 160f, 160f);
            gun.hitEffect = new[] { Resources.Load<GameObject>("Prefabs/Effects/Spark") };

            var nuke = Weapon<NuclearSystem>("nuke");
            nuke.tapEffect = TapFx("NukeTarget");
            nuke.nukeSiren = snd.nukeSiren;
            nuke.coolDownDuration = 20f;
            GameObject missile = Node("NuclearMissile", null);
            Rend<MeshRenderer>(missile, "Missile");
            Add<ParticleSystem>("Trail", missile.transform);
            nuke.missileSource = missile.AddComponent<NuclearMissile>();
            GameObject boom = Node("NuclearExplosion", null, typeof(NuclearExplosion), typeof(SelfDestruct));
            boom.GetComponent<SelfDestruct>().life = 6f;
            boom.GetComponent<NuclearExplosion>().mushroomTop = Add<ParticleSystem>("MushroomTop", boom.transform);
            nuke.missileSource.explosionSource = Engine.Prefab(boom);
            Engine.Prefab(missile);

            var taser = Weapon<ElectricShock>("taser");
            taser.tapEffect = TapFx("TaserEffect");
            taser.tapSound = Snd("taser", 0.5f);
            taser.coolDownDuration = 3f;

            var mc = Weapon<McFreedomSystem>("mcfreedom");
            GameObject shop = Node("McFreedom", null, typeof(SphereCollider), typeof(ShadowObject), typeof(McFreedom));
            shop.layer = LayerMask.NameToLayer("Objects");
            shop.GetComponent<SphereCollider>().center = new Vector3(0f, 4f, 0f);
            shop.GetComponent<SphereCollider>().radius = 4f;
            shop.GetComponent<ShadowObject>().size = 8f;
            Rend<MeshRenderer>(shop, "McFreedom");
            mc.restaurantSource = shop.GetComponent<McFreedom>();
            mc.restaurantSource.happinessPerSecond = 0.01f;
            mc.restaurantSource.foodList = new[] { Resources.Load<ObjectData>("object/burger"), Resources.Load<ObjectData>("object/fries") };
            Engine.Prefab(shop);
            mc.obesityShader = Shader.Find("Custom/Obesity");
            mc.tapSound = Snd("mcfreedom", 1f);
            GameObject drink = Node("DrinkUS", null);
            Rend<MeshRenderer>(drink, "Drink");
            mc.drinkUS = Engine.Prefab(drink);
            mc.drinkUSpos = new Vector3(1f, 0.5f, 0f);
            mc.drinkUSParent = lib.leftBall.transform.parent.name;

            var sat = Weapon<Satellite>("satellite");
            sat.root = Node("SatelliteRoot", sat.transform);
            sat.cameraLocater = sat.root.AddComponent<FaceToCamera>();
            sat.satellite = Node("Satellite", sat.root.transform).transform;
            sat.satellite.localPosition = new Vector3(0f, 78f, 0f);
            Rend<MeshRenderer>(sat.satellite.gameObject, "Satellite");
            sat.ceilRootPositive = Node("CeilRootPositive", sat.satellite).transform;
            sat.ceilRootNegative = Node("CeilRootNegative", sat.satellite).transform;
            sat.ceilsPositive = new[] { Node("Ceil1", sat.ceilRootPositive).transform, Node("Ceil2", sat.ceilRootPositive).transform };
            sat.ceilsNegative = new[] { Node("Ceil1", sat.ceilRootNegative).transform, Node("Ceil2", sat.ceilRootNegative).transform };
            sat.line = Rend<LineRenderer>(Node("RadarLine", sat.transform), "RadarLine");
            sat.particles = Add<ParticleSystem>("RadarDots", sat.root.transform);
            sat.radarCircle = Rend<MeshRenderer>(Node("RadarCircle", sat.root.transform), "RadarCircle");
            sat.radarCircle.transform.localScale = Vector3.one * 30f;

            gc.camera = camCtrl;
            gc.weapons = new PlayerWeapon[] { tap, drone, gun, nuke, taser, mc, sat };
        }
    }
}
