// The gameover scene: the round's record is saved and paid out, the ending for the type plays and skips, the result panel, leaving, previews.
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameOverTests
    {
        static GameOverController Round(MainData.GameOverType type, float clickFor)
        {
            World.Fresh();
            MainData.SelfInit();
            TempData.startNew();
            TempData t = TempData.current;
            t.scoreRecord = 1250f; t.coinRecord = 12; t.timeRecord = 95.4f; t.worldPeaceTimeRecord = 30f;
            t.crisisFixedRecord = 7; t.innocentKillRecord = 3; t.tapRecord = 40; t.nukeRecord = 2;
            MainData.gameoverType = type;
            SceneManager.LoadScene("gameover");
            Engine.Step();
            for (float s = 0f; s < clickFor; s += 0.1f)
            {
                Player.Host.Tap("GameOverController", Vector2.zero);
                World.Run(0.1f);
            }
            return UnityEngine.Object.FindObjectOfType<GameOverController>();
        }

        [Fact]
        public void AwakeAfterRoundSavesTotalsPaysCoinsUnlocksAndRunsTheTypesEnding()
        {
            string[] ending = { "BurnEnding", "VaultEnding", "BurnEnding", "SanctionEnding", "ObesityEnding" };
            foreach (MainData.GameOverType type in Enum.GetValues(typeof(MainData.GameOverType)))
            {
                GameOverController gc = Round(type, 0f);
                Assert.Equal(ending[(int)type], Assert.Single(UnityEngine.Object.FindObjectsOfType<EndingBase>()).name);
                Assert.Equal(new float[] { 300 + 12 + 20 + 12, 344, 95.4f, 30, 7, 3, 40, 2 }, new float[] { MainData.coins, ObscuredPrefs.GetInt("coins", 0), MainData.gameTime,
                    MainData.worldPeaceTime, MainData.problemSolves, MainData.innocentKills, ObscuredPrefs.GetInt("tapUse", 0), ObscuredPrefs.GetInt("nukeUse", 0) });
                Assert.Contains(type.ToString(), ObscuredPrefs.GetString("unlocked_contents").Split(','));
                AudioSource music = MusicSoundController.instance.GetComponent<AudioSource>();
                Assert.True(music.isPlaying && music.clip == gc.soundLibrary.music);
                Assert.False(gc.resultPanel.root.activeSelf);
            }
        }

        [Fact]
        public void EachEndingPlaysItsScriptSkipsOnClicksAndEndsInTheResult()
        {
            Func<GameObject, Text> said = b => b.transform.GetChild(0).GetComponent<Text>();
            var last = new (Func<GameOverController, Text>, string)[] { (g => g.gameOverVault.textField, "See you in a few hundred years."),
                (g => said(g.gameOverBurn.textBubble2), "Was it worth it?"), (g => said(g.gameOverSanction.textBubble2), "Nobody will trade with you any more."),
                (g => said(g.gameOverObesity.text2BubbleAvatar), "Worth it.") };
            for (int i = 0; i < 4; i++)
            {
                GameOverController gc = Round((MainData.GameOverType)(i + 1), 6f);
                Assert.True(gc.resultPanel.root.activeSelf);
                Assert.Equal(last[i].Item2, last[i].Item1(gc).text);
                Assert.False(gc.gameOverBurn.fade.gameObject.activeSelf && i == 1);
                Assert.Empty(Engine.errors);
            }
            GameOverController slow = Round(MainData.GameOverType.TooDepressive, 0f);
            World.Run(6f);
            Assert.False(slow.resultPanel.root.activeSelf);
            Assert.Equal("What do we do now?", said(slow.gameOverBurn.textBubble2).text);
        }

        [Fact]
        public void ResultPanelShowsTheRoundAndMovieButtonNeedsEveryplay()
        {
            GameOverController.ResultPanel p = Round(MainData.GameOverType.NotEnoughPopulation, 6f).resultPanel;
            Assert.Equal(new[] { "1250", "95sec", "7", "12", "+20 for playing, +12 for the score" }, new[] { p.score.text, p.timer.text, p.solved.text, p.coin.text, p.extraCoin.text });
            Assert.True(p.movieButton.interactable);
            MainData.everyPlayEnabled = false;
            SceneManager.LoadScene("gameover");
            Engine.Step();
            Assert.False(UnityEngine.Object.FindObjectOfType<GameOverController>().resultPanel.movieButton.interactable);
        }

        [Fact]
        public void EscapeDuringTheEndingOrBackButtonOnTheResultLoadsMenu()
        {
            Round(MainData.GameOverType.Obesity, 0f);
            Player.Host.Apply("key Escape");
            World.Run(0.1f);
            Assert.Equal("menu", World.ActiveScene);
            Round(MainData.GameOverType.NotEnoughPopulation, 6f);
            Player.Host.Apply("click BackButton");
            World.Run(0.1f);
            Assert.Equal("menu", World.ActiveScene);
        }

        [Fact]
        public void PreviewOverTheMenuPaysNothingThenUnloadsItselfAndCallsTheFallback()
        {
            World.Boot("menu");
            TempData.startNew();
            TempData.current.coinRecord = 50;
            int coins = MainData.coins;
            bool back = false;
            MainData.gameoverPreview = true;
            MainData.gameoverType = MainData.GameOverType.NotEnoughPopulation;
            MainData.gameoverPreviewFallback = () => back = true;
            SceneManager.LoadScene("gameover", LoadSceneMode.Additive);
            Engine.Step();
            Assert.False(UnityEngine.Object.FindObjectOfType<GameOverController>().resultPanel.movieButton.interactable);
            for (int i = 0; i < 60 && !back; i++)
            {
                Input.Press(KeyCode.Mouse0);
                World.Run(0.1f);
            }
            Assert.True(back);
            Assert.False(MainData.gameoverPreview);
            Assert.Equal(coins, (int)MainData.coins);
            Assert.Null(UnityEngine.Object.FindObjectOfType<GameOverController>());
            Assert.Equal("menu", World.ActiveScene);
            Assert.Empty(Engine.errors);
        }
    }
}
