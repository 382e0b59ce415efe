// Localisation, music and sound, ads and analytics as the scenes use them.
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ServicesTests
    {
        class Element : LocalisedElement
        {
            public int updates;
            public override void update() { updates++; }
        }

        static string Label(string button) { return GameObject.Find(button).GetComponentInChildren<Text>().text; }

        static T Static<T>(string field) { return (T)typeof(AdManager).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }

        [Fact]
        public void MenuLabelsShowTheirKeysTextFromTheCsv()
        {
            World.Boot("menu");
            Assert.Equal("Play", Label("PlayButton"));
            Assert.Equal("Shop", Label("ShopButton"));
            Assert.Equal("Hello, \"ball\"!\nTap to start", LocalisationManager.Instance.GetLocalisedString("welcome"));
            Assert.Equal("KEY_NOT_FOUND", LocalisationManager.Instance.GetLocalisedString("nokey"));
        }

        [Fact]
        public void LocalisationBehaviourSwitchesEveryRegisteredTextOnAwakeAndEmptyCellsFallBackToEnglish()
        {
            World.Boot("menu");
            var element = new GameObject("element").AddComponent<Element>();
            int before = element.updates;
            var go = new GameObject("lang");
            go.SetActive(false);
            go.AddComponent<LocalisationBehaviour>().Language = "de";
            Assert.Equal("Play", Label("PlayButton"));
            go.SetActive(true);
            Assert.Equal("de", LocalisationManager.Instance.getCurrentLanguage());
            Assert.Equal("Spielen", Label("PlayButton"));
            Assert.Equal("Zurück", Label("BackButton"));
            Assert.Equal("Avatar", Label("AvatarButton"));
            Assert.Equal(before + 1, element.updates);
            LocalisationManager.Instance.SwitchLanguage("xx");
            Assert.Equal("Spielen", Label("PlayButton"));
            Assert.Equal(before + 1, element.updates);
        }

        [Fact]
        public void SplitCsvLineKeepsQuotedCommasAndInnerEmptiesButDropsATrailingEmpty()
        {
            Assert.Equal(new[] { "key", "a, b", "", "c" }, LocalisationManager.SplitCsvLine("key,\"a, b\",,c"));
            Assert.Equal(new[] { "key", "a" }, LocalisationManager.SplitCsvLine("key,a,"));
            Assert.Equal(new[] { "k", "say \"\"hi\"\"" }, LocalisationManager.SplitCsvLine("k,\"say \"\"hi\"\"\""));
        }

        [Fact]
        public void MenuMusicCrossFadesKeepsTheSameClipFadesOutOnNullAndOutlivesSceneLoads()
        {
            World.Boot("menu");
            World.Run(1.2f);
            GameObject sound = GameObject.Find("[sound]");
            AudioSource first = sound.GetComponent<AudioSource>();
            var main = World.Find<MainMenuController>("MainMenu");
            Assert.Same(main.music, first.clip);
            Assert.True(first.isPlaying && first.loop);
            Assert.Equal(1f, first.volume, 3);
            AudioClip other = main.musicList.First(c => c != main.music);
            Button item = Object.FindObjectsOfType<MenuComicControllerButton>().First(b => b.text.text == other.name).button;
            item.onClick.Invoke();
            World.Run(0.5f);
            AudioSource second = sound.GetComponents<AudioSource>().Last();
            Assert.Same(other, second.clip);
            Assert.InRange(first.volume, 0.1f, 0.9f);
            Assert.InRange(second.volume, 0.1f, 0.9f);
            World.Run(0.6f);
            Assert.Equal(0f, first.volume, 3);
            Assert.Equal(1f, second.volume, 3);
            item.onClick.Invoke();
            World.Run(0.1f);
            Assert.Equal(new[] { second }, sound.GetComponents<AudioSource>());
            Assert.True(second.isPlaying);
            Assert.Equal(1f, second.volume, 3);
            MusicSoundController.playMusic(null);
            World.Run(1.1f);
            Assert.Equal(0f, second.volume, 3);
            Assert.False(sound.GetComponents<AudioSource>().Last().isPlaying);
            SceneManager.LoadScene("menu");
            World.Run(0.1f);
            Assert.Same(sound, GameObject.Find("[sound]"));
            Assert.NotSame(main, World.Find<MainMenuController>("MainMenu"));
        }

        [Fact]
        public void SettingsSlidersSetVolumesThatAreSavedAndReadBackAtTheNextStart()
        {
            World.Fresh();
            MusicSoundController.musicVolume = 0.5f;
            World.Boot("menu");
            World.Run(1.2f);
            var settings = World.Find<MenuController>("SettingsPage");
            settings.musicSlider.value = 0.3f;
            settings.soundSlider.value = 0.6f;
            AudioSource music = GameObject.Find("[sound]").GetComponent<AudioSource>();
            Assert.Equal(0.3f, music.volume, 3);
            Assert.Equal(0.6f, PlayerPrefs.GetFloat("soundVolume"), 3);
            Player.Host.Tap("BackButton", Vector2.zero);
            AudioSource click = GameObject.Find("[sound]").GetComponents<AudioSource>().Last();
            Assert.Equal("button", click.clip.name);
            Assert.True(click.isPlaying);
            Assert.Equal(0.6f, click.volume, 3);
            settings.musicSlider.value = 0f;
            Assert.False(music.isPlaying);
            settings.musicSlider.value = 0.3f;
            Assert.True(music.isPlaying);
            AudioClip other = World.Find<MainMenuController>("MainMenu").musicList.First(c => c != music.clip);
            settings.musicSlider.value = 0f;
            MusicSoundController.playMusic(other);
            settings.musicSlider.value = 0.3f;
            AudioSource now = GameObject.Find("[sound]").GetComponents<AudioSource>().Last();
            Assert.Same(other, now.clip);
            Assert.True(now.isPlaying && !music.isPlaying);

            World.Boot("menu", PlayerPrefs.path);
            World.Run(1.2f);
            settings = World.Find<MenuController>("SettingsPage");
            Assert.Equal(0.3f, settings.musicSlider.value, 3);
            Assert.Equal(0.6f, settings.soundSlider.value, 3);
        }

        [Fact]
        public void BannerIsBuiltOnceFailsOfflineIntoTheGuiLogAndIsRebuiltAfterEachClear()
        {
            World.Boot("menu");
            Engine.Step();
            Assert.Contains(GUI.labels, l => l != null && l.Contains("HandleFailedToReceiveAd event received with message: " + OfflineBannerClient.NoNetwork));
            BannerView menu = Static<BannerView>("bannerView");
            Assert.True(menu.client.shown);
            AdManager.RequestBanner();
            Assert.Same(menu, Static<BannerView>("bannerView"));
            Player.Host.Tap("PlayButton", Vector2.zero);
            World.Run(0.5f);
            Assert.True(menu.client.destroyed);
            Assert.Null(Static<BannerView>("bannerView"));
            Player.Host.Tap("PauseButton", Vector2.zero);
            BannerView pause = Static<BannerView>("bannerView");
            Assert.NotSame(menu, pause);
            Assert.True(pause.client.shown);
            Player.Host.Tap("ResumeButton", Vector2.zero);
            Assert.True(pause.client.destroyed);
            Assert.Null(Static<BannerView>("bannerView"));
        }

        [Fact]
        public void InterstitialIsLoadedAheadAndEachRequestShowsTheLoadedOneAndLoadsTheNext()
        {
            World.Fresh();
            int loads = 0;
            Application.logMessageReceived += (m, s, t) => { if (m.Contains(OfflineBannerClient.NoNetwork)) loads++; };
            AdManager.RequestInterstitial();
            InterstitialAd ad = Static<InterstitialAd>("interstitial");
            Assert.Equal(0, ad.showRequests);
            AdManager.RequestInterstitial();
            Assert.Equal(1, ad.showRequests);
            Assert.NotSame(ad, Static<InterstitialAd>("interstitial"));
            Assert.Equal(0, Static<InterstitialAd>("interstitial").showRequests);
            Assert.Equal(2, loads);
        }

        [Fact]
        public void ShopRewardedVideoIsNeverReadyOfflineSoThreeTapsADayPayTheConsolation()
        {
            World.Boot("menu");
            World.Run(0.2f);
            var shop = World.Find<MenuShopController>("ShopPage");
            int coins = (int)MainData.coins;
            for (int i = 0; i < 3; i++) Player.Host.Tap("AdButton", Vector2.zero);
            Assert.Equal(coins + 6, (int)MainData.coins);
            Assert.Equal("Some error happens. 2 coins for you.", shop.alertText.text);
            Assert.Equal(MainData.coins.ToString(), shop.coinText.text);
            Player.Host.Tap("AdButton", Vector2.zero);
            Assert.Equal(coins + 6, (int)MainData.coins);
            Assert.Equal("Please wait for tomorrow", shop.alertText.text);
        }

        [Fact]
        public void AnalyticsRecordsMenuInStartQuitAndGameOverWithTheRoundsValues()
        {
            World.Boot("menu");
            World.Run(0.2f);
            Player.Host.Tap("ShopButton", Vector2.zero);
            World.Run(1.2f);
            Player.Host.Tap("PlayButton", Vector2.zero);
            World.Run(1f);
            GameController gc = GameController.instance;
            Player.Host.Tap("PauseButton", Vector2.zero);
            Engine.Step();
            float happiness = gc.happiness, timer = gc.getTimer();
            Player.Host.Tap("QuitButton", Vector2.zero);
            World.Run(0.5f);
            Assert.Equal("menu", World.ActiveScene);
            Player.Host.Tap("PlayButton", Vector2.zero);
            World.Run(1f);
            GameController.instance.goGameOver();
            var e = Analytics.events;
            Assert.Equal(new[] { "menu_in", "start_game", "quit_game", "start_game", "game_over" }, e.Select(x => x.Key));
            Assert.Equal("ShopPage", e[0].Value["name"]);
            Assert.Equal(MainData.avatarCountry.name, e[1].Value["avatar"]);
            Assert.Equal(MainData.controlType.ToString(), e[1].Value["controlType"]);
            Assert.Equal(happiness, e[2].Value["happiness"]);
            Assert.Equal(gc.score, e[2].Value["score"]);
            Assert.Equal(timer, e[2].Value["timer"]);
            Assert.Equal(GameController.instance.happiness, e[4].Value["happiness"]);
            Assert.Equal(GameController.instance.score, e[4].Value["score"]);
            Assert.Equal(GameController.instance.getTimer(), e[4].Value["timer"]);
        }
    }
}
