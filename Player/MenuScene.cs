// The "menu" scene: MainMenuController with a button and a page for each menu job (loadout, avatar, shop, collection, statistics,
// credits, settings), each page's stage, camera, UI and prefabs, the back button and DevMenuGUI.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildMenu()
        {
            var main = Add<MainMenuController>("MainMenu", null);
            main.gameObject.AddComponent<AdManager>();
            // The UI canvases lie at 0.01 units a pixel, filling the UI camera's view (fov 60, 16.63 units away: 10.8 x 19.2).
            main.uiCamera = MainCamera(new Vector3(0, 0, -16.63f), Quaternion.identity);
            main.musicList = new[] { Resources.Load<AudioClip>("music/menu1"), Resources.Load<AudioClip>("music/menu2") };
            main.baseUI = MenuCanvas("BaseUI", null);
            var scroll = UI<CustomScrollRect>("MenuScroll", main.baseUI.transform);
            Stretch(scroll.transform);
            RectTransform content = scroll.content = UI<RectTransform>("ScrollContent", scroll.transform);
            content.pivot = new Vector2(0.5f, 1);
            content.sizeDelta = new Vector2(1080, 3300);
            content.localPosition = new Vector3(0, 960, 0);
            main.scrollDrag = scroll;
            Canvas top = MenuCanvas("TopUI", null);
            MenuBtn("BackButton", top.transform, main.onBackTap, "back");
            var transition = MenuCanvas("TransitionCanvas", null).transform;
            main.transitionRoot = UI<CanvasGroup>("Transition", transition).gameObject;
            Stretch(main.transitionRoot.transform);
            main.transitionRoot.SetActive(false);
            main.transitionView = UI<MainMenuButton>("TransitionView", main.transitionRoot.transform);
            main.transitionView.referenceCamera = main.uiCamera;
            ((RectTransform)main.transitionView.transform).sizeDelta = new Vector2(1000, 400);
            Transform pages = Node("Pages", null).transform;
            var pairs = new List<MainMenuController.ButtonScenePair>();

            // A page: MenuPage and its controller on one object, a stage seen by the page's camera, the page's UI canvas, and
            // its button in the menu list, which opens it. Stages lie 100 units apart, the credits' at the origin.
            T Page<T>(string name, string key, int i, out Transform stage, out Transform ui) where T : Component
            {
                var page = Add<MenuPage>(name + "Page", pages);
                stage = Node(name + "Stage", page.transform).transform;
                stage.position = new Vector3(100 * i - 500, 0, 0);
                var cam = Add<Camera>(name + "Camera", stage);
                cam.transform.localPosition = new Vector3(0, 5, -20);
                page.moveObject = new[] { new MenuPage.MoveObject { target = Node(name + "Set", stage).transform, positionWhenTop = Vector3.up, positionWhenBottom = new Vector3(0, -1, 0) } };
                ui = (page.uiCanvas = (RectTransform)MenuCanvas(name + "UI", page.transform).transform);
                ui.gameObject.AddComponent<CanvasGroup>();
                var b = UI<MainMenuButton>(name + "Button", content);
                b.targetCamera = cam;
                b.referenceCamera = main.uiCamera;
                ((RectTransform)b.transform).sizeDelta = new Vector2(1000, 400);
                b.transform.localPosition = new Vector3(0, -260 - 450 * i, 0);
                b.gameObject.AddComponent<Button>().onClick.AddListener(() => main.onPageTap(page));
                Text label = Caption("Label", b.transform, name);
                if (key != null) label.gameObject.AddComponent<LocalisedText>().textKey = key;
                pairs.Add(new MainMenuController.ButtonScenePair { button = b, scene = page });
                return page.gameObject.AddComponent<T>();
            }
            Transform st, ui;

            var g = Page<MenuGameController>("Game", "weapons", 0, out st, out ui);
            main.avatars = new[] { StageBall("MenuAvatar", st, null), null };
            g.slots = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                int k = i;
                (g.slots[i] = UI<Image>("Slot" + i, ui)).gameObject.AddComponent<Button>().onClick.AddListener(() => g.onSelectedWeaponRemove(k));
            }
            var wb = g.buttonSource = UI<MenuGameControllerButton>("WeaponButton", UI<RectTransform>("WeaponList", ui));
            wb.mainButton = wb.gameObject.AddComponent<Button>();
            wb.icon = UI<Image>("Icon", wb.transform);
            wb.infoButton = UI<Button>("WeaponInfoButton", wb.transform);
            g.weaponList = Resources.LoadAll<PlayerWeaponData>("weapon");
            g.presetWeapons = new[] { "tap", "drone", "minigun" }.Select(n => Resources.Load<PlayerWeaponData>("weapon/" + n)).ToArray();
            g.playButton = MenuBtn("PlayButton", ui, main.onPlayTap, "play");
            Transform info = (g.infoPanel = UI<Image>("InfoPanel", ui).gameObject).transform;
            g.infoTitle = Caption("InfoTitle", info, "");
            g.infoDescription = Caption("InfoDescription", info, "");
            MenuBtn("InfoCloseButton", info, () => g.infoPanel.SetActive(false));
            g.soundAdd = Sound("weapon_add");
            g.soundRemove = Sound("weapon_remove");
            g.soundFail = Sound("fail");
            g.bigScreenCanvas = UI<Canvas>("BigScreen", st);
            Add<Animation>("ScreenAnimation", g.bigScreenCanvas.transform).clip = new AnimationClip { name = "screen", length = 2f, wrapMode = WrapMode.Loop };
            var tl = g.tutorLibrary = new MenuGameController.TutorLibrary { root = UI<RectTransform>("Tutor", ui).gameObject };
            tl.black = UI<Image>("Black", tl.root.transform);
            tl.usa = UI<RectTransform>("TutorUSA", tl.root.transform);
            tl.bubble = UI<Image>("Bubble", tl.root.transform).transform;
            tl.bubbleText = Caption("BubbleText", tl.bubble, "");

            var av = Page<MenuAvatarController>("Avatar", "avatar", 1, out st, out ui);
            av.main = main;
            av.unitedNations = StageBall("UNBall", st, null);
            main.avatars[1] = av.avatar = StageBall("AvatarBall", st, null);
            av.countrLabel = Caption("CountryLabel", ui, "");
            av.buttonSource = MenuProfile("CountryProfile", null);
            av.buttonSource.gameObject.AddComponent<Button>();
            ((RectTransform)av.buttonSource.transform).sizeDelta = new Vector2(150, 150);
            Engine.Prefab(av.buttonSource.gameObject);
            (av.buttonsPanel = UI<RectTransform>("CountryTable", ui)).sizeDelta = new Vector2(900, 500);
            av.haircutPoint = new Vector3(3, 2, 0);
            av.haircutRotation = new Vector3(0, -30, 0);
            av.haircutEffect = Add<ParticleSystem>("HaircutEffect", st);
            av.haircutAnimation = new AnimationClip { name = "haircut", length = 1f };
            av.haircutSource = Sound("haircut");
            av.defaultBallModel = Resources.Load<Mesh>("Mesh/ball");
            MenuBtn("LeftButton", ui, av.onLeftTap);
            MenuBtn("RightButton", ui, av.onRightTap);

            var sh = Page<MenuShopController>("Shop", "shop", 2, out st, out ui);
            sh.main = main;
            sh.coinText = Caption("CoinText", ui, "0");
            sh.countryBall = MenuProfile("DecorationBall", UI<RectTransform>("Decorations", ui));
            sh.decoSpawnArea = new Vector3(450, 300, 50);
            // The gashapon clip's event reaches spawnCountry on the shop through an AnimationMessager that sends the message.
            var gs = sh.gashapon = Add<Animation>("Gashapon", st);
            gs.clip = new AnimationClip { name = "gashapon", length = 2f };
            gs.clip.AddEvent(new AnimationEvent { time = 1.5f, functionName = "trigger", stringParameter = "spawnCountry" });
            var msg = gs.gameObject.AddComponent<AnimationMessager>();
            (msg.onTriggered = new AnimationMessager.MessageEvent()).AddListener(sh.gameObject.SendMessage);
            sh.countrySpawnPoints = new[] { Node("SpawnPoint0", st).transform, Node("SpawnPoint1", st).transform };
            sh.countrySpawnPoints[0].localPosition = new Vector3(0, 10, 0);
            sh.countrySpawnPoints[1].localPosition = new Vector3(0, 4, -2);
            sh.countrySource = StageBall("GashaponBall", st, null);
            Transform rp = (sh.resultPanel = UI<Image>("ResultPanel", ui).gameObject).transform;
            sh.resultCountrProfile = MenuProfile("ResultProfile", rp);
            sh.resultCountryText = Caption("ResultCountryText", rp, "");
            MenuBtn("ResultOkayButton", rp, sh.onResultOkayTap);
            sh.drawSound = Sound("gashapon");
            sh.alertPanel = UI<CanvasGroup>("AlertPanel", ui);
            sh.alertText = Caption("AlertText", sh.alertPanel.transform, "");
            MenuBtn("DrawButton", ui, sh.onDrawTap);
            MenuBtn("AdButton", ui, sh.onAdTap);
            var coins = Add<CoinsBackground>("CoinsBackground", st);
            coins.coinSource = Engine.Prefab(new GameObject("Coin"));
            coins.spawnPerSecond = 5;

            var co = Page<MenuComicController>("Collection", "comics", 3, out st, out ui);
            co.menu = main;
            co.comics = Resources.LoadAll<CrisisData>("crisis").Select(c => new MenuComicController.ComicData { title = c.instructionData.title, crisis = c }).ToArray();
            co.animations = new[] { "Opening", "Vault", "Burn", "Sanction", "Obesity" }
                .Select((t, i) => new MenuComicController.AnimationData { title = t, gameover = (MainData.GameOverType)i }).ToArray();
            co.musics = main.musicList.Select(c => new MenuComicController.MusicData { title = c.name, clip = c }).ToArray();
            var list = UI<ScrollRect>("CollectionScroll", ui);
            co.buttonRoot = list.content = UI<RectTransform>("CollectionList", list.transform);
            list.gameObject.AddComponent<ResetScrollViewPosition>().position = new Vector2(0, 1);
            var item = co.menubuttonSource = UI<MenuComicControllerButton>("CollectionItem", null);
            item.gameObject.AddComponent<Button>();
            item.icon = UI<Image>("Icon", item.transform);
            item.text = Caption("Title", item.transform, "");
            item.lockIcon = UI<Image>("Lock", item.transform).gameObject;
            Engine.Prefab(item.gameObject);
            Transform cp = (co.comicPanel = UI<Image>("ComicPanel", ui).gameObject).transform;
            co.image = UI<Image>("ComicImage", cp);
            MenuBtn("ComicLastButton", cp, co.onLastTap);
            MenuBtn("ComicNextButton", cp, co.onNextTap);
            MenuBtn("ComicExitButton", cp, co.onExitTap);
            co.comicPanel.SetActive(false);
            co.movieIcon = Resources.Load<Sprite>("icons/movie");
            co.comicIcon = Resources.Load<Sprite>("icons/comic");
            co.musicIcon = Resources.Load<Sprite>("icons/music");
            co.disableObjects = new[] { main.baseUI.gameObject, top.gameObject, pages.gameObject };
            Add<DevMenuGUI>("DevMenu", null).menuCollection = co;

            var ac = Page<MenuAchievementController>("Stats", null, 4, out st, out ui);
            ac.timer = Caption("TimerText", ui, "Play time: {0} min\nWorld peace: {1} min");
            ac.counter = Caption("CounterText", ui, "Crises solved: {0}\nInnocent kills: {1}");
            ac.replaceList = new[] { "tapUse", "droneUse", "minigunUse", "nukeUse", "nukeHit", "taserHit", "mcFreedomSold" }
                .Select(k => new MenuAchievementController.ReplaceItem { key = k, target = Caption(k, ui, k + ": {0}") }).ToArray();

            var cr = Page<MenuCreditController>("Credit", "credits", 5, out st, out ui);
            cr.hongkong = StageBall("HongKongBall", st, null);
            cr.britishHongKong = Resources.Load<CountryData>("country/united_kingdom");
            cr.websiteURL = "https://example.com/countryballs";
            cr.twitterURL = "https://twitter.com/example";
            cr.facebookURL = "https://facebook.com/example";
            MenuBtn("WebsiteButton", ui, cr.onWebsiteTap);
            MenuBtn("TwitterButton", ui, cr.onTwitterTap);
            MenuBtn("FacebookButton", ui, cr.onFacebookTap);
            var floor = Add<CountriesOnFloor>("CountriesOnFloor", st);
            floor.countrySource = StageBall("FloorBall", null, null);
            Engine.Prefab(floor.countrySource.gameObject);
            floor.num = 12;
            floor.area = new Vector2(80, 80);
            floor.radius = 10;
            floor.items = new[] { new CountriesOnFloor.TransformItem { target = Node("CreditLogo", st).transform, startPosition = new Vector3(0, 30, 0), endPosition = new Vector3(0, 8, 0) } };

            var mc = Page<MenuController>("Settings", "settings", 6, out st, out ui);
            pairs[6].button.gameObject.AddComponent<AndroidButton>().menuButton = true;
            mc.buttonAxisBased = MenuBtn("AxisBasedButton", ui, mc.onAxisBasedTap);
            mc.buttonPointBased = MenuBtn("PointBasedButton", ui, mc.onPointBasedTap);
            Caption("Text", (mc.buttonTestMode = MenuBtn("TestModeButton", ui, mc.onTestTap)).transform, "Test Mode\nOff");
            (mc.tutorialToggle = UI<Toggle>("TutorialToggle", ui)).onValueChanged.AddListener(v => mc.onTutorialToggle());
            (mc.everyPlayToggle = UI<Toggle>("EveryplayToggle", ui)).onValueChanged.AddListener(v => mc.onEveryPlayToggle());
            mc.musicSlider = UI<Slider>("MusicSlider", ui);
            mc.soundSlider = UI<Slider>("SoundSlider", ui);
            ((RectTransform)mc.musicSlider.transform).sizeDelta = ((RectTransform)mc.soundSlider.transform).sizeDelta = new Vector2(800, 60);
            mc.musicSlider.transform.localPosition = new Vector3(0, 200, 0);
            MenuBtn("ClearButton", ui, mc.onClearTap);
            for (int i = 1; i < 5; i++)
            {
                int k = i;
                MenuBtn("EndingTestButton" + i, ui, () => mc.onEndingTest(k));
            }

            main.buttonScenePairs = pairs.ToArray();
            foreach (Component c in new Component[] { main.baseUI, top, pages })
                c.gameObject.AddComponent<AddButtonSound>().sound = Sound("button");
        }

        /// <summary>A root UI canvas filling the screen at 0.01 units a pixel.</summary>
        static Canvas MenuCanvas(string name, Transform parent)
        {
            var c = UI<Canvas>(name, parent);
            c.worldCamera = Camera.main;
            Stretch(c.transform);
            c.transform.localScale = Vector3.one * 0.01f;
            return c;
        }

        static void Stretch(Transform t)
        {
            var r = (RectTransform)t;
            r.anchorMin = Vector2.zero;
            r.anchorMax = Vector2.one;
            r.sizeDelta = Vector2.zero;
        }

        /// <summary>A button calling onTap, with a localised label when a key is given.</summary>
        static Button MenuBtn(string name, Transform parent, UnityAction onTap, string key = null)
        {
            var b = UI<Button>(name, parent);
            b.onClick.AddListener(onTap);
            if (key != null) Caption("Label", b.transform, key).gameObject.AddComponent<LocalisedText>().textKey = key;
            return b;
        }

        /// <summary>A country portrait: flag on a ball with its outline, or a unique picture, and a lock icon.</summary>
        static MenuAvatarControllerProfile MenuProfile(string name, Transform parent)
        {
            var p = UI<MenuAvatarControllerProfile>(name, parent);
            p.lockIcon = UI<Image>("Lock", p.transform).gameObject;
            p.ball = UI<Image>("Ball", p.transform).gameObject;
            p.line = UI<Image>("Line", p.transform).gameObject;
            p.flag = UI<RawImage>("Flag", p.ball.transform);
            p.uniqueProfile = UI<RawImage>("UniqueProfile", p.transform);
            return p;
        }
    }
}
