// A game round in the "main" scene: start, camera, balls, crisis waves, happiness and coins, game over, tutorial, pause.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class RoundTests
    {
        static GameController Boot(int skipTutor = 1, int seen = 1, int control = 1)
        {
            World.Fresh();
            PlayerPrefs.SetInt("skipTutor", skipTutor);
            PlayerPrefs.SetInt("controlType", control);
            foreach (CrisisData c in Resources.LoadAll<CrisisData>("crisis")) PlayerPrefs.SetInt("didShowTutor_" + c.name, seen);
            Engine.Boot("main");
            Engine.Step();
            return GameController.instance;
        }

        static void TapAt(Vector3 world) { Player.Host.Tap("DragArea", Camera.main.WorldToScreenPoint(world)); }

        static void Drag(Vector2 at, Vector2 delta, int frames)
        {
            GameObject area = GameObject.Find("DragArea");
            var d = new PointerEventData(EventSystem.current) { position = at, pressPosition = at, dragging = true };
            ExecuteEvents.Execute(area, d, ExecuteEvents.beginDragHandler);
            for (int i = 0; i < frames; i++)
            {
                d.delta = delta;
                d.position += delta;
                ExecuteEvents.Execute(area, d, ExecuteEvents.dragHandler);
                Engine.Step();
            }
            ExecuteEvents.Execute(area, d, ExecuteEvents.endDragHandler);
        }

        static void Click(Component c) { ExecuteEvents.Execute(c.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler); }

        static string Face(CountryBall b) { return b.getFlagMaterial().GetTexture("_FaceTex").name; }

        static void Hit(RepulsiveObject r, float damage) { ((IHittable)r.GetComponent(typeof(IHittable))).damage(new DamageData { damage = damage }); }

        [Fact]
        public void StartMakesTheSelectedWeaponButtonsSeventyTwoBallsOnTheGlobeAndTheAvatar()
        {
            GameController gc = Boot();
            BottomWeaponButton[] b = Object.FindObjectsOfType<BottomWeaponButton>();
            Assert.Equal(MainData.weaponSelectedList, b.Select(x => x.target.data));
            Assert.True(b[0].target.isActiviated());
            Click(b[1]);
            Engine.Step();
            Assert.False(b[0].target.isActiviated());
            Assert.True(b[1].target.isActiviated() && b[1].buttonBase.sprite == b[1].spriteOn);
            Assert.Equal(72, CountryBall.list.Count);
            foreach (CountryBall x in CountryBall.list)
            {
                Assert.Equal(62f, x.transform.position.magnitude, 3);
                Assert.Contains(x.getCountry(), MainData.countryList);
                Assert.DoesNotContain(CountryBall.list, y => y != x && Vector3.Distance(x.transform.position, y.transform.position) < 10f);
            }
            Assert.Same(MainData.avatarCountry, gc.gameLibrary.rightBall.getCountry());
        }

        [Fact]
        public void DragOnTheDragAreaTurnsTheCameraInBothControlTypesThenGlidesAndShakes()
        {
            foreach (int type in new[] { 1, 0 })
            {
                Boot(control: type);
                Transform cam = Camera.main.transform;
                Vector3 start = cam.position;
                Drag(new Vector2(540, 960), new Vector2(30, 0), 10);
                Assert.True(Vector3.Angle(start, cam.position) > 0.1f && cam.position.x < 0);
                Assert.Equal(180f, cam.position.magnitude, 2);
                float x = cam.position.x;
                Engine.Step();
                Assert.True(cam.position.x < x);
                World.Run(3f);
                Quaternion still = cam.rotation;
                GameController.instance.camera.shake = new Vector3(8, 0, 0);
                Engine.Step();
                Assert.Equal(8f, Quaternion.Angle(still, cam.rotation), 1);
                Engine.Step();
                Assert.Equal(4f, Quaternion.Angle(still, cam.rotation), 1);
            }
        }

        [Fact]
        public void BallsIdleRotateWanderPlayDeadAndPlayTheirEquipmentsClipThenGoOn()
        {
            Boot();
            foreach (CountryBall b in CountryBall.list.Skip(1))
                while (!b.GetComponentInChildren<DailyAnimationBehaviour>()) b.setCountry(MainData.countrySearchList["russia"]);
            CountryBall hurt = CountryBall.list[0];
            hurt.damage(new DamageData { damage = 7.5f, sender = hurt });
            Vector3[] at = CountryBall.list.Select(b => b.transform.position).ToArray();
            var seen = new HashSet<string>();
            for (int i = 0; i < 45; i++)
            {
                Engine.Step();
                foreach (CountryBall b in CountryBall.list)
                    foreach (AnimationState s in b.GetComponent<Animation>())
                        if (s.enabled) seen.Add(s.name);
            }
            Assert.Superset(new HashSet<string> { "ball_idle1", "ball_jump", "ball_walk", "ball_press" }, seen);
            Assert.Contains(CountryBall.list, b => Vector3.Distance(b.transform.position, at[CountryBall.list.IndexOf(b)]) > 1f);
            Assert.Equal("dead", Face(hurt));
            Assert.Equal(at[0], hurt.transform.position);
            Assert.False(hurt.GetComponent<Animation>().isPlaying);
            Assert.Equal("normal", Face(CountryBall.list[1]));
            CountryBall dancer = null;
            for (int i = 0; i < 30 && dancer == null; i++)
            {
                Engine.Step();
                dancer = CountryBall.list.Find(b => b.GetComponent<Animation>().IsPlaying("umbrella_twirl") && b.GetComponent<Animation>()["umbrella_twirl"].time < 0.05f);
            }
            Coroutine act = dancer.currentCoroutine;
            World.Run(1.4f);
            Assert.True(dancer.GetComponent<Animation>().IsPlaying("umbrella_twirl") && dancer.currentCoroutine == act);
            World.Run(0.2f);
            Assert.NotSame(act, dancer.currentCoroutine);
            Assert.Equal("injury", Face(hurt));
        }

        [Fact]
        public void HitsReactByDamageTypeInnocentHitsCostHappinessAndAKillLeavesSmokeAndACorpse()
        {
            GameController gc = Boot();
            CountryBall ball = CountryBall.list.OrderBy(b => b.transform.position.z).First();
            Animation anim = ball.GetComponent<Animation>();
            TapAt(ball.transform.position + ball.transform.up * 3);
            Assert.True(anim.IsPlaying("ball_press"));
            Assert.Equal(new[] { 9f, 0.98f, 0.02f }, new[] { ball.hp, gc.happiness, Assert.Single(TempData.current.playerDepressRecord).happiness });
            ball.damage(new DamageData { damage = 1, type = DamageData.DamageType.Electric });
            Assert.False(anim.isPlaying);
            Assert.Equal("shocked", Face(ball));
            Vector3 from = ball.transform.position;
            float h = gc.happiness;
            ball.damage(new DamageData { damage = 4, type = DamageData.DamageType.Bounce, direction = ball.transform.forward, sender = gc });
            Assert.Equal(h - 0.01f, gc.happiness, 5);
            World.Run(0.5f);
            Assert.True(ball.transform.position.magnitude > 62.5f);
            float hp = ball.hp;
            ball.damage(new DamageData { damage = 20 });
            Assert.Equal(hp, ball.hp);
            World.Run(0.6f);
            Assert.Equal(62f, ball.transform.position.magnitude, 2);
            Assert.True(Vector3.Distance(from, ball.transform.position) > 25f);
            Vector3 end = ball.transform.position;
            ball.damage(new DamageData { damage = 20 });
            Assert.Equal(1, TempData.current.innocentKillRecord);
            Assert.Equal(Time.time, gc.lastCountryKillTime);
            Engine.Step();
            Assert.True(ball == null);
            Assert.NotNull(GameObject.Find("Smoke(Clone)"));
            Assert.True(Vector3.Distance(end, Object.FindObjectOfType<Corpse>().transform.position) < 1e-3f);
            Assert.Equal(71, CountryBall.list.Count);
            CountryBall both = CountryBall.list[0];
            RepulsiveObject[] r = new[] { 1, 5 }.Select(i => gc.gameLibrary.crisises[i]).Select(c =>
            {
                both.setObject((ObjectData)c.source);
                RepulsiveObject x = both.gameObject.AddComponent<RepulsiveObject>();
                x.data = c;
                x.relative = c.source;
                return x;
            }).ToArray();
            Engine.Step();
            r[0].damage(r[0].hp);
            Engine.Step();
            Assert.True(r[0] == null && r[1] != null);
        }

        [Fact]
        public void WaveAfterFiveSecondsShowsTheCrisisPausesOnItsFirstPagesAndClearingItStartsTheNextRound()
        {
            GameController gc = Boot(seen: 0);
            foreach (CrisisData c in gc.gameLibrary.crisises) c.instructionData.images = new[] { c.instructionData.images[0], Resources.Load<Sprite>("comic/page2") };
            World.Run(4.9f);
            Assert.Empty(RepulsiveObject.list);
            World.Run(0.2f);
            RepulsiveObject r = Assert.Single(RepulsiveObject.list);
            CrisisData data = r.data;
            TutorialPanel tp = gc.uiLibrary.tutorialPanel;
            Assert.True(tp.gameObject.activeSelf && Time.timeScale == 0f);
            Assert.Equal(new[] { data.instructionData.title, data.instructionData.text + "\n\n" }, new[] { tp.title.text, tp.instruction.text });
            Player.Host.Tap("TutorialNextButton", Vector2.zero);
            Assert.Equal("page2", tp.image.sprite.name);
            Player.Host.Tap("TutorialNextButton", Vector2.zero);
            Assert.Equal("page2", tp.image.sprite.name);
            Player.Host.Tap("TutorialLastButton", Vector2.zero);
            Assert.Same(data.instructionData.images[0], tp.image.sprite);
            float timer = gc.getTimer();
            World.Run(1f);
            Assert.Equal(timer, gc.getTimer());
            Player.Host.Tap("TutorialExitButton", Vector2.zero);
            Assert.True(!tp.gameObject.activeSelf && Time.timeScale == 1f && MainData.didShowTutor(data.name));
            CountryBall ball = r.GetComponent<CountryBall>();
            Assert.Equal(CrisisData.CrisisType.CountryAction, data.crisisType);
            Assert.Contains(ball.GetComponentsInChildren<Transform>(), t => t.name == ((ObjectData)data.source).additions[0].model.name + "(Clone)");
            Assert.Contains(gc.uiLibrary.upperTextBubble.leftText.text, TextManager.GetList(data.name, "player", "common"));
            Assert.True(gc.uiLibrary.upperTextBubble.leftSide.gameObject.activeSelf);
            Engine.Step();
            Transform icon = gc.uiLibrary.crisisIcons.transform.Find(data.name);
            Assert.Same(data.icon, icon.GetComponent<UnityEngine.UI.Image>().sprite);
            float h = gc.happiness;
            Hit(r, data.hp);
            Assert.Equal(data.score, gc.score);
            Assert.Equal(h + data.happinessEarn, gc.happiness, 5);
            Engine.Step();
            Assert.True(icon == null && ball.isInnocent());
            for (int i = 0; i < 60 && gc.solvedSpawns == 0; i++)
            {
                foreach (RepulsiveObject x in RepulsiveObject.list.ToArray()) Hit(x, x.hp);
                World.Run(0.5f);
            }
            Assert.Equal(1, gc.solvedSpawns);
            Assert.Equal(1, TempData.current.crisisFixedRecord);
        }

        [Fact]
        public void EachCrisisTypeSpawnsItsWay()
        {
            GameController gc = Boot();
            gc.onTestSpawnEnemy(0);
            gc.onTestSpawnEnemy(6);
            gc.onTestSpawnEnemy(5);
            Engine.Step();
            GameObject alien = GameObject.Find("Alien");
            Assert.Equal(62f, alien.transform.position.magnitude, 2);
            Assert.True(Vector3.Angle(alien.transform.up, alien.transform.position) < 0.1f);
            Assert.True(Vector3.Angle(alien.transform.position, Camera.main.transform.position) > 85f);
            CrisisData[] c = gc.gameLibrary.crisises;
            var spawned = RepulsiveObject.list.ToDictionary(r => r.data, r => r);
            Assert.Same(alien, spawned[c[0]].gameObject);
            Assert.Equal("ZombieApocalypse", spawned[c[6]].name);
            Assert.NotNull(spawned[c[5]].GetComponent<CountryBall>().GetComponentInChildren<Rioter>());
            Assert.All(spawned, p => Assert.Same(p.Key.source, p.Value.relative));
            Assert.Equal(3, gc.uiLibrary.crisisIcons.transform.childCount);
        }

        [Fact]
        public void HappinessDrainsByTheWorstCrisisRecoversInPeaceAlertsBelowAFifthAndCoinsPayOnATap()
        {
            GameController gc = Boot();
            gc.happiness = 0.5f;
            World.Run(1f);
            Assert.Equal(0.51f, gc.happiness, 3);
            gc.onTestSpawnEnemy(5);
            gc.onTestSpawnEnemy(2);
            Engine.Step();
            float h = gc.happiness;
            Engine.Step();
            Assert.Equal(h - 0.05f * Engine.deltaTime * Mathf.Lerp(0.5f, 1f, gc.getLearningOffset()), gc.happiness, 6);
            HappinessBar bar = gc.uiLibrary.happinessBar;
            Assert.True(bar.reducing && bar.value == gc.happiness);
            gc.happiness = 0.15f;
            Engine.Step();
            Assert.True(gc.soundLibrary.losingAlert.isPlaying && gc.uiLibrary.losingAlertRed.enabled);
            foreach (RepulsiveObject r in RepulsiveObject.list.ToArray()) Hit(r, 3);
            World.Run(1f);
            Assert.False(gc.soundLibrary.losingAlert.isPlaying || gc.uiLibrary.losingAlertRed.enabled);
            Assert.Equal("000030", gc.uiLibrary.score.text);
            Assert.Equal(gc.happiness, bar.barFront.localScale.x, 3);
            World.Run(19.9f - gc.getTimer());
            Assert.Null(GameObject.Find("Coin(Clone)"));
            World.Run(0.2f);
            GameObject coin = GameObject.Find("Coin(Clone)");
            Assert.Equal(65f, coin.transform.position.magnitude, 2);
            coin.transform.position = new Vector3(0, 0, -70);
            TapAt(coin.transform.position);
            Engine.Step();
            Assert.True(coin == null && TempData.current.coinRecord == 1);
            Assert.NotNull(GameObject.Find("CoinEffect(Clone)"));
        }

        [Fact]
        public void DepressionEndsTheRoundWithItsMessageRecordsItAndLoadsGameOverAfterFourSeconds()
        {
            GameController gc = Boot();
            World.Run(5.5f);
            Assert.NotEmpty(RepulsiveObject.list);
            gc.happiness = 0f;
            Engine.Step();
            float timer = gc.getTimer();
            Assert.True(gc.uiLibrary.gameOver.activeSelf);
            Assert.Equal(MainData.GameOverType.TooDepressive, MainData.gameoverType);
            TempData t = TempData.current;
            Assert.Equal(new[] { 0f, timer, 0f }, new[] { t.scoreRecord, t.timeRecord, t.crisisFixedRecord });
            Assert.InRange(t.worldPeaceTimeRecord, 4.9f, 5.2f);
            World.Run(1.1f);
            Assert.Equal("Too Much Depression", gc.uiLibrary.gameOverMessage.text);
            Assert.Equal(timer, gc.getTimer());
            World.Run(2.7f);
            Assert.Equal("main", World.ActiveScene);
            World.Run(0.3f);
            Assert.Equal("gameover", World.ActiveScene);
        }

        [Fact]
        public void GameOverTypeIsFriendlyFireWithinThirtySecondsThenTooFewBallsElseDepression()
        {
            void End(Action<GameController> setup, MainData.GameOverType type, string text)
            {
                GameController gc = Boot();
                gc.onTestSpawnEnemy(5);
                setup(gc);
                World.Run(1.2f);
                Assert.Equal(type, MainData.gameoverType);
                Assert.Equal(text, gc.uiLibrary.gameOverMessage.text);
            }
            End(gc => { TempData.current.recordPlayerDepression(0.41f); gc.happiness = 0f; }, MainData.GameOverType.PlayerDamageTooMuch, "Too Much Friendly Fire");
            End(gc => { TempData.current.recordPlayerDepression(0.5f); World.Run(30.1f); gc.happiness = 0f; }, MainData.GameOverType.TooDepressive, "Too Much Depression");
            End(gc => { foreach (CountryBall b in CountryBall.list.Skip(19).ToArray()) b.die(); }, MainData.GameOverType.NotEnoughPopulation, "Not Enough Population");
        }

        [Fact]
        public void TutorialTalksLeadsTheCameraToTheBlueprintCrisisRingsTheFirstWeaponAndThenStartsWaves()
        {
            GameController gc = Boot(skipTutor: 0);
            GameController.TutorLibrary tut = gc.tutorLibrary;
            var bubble = gc.uiLibrary.upperTextBubble;
            BottomWeaponButton[] b = Object.FindObjectsOfType<BottomWeaponButton>();
            Click(b[0]);
            Assert.True(b.All(x => !x.interactable && !x.target.isActiviated()));
            Assert.True(tut.blackBlock1.gameObject.activeSelf);
            World.Run(1.1f);
            Assert.Equal(TextManager.general.GetList("tutor_1")[0], bubble.leftText.text);
            World.Run(8.6f);
            Assert.Equal(TextManager.general.GetList("tutor_1")[1], bubble.leftText.text);
            Assert.False(tut.blackBlock1.gameObject.activeSelf);
            World.Run(2f);
            Player.Host.Tap("DragArea", new Vector2(540, 960));
            Engine.Step();
            Assert.Equal(TextManager.general.GetList("tutor_2")[0], bubble.leftText.text);
            World.Run(8.1f);
            RepulsiveObject r = Assert.Single(RepulsiveObject.list);
            CountryBall target = r.GetComponent<CountryBall>();
            Assert.Same(tut.tutorCrisis, r.data);
            Assert.True(tut.leadingPath.gameObject.activeSelf && tut.arrow.target == target.transform);
            Camera cam = Camera.main;
            for (int i = 0; i < 300 && tut.leadingPath.gameObject.activeSelf; i++)
            {
                Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.4f));
                Vector3 n = cam.transform.position.normalized, axis = Vector3.Cross(target.transform.position, ray.origin + ray.direction * 115f).normalized;
                Vector3 v = Vector3.Cross(axis, n);
                Drag(new Vector2(540, 960), new Vector2(Vector3.Dot(v, cam.transform.right), Vector3.Dot(v, cam.transform.up)) * 30f, 1);
            }
            Assert.False(tut.leadingPath.gameObject.activeSelf);
            Assert.Equal(TextManager.general.GetList("tutor_3")[0], bubble.leftText.text);
            Assert.True(tut.ring.activeSelf && b.All(x => x.interactable));
            Click(b[0]);
            Engine.Step();
            Assert.False(tut.ring.activeSelf);
            Assert.Equal(TextManager.general.GetOne("tutor_4a"), bubble.leftText.text);
            for (int i = 0; i < 3; i++) TapAt(target.transform.position + target.transform.up * 3);
            World.Run(0.1f);
            Assert.False(tut.arrow.gameObject.activeSelf);
            Assert.Equal(TextManager.general.GetList("tutor_5a")[0], bubble.leftText.text);
            World.Run(12.1f);
            Assert.True(MainData.skipTutor && gc.happiness == 1f);
            World.Run(5.1f);
            Assert.NotEmpty(RepulsiveObject.list);
        }

        [Fact]
        public void EscapeOrLosingFocusPausesTimeResumeRunsItAndEscapeAgainQuitsToMenu()
        {
            GameController gc = Boot();
            GameObject pause = gc.uiLibrary.pausePanel.gameObject;
            Player.Host.Apply("key Escape");
            Engine.Step();
            float timer = gc.getTimer();
            World.Run(1f);
            Assert.True(pause.activeSelf && Time.timeScale == 0f && gc.getTimer() == timer);
            Player.Host.Tap("ResumeButton", Vector2.zero);
            World.Run(1f);
            Assert.True(!pause.activeSelf && gc.getTimer() > timer);
            Engine.Focus(false);
            Assert.True(pause.activeSelf && Time.timeScale == 0f);
            Player.Host.Apply("key Escape");
            Engine.Step();
            Assert.Equal("quit_game", Analytics.events.Last().Key);
            Engine.Step();
            Assert.Equal("menu", World.ActiveScene);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
