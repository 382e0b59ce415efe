// The menu jobs: pages, settings, avatar picker, loadout, shop, collection, statistics and credits, driven as a player does in the "menu" scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using H = Player.Host;

namespace Game.Tests
{
    public class MenuTests
    {
        static AudioClip[] Sounds() { return GameObject.Find("[sound]").GetComponents<AudioSource>().Select(a => a.clip).ToArray(); }

        [Fact]
        public void PageOpensOverASecondClosesOnEscapeThenEscapeQuitsAndPlayLoadsMain()
        {
            World.Boot("menu");
            World.Run(0.5f);
            var main = World.Find<MainMenuController>("MainMenu");
            Assert.Contains(main.music, main.musicList);
            Assert.All(main.avatars, a => Assert.Equal("poland", a.getCountry().name));
            Transform set = GameObject.Find("ShopSet").transform;
            float y = set.localPosition.y;
            main.scrollDrag.content.localPosition += new Vector3(0, 450, 0);
            Engine.Step();
            Assert.True(set.localPosition.y > y);
            y = set.localPosition.y;
            H.Apply("click ShopButton");
            var shop = World.Find<MainMenuButton>("ShopButton");
            Assert.Equal(2f, shop.targetCamera.depth);
            Assert.Equal(0f, World.Find<MainMenuButton>("GameButton").targetCamera.depth);
            Assert.False(shop.enabled);
            World.Run(0.5f);
            Assert.True(main.transitionRoot.activeSelf && main.baseUI.gameObject.activeSelf);
            World.Run(0.6f);
            Assert.False(main.transitionRoot.activeSelf || main.baseUI.gameObject.activeSelf);
            Assert.Equal(new Vector2(1080, 1920), ((RectTransform)main.transitionView.transform).sizeDelta);
            Assert.Equal(1f, World.Find<CanvasGroup>("ShopUI").alpha, 3);
            Assert.Equal(Vector3.zero, set.localPosition);
            H.Apply("key Escape");
            World.Run(1.2f);
            Assert.True(main.baseUI.gameObject.activeSelf && shop.enabled);
            Assert.Equal(0f, shop.targetCamera.depth);
            Assert.Equal(0f, World.Find<CanvasGroup>("ShopUI").alpha, 3);
            Assert.Equal(y, set.localPosition.y, 2);
            H.Apply("key Escape");
            Engine.Step();
            Assert.True(Engine.quitRequested);
            H.Apply("click PlayButton");
            Engine.Step();
            Assert.Equal("main", World.ActiveScene);
        }

        [Fact]
        public void SettingsSetControlTutorialEveryplayAndTestModeWhichLastUntilClearStartsOver()
        {
            World.Boot("menu");
            World.Run(0.2f);
            var mc = World.Find<MenuController>("SettingsPage");
            Assert.True(mc.buttonAxisBased.interactable && !mc.buttonPointBased.interactable);
            foreach (string b in new[] { "AxisBasedButton", "TutorialToggle", "EveryplayToggle", "TestModeButton" }) H.Apply("click " + b);
            Assert.Equal(MainData.ControlType.AxisBased, MainData.controlType);
            Assert.True(!mc.buttonAxisBased.interactable && mc.buttonPointBased.interactable);
            Assert.True(MainData.skipTutor && !MainData.everyPlayEnabled && MainData.testMode);
            Assert.Equal("Test Mode\nOn", mc.buttonTestMode.GetComponentInChildren<Text>().text);
            World.Boot("menu", PlayerPrefs.path);
            World.Run(0.2f);
            mc = World.Find<MenuController>("SettingsPage");
            Assert.True(mc.tutorialToggle.isOn && mc.everyPlayToggle.isOn && !mc.buttonAxisBased.interactable);
            MainData.earnCoin(200);
            MainData.unlockCountry(MainData.countrySearchList["germany"]);
            H.Apply("click ClearButton");
            Engine.Step();
            Assert.Equal("opening", World.ActiveScene);
            Assert.False(MainData.skipTutor || MainData.testMode);
            Assert.Equal(MainData.ControlType.PointBased, MainData.controlType);
            Assert.Equal(300, (int)MainData.coins);
            Assert.Equal(new[] { "poland" }, MainData.countryUnlockedList.Select(c => c.name));
        }

        [Fact]
        public void EndingTestButtonPlaysThatEndingAsAGameScoring9999()
        {
            World.Boot("menu");
            World.Run(0.2f);
            H.Apply("click EndingTestButton2");
            World.Run(0.5f);
            Assert.Equal("gameover", World.ActiveScene);
            Assert.Equal(MainData.GameOverType.TooDepressive, MainData.gameoverType);
            Assert.Equal(9999f, TempData.current.scoreRecord);
            Assert.Equal(300 + 20 + 99, (int)MainData.coins);
            Assert.True(World.Find<BurnEnding>("BurnEnding") != null);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void AvatarPickerPagesLocksAndGivesTheChosenCountryAHaircutThenSavesIt()
        {
            World.Boot("menu");
            World.Run(0.2f);
            CountryData germany = MainData.countrySearchList["germany"];
            MainData.unlockCountry(germany);
            var av = World.Find<MenuAvatarController>("AvatarPage");
            CountryBallBackground stage = World.Find<MainMenuController>("MainMenu").avatars[0];
            H.Apply("click AvatarButton");
            Assert.Equal(10, av.buttons.Count);
            Assert.Equal(MainData.countryUnlockedList.Count, av.buttons.Count(b => !b.lockIcon.activeSelf));
            H.Apply("click RightButton");
            H.Apply("click RightButton");
            Assert.Equal(MainData.countryList.Count + MainData.countryExtraList.Count - 10, av.buttons.Count(b => b.gameObject.activeSelf));
            H.Apply("click LeftButton");
            av.buttons.First(b => b.lockIcon.activeSelf).GetComponent<Button>().onClick.Invoke();
            Assert.Equal("poland", MainData.avatarCountry.name);
            av.buttons.First(b => b.flag.texture == germany.getTexture()).GetComponent<Button>().onClick.Invoke();
            Assert.Same(germany, MainData.avatarCountry);
            World.Run(1.5f);
            Assert.Equal(germany.getTitle(), av.countrLabel.text);
            Assert.Same(germany, av.avatar.getCountry());
            Assert.Equal("poland", stage.getCountry().name);
            H.Apply("key Escape");
            Engine.Step();
            Assert.Same(germany, stage.getCountry());
            Assert.Equal("germany", PlayerPrefs.GetString("avatarCountry"));
        }

        [Fact]
        public void LoadoutShowsTheSelectionRemovesAddsUpToThreeAndSavesThem()
        {
            World.Boot("menu");
            MainData.skipTutor = true;
            World.Run(0.2f);
            var g = World.Find<MenuGameController>("GamePage");
            H.Apply("click GameButton");
            Assert.True(g.slots.All(s => s.gameObject.activeSelf) && g.playButton.interactable);
            Assert.Same(MainData.weaponSelectedList[2].icon, g.slots[2].sprite);
            H.Apply("click Slot1");
            Assert.Equal(new[] { "tap", "minigun" }, MainData.weaponSelectedList.Select(w => w.name));
            Assert.False(g.slots[2].gameObject.activeSelf || g.playButton.interactable);
            Assert.Contains(g.soundRemove, Sounds());
            var nuke = Object.FindObjectsOfType<MenuGameControllerButton>().First(b => b.icon.sprite == MainData.weaponList.Find(w => w.name == "nuke").icon);
            nuke.mainButton.onClick.Invoke();
            Assert.Same(g.soundAdd, Sounds().Last());
            Assert.True(g.playButton.interactable);
            Assert.Equal("tap,minigun,nuke", ObscuredPrefs.GetString("selected_weapons"));
            H.Apply("click Slot2");
            nuke.mainButton.onClick.Invoke();
            Assert.Same(g.soundAdd, Sounds().Last());
            nuke.mainButton.onClick.Invoke();
            Assert.Same(g.soundFail, Sounds().Last());
            Assert.Equal(3, MainData.weaponSelectedList.Count);
            nuke.infoButton.onClick.Invoke();
            Assert.True(g.infoPanel.activeSelf);
            Assert.Equal("Nuke", g.infoTitle.text);
            Assert.StartsWith("Tap the ground", g.infoDescription.text);
            H.Apply("click InfoCloseButton");
            Assert.False(g.infoPanel.activeSelf);
        }

        [Fact]
        public void PendingTutorialTalksFillsThePresetWeaponsAndBansRemoval()
        {
            World.Boot("menu");
            World.Run(0.2f);
            var g = World.Find<MenuGameController>("GamePage");
            MainData.weaponSelectedList = new List<PlayerWeaponData>();
            H.Apply("click GameButton");
            World.Run(2.2f);
            Assert.True(g.tutorLibrary.root.activeSelf && !g.playButton.interactable);
            Assert.Equal(g.beforeSpeech[0], g.tutorLibrary.bubbleText.text);
            World.Run(5f * g.beforeSpeech.Length + 2f);
            Assert.Equal(g.afterSpeech[0], g.tutorLibrary.bubbleText.text);
            Assert.True(g.playButton.interactable && g.slots.All(s => s.gameObject.activeSelf));
            Assert.Same(g.presetWeapons[2].icon, g.slots[2].sprite);
            World.Run(5f * g.afterSpeech.Length + 0.5f);
            Assert.False(g.tutorLibrary.root.activeSelf);
            Assert.Equal(g.presetWeapons, MainData.weaponSelectedList);
            H.Apply("click Slot0");
            World.Run(1.2f);
            Assert.True(g.tutorLibrary.root.activeSelf);
            Assert.Equal(g.avoidRemoveSpeech[0], g.tutorLibrary.bubbleText.text);
            Assert.Equal(3, MainData.weaponSelectedList.Count);
            World.Run(5f * g.avoidRemoveSpeech.Length + 2f);
            Assert.False(g.tutorLibrary.root.activeSelf);
        }

        [Fact]
        public void ShopDrawUnlocksARandomCountryForTheCostShowsItAndRefusesWithoutCoinsOrCountries()
        {
            World.Boot("menu");
            World.Run(0.2f);
            var sh = World.Find<MenuShopController>("ShopPage");
            Assert.Equal("300", sh.coinText.text);
            Assert.Equal(42, Object.FindObjectsOfType<MenuAvatarControllerProfile>().Count(p => p.name == "DecorationBall(Clone)"));
            H.Apply("click DrawButton");
            Assert.Equal("200", sh.coinText.text);
            CountryData won = MainData.countryUnlockedList[1];
            Assert.True(sh.gashapon.isPlaying);
            AudioSource draw = sh.GetComponent<AudioSource>();
            Assert.True(draw.isPlaying && draw.loop);
            World.Run(1.6f);
            Assert.False(draw.isPlaying);
            Assert.Same(won, GameObject.Find("GashaponBall(Clone)").GetComponent<CountryBallBackground>().getCountry());
            World.Run(4.5f);
            Assert.True(sh.resultPanel.activeSelf && !sh.gashapon.gameObject.activeSelf);
            Assert.Equal(won.getTitle(), sh.resultCountryText.text);
            Assert.True(GameObject.Find("GashaponBall(Clone)") == null);
            H.Apply("click ResultOkayButton");
            Assert.False(sh.resultPanel.activeSelf);
            MainData.earnCoin(-150);
            H.Apply("click DrawButton");
            Assert.Equal("Not enough money", sh.alertText.text);
            Assert.Equal(2, MainData.countryUnlockedList.Count);
            World.Run(4.1f);
            Assert.False(sh.alertPanel.gameObject.activeSelf);
            MainData.unlockAllCountrys();
            MainData.earnCoin(100);
            H.Apply("click DrawButton");
            Assert.Equal("You already collected all countrys", sh.alertText.text);
            Assert.Equal(150, (int)MainData.coins);
        }

        [Fact]
        public void AdViewsOfEarlierDaysDoNotCountAndTodaysLastAcrossAStartInAnotherRegion()
        {
            World.Fresh();
            ObscuredPrefs.SetString("adMovieTimess", string.Join("#", Enumerable.Repeat(DateTime.Now.Date.AddDays(-1).ToString(), 3)));
            CultureInfo was = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
                Engine.Boot("menu");
                World.Run(0.2f);
                for (int i = 0; i < 3; i++) H.Apply("click AdButton");
                Assert.Equal(306, (int)MainData.coins);
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                World.Boot("menu", PlayerPrefs.path);
            }
            finally { CultureInfo.CurrentCulture = was; }
            World.Run(0.2f);
            H.Apply("click AdButton");
            Assert.Equal("Please wait for tomorrow", World.Find<MenuShopController>("ShopPage").alertText.text);
            Assert.Equal(306, (int)MainData.coins);
        }

        [Fact]
        public void CollectionOpensUnlockedComicsPagesThemAndTheBackKeyClosesTheViewerFirst()
        {
            World.Boot("menu");
            MainData.markShownTutor("Alien");
            World.Run(0.2f);
            var co = World.Find<MenuComicController>("CollectionPage");
            var items = Object.FindObjectsOfType<MenuComicControllerButton>().Where(b => b.name == "CollectionItem(Clone)").ToArray();
            Assert.Equal(co.comics.Length + co.animations.Length + co.musics.Length, items.Length);
            Assert.Equal(co.musics.Length + 1, items.Count(b => b.button.interactable && !b.lockIcon.activeSelf));
            TutorialPanel.Data comic = co.comics.First(c => c.crisis.name == "Alien").crisis.instructionData;
            Sprite[] pages = { comic.images[0], Resources.Load<Sprite>("comic/Alien_2") };
            comic.images = pages;
            H.Apply("click CollectionButton");
            World.Run(1.2f);
            items.First(b => b.text.text == comic.title).button.onClick.Invoke();
            Assert.True(co.comicPanel.activeSelf);
            Assert.Same(pages[0], co.image.sprite);
            H.Apply("click ComicNextButton");
            H.Apply("click ComicNextButton");
            Assert.Same(pages[1], co.image.sprite);
            H.Apply("click ComicLastButton");
            H.Apply("click ComicLastButton");
            Assert.Same(pages[0], co.image.sprite);
            H.Apply("key Escape");
            Engine.Step();
            Assert.False(co.comicPanel.activeSelf);
            Assert.False(World.Find<MainMenuController>("MainMenu").baseUI.gameObject.activeSelf);
            H.Apply("key Escape");
            World.Run(1.2f);
            Assert.True(World.Find<MainMenuController>("MainMenu").baseUI.gameObject.activeSelf);
        }

        [Theory]
        [InlineData("Burn", "TooDepressive", "GameOverController", true)]
        [InlineData("Opening", "opening", "OpeningController", false)]
        public void UnlockedReplayLoadsAdditivelyInPreviewThenUnloadsAndTheMenuComesBack(string title, string content, string controller, bool menuMusic)
        {
            World.Boot("menu");
            MainData.unlockContent(content);
            World.Run(0.2f);
            var co = World.Find<MenuComicController>("CollectionPage");
            var main = World.Find<MainMenuController>("MainMenu");
            Object.FindObjectsOfType<MenuComicControllerButton>().First(b => b.text.text == title).button.onClick.Invoke();
            World.Run(0.2f);
            Assert.Equal("menu", World.ActiveScene);
            Assert.True(GameObject.Find(controller) != null && MainData.gameoverPreview);
            Assert.All(co.disableObjects, g => Assert.False(g.activeSelf));
            World.Run(21f);
            Assert.True(GameObject.Find(controller) == null);
            Assert.All(co.disableObjects, g => Assert.True(g.activeSelf));
            Assert.False(MainData.gameoverPreview);
            Assert.Null(MainData.gameoverPreviewFallback);
            Assert.Equal(300, (int)MainData.coins);
            Assert.Equal(menuMusic, main.music == Sounds().Last());
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void ReplayLeftWithEscapeLeavesPreviewSoTheNextGameOverPaysAndShowsItsResult()
        {
            World.Boot("menu");
            MainData.unlockContent("TooDepressive");
            World.Run(0.2f);
            H.Apply("click CollectionButton");
            World.Run(1.2f);
            Object.FindObjectsOfType<MenuComicControllerButton>().First(b => b.text.text == "Burn").button.onClick.Invoke();
            World.Run(1f);
            H.Apply("key Escape");
            World.Run(0.2f);
            Assert.Equal("menu", World.ActiveScene);
            H.Apply("click EndingTestButton1");
            for (int i = 0; i < 60; i++)
            {
                Input.Press(KeyCode.Mouse0);
                World.Run(0.1f);
            }
            Assert.Equal("gameover", World.ActiveScene);
            Assert.True(Object.FindObjectOfType<GameOverController>().resultPanel.root.activeSelf);
            Assert.Equal(300 + 20 + 99, ObscuredPrefs.GetInt("coins", 0));
        }

        [Fact]
        public void StatisticsShowTheSavedTotals()
        {
            World.Boot("menu");
            MainData.gameTime = 90;
            MainData.worldPeaceTime = 30;
            MainData.problemSolves = 4;
            MainData.innocentKills = 2;
            ObscuredPrefs.SetInt("nukeUse", 3);
            World.Run(0.1f);
            var ac = World.Find<MenuAchievementController>("StatsPage");
            Assert.Equal("Play time: 1.5 min\nWorld peace: 0.5 min", ac.timer.text);
            Assert.Equal("Crises solved: 4\nInnocent kills: 2", ac.counter.text);
            Assert.Equal("nukeUse: 3", World.Find<Text>("nukeUse").text);
            Assert.Equal("tapUse: 0", World.Find<Text>("tapUse").text);
        }

        [Fact]
        public void CreditButtonsOpenTheirUrls()
        {
            World.Boot("menu");
            World.Run(0.1f);
            var urls = new List<string>();
            Application.LogCallback log = (m, s, t) => { if (m.StartsWith("OpenURL ")) urls.Add(m.Substring(8)); };
            Application.logMessageReceived += log;
            foreach (string b in new[] { "WebsiteButton", "TwitterButton", "FacebookButton" }) H.Apply("click " + b);
            Application.logMessageReceived -= log;
            var cr = World.Find<MenuCreditController>("CreditPage");
            Assert.Equal(new[] { cr.websiteURL, cr.twitterURL, cr.facebookURL }, urls);
        }
    }
}
