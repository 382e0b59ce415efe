// Every weapon in a round: picked from the weapon bar, used on the globe through the drag area's pointer events.
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class WeaponTests
    {
        static GameController Round(string weapons)
        {
            World.Fresh();
            PlayerPrefs.SetInt("skipTutor", 1);
            foreach (string c in new[] { "Alien", "BombVest", "EnemyNuke", "FouthReich", "NewWorldOrder", "Rioter", "ZombieApocalypse" }) PlayerPrefs.SetInt("didShowTutor_" + c, 1);
            ObscuredPrefs.SetString("selected_weapons", weapons);
            Random.InitState(1);
            Engine.Boot("main");
            Engine.Step();
            return GameController.instance;
        }

        static BottomWeaponButton Pick(string weapon)
        {
            BottomWeaponButton b = Object.FindObjectsOfType<BottomWeaponButton>().First(x => x.target.name == weapon);
            ExecuteEvents.Execute(b.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            Engine.Step();
            return b;
        }

        static void Tap(Vector3 at) { Player.Host.Tap("DragArea", Camera.main.WorldToScreenPoint(at)); }

        static bool Played(string clip) { return MusicSoundController.instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip); }

        static CountryBall Front() { return CountryBall.list.OrderBy(b => b.transform.position.z).First(); }

        static Vector3 Ground()
        {
            return Enumerable.Range(0, 400).Select(i => Quaternion.Euler(i % 20 * 4 - 40, i / 20 * 4 - 40, 0) * Vector3.back * MainData.EarthRadius)
                .First(p => CountryBall.list.All(b => Vector3.Distance(b.transform.position, p) > 14f));
        }

        [Fact]
        public void TapHurtsABallByOneCollectsACoinWithItsSoundAndMarksTheGround()
        {
            GameController gc = Round("drone,tap,minigun");
            Pick("tap");
            CountryBall ball = Front();
            Tap(ball.transform.TransformPoint(new Vector3(0, 3, 0)));
            Assert.Equal(9f, ball.hp, 2);
            Assert.True(Played("tap_country"));
            Vector3 g = Ground();
            GameObject coin = Object.Instantiate(gc.sourceLibrary.coin, g * 1.05f, Quaternion.identity);
            Engine.Step();
            Tap(coin.transform.position);
            Assert.True(Played("coins"));
            Assert.Equal(new[] { 1, 1 }, new[] { TempData.current.tapRecord, TempData.current.coinRecord });
            Engine.Step();
            Assert.True(coin == null && GameObject.Find("CoinEffect(Clone)") != null);
            Tap(g);
            Assert.True(Played("tap_ground"));
            Assert.True(Vector3.Distance(g, GameObject.Find("TapEffect(Clone)").transform.position) < 0.01f);
            Assert.Equal(1, TempData.current.tapRecord);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void DroneAfterCooldownFliesPastTheTapAndItsMissileHurtsBallsInRadius()
        {
            GameController gc = Round("tap,drone,minigun");
            BottomWeaponButton b = Pick("drone");
            Assert.False(b.buttonDark.enabled);
            CountryBall ball = Front();
            Tap(ball.transform.position);
            Assert.Equal(1, TempData.current.droneRecord);
            Drone d = Assert.Single(Drone.list);
            Engine.Step();
            Assert.True(b.buttonDark.enabled && b.buttonDark.fillAmount > 0.95f);
            Assert.True(gc.soundLibrary.droneFlight.isPlaying);
            Tap(ball.transform.position);
            Assert.True(Played("fail_tap"));
            Assert.Equal(1, TempData.current.droneRecord);
            float far = Vector3.Distance(d.transform.position, ball.transform.position), near = far, vol = 0f, fill = 0f;
            bool boom = false;
            for (int i = 0; i < 95; i++)
            {
                Engine.Step();
                if (d) near = Mathf.Min(near, Vector3.Distance(d.transform.position, ball.transform.position));
                if (i == 45) { vol = gc.soundLibrary.droneFlight.volume; fill = b.buttonDark.fillAmount; }
                boom |= GameObject.Find("Explosion(Clone)") != null;
            }
            Assert.True(near < far / 2f && d == null && Drone.list.Count == 0 && !gc.soundLibrary.droneFlight.isPlaying);
            Assert.InRange(vol, 0.4f, 0.6f);
            Assert.InRange(fill, 0.4f, 0.6f);
            Assert.True(boom);
            Assert.InRange(ball.hp, 7f, 8f);
            Assert.False(b.buttonDark.enabled);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void MinigunHeldWarmsUpThenFiresAtTheCrosshairAndStopsOnRelease()
        {
            GameController gc = Round("tap,drone,minigun");
            Minigun gun = (Minigun)Pick("minigun").target;
            Assert.True(gun.uiRoot.activeSelf);
            RaycastHit hit;
            Physics.Raycast(Camera.main.ScreenPointToRay(RectTransformUtility.WorldToScreenPoint(null, gun.crosshair.position)), out hit, 999f, 1 << LayerMask.NameToLayer("BG"));
            CountryBall ball = Front();
            ball.transform.position = hit.point;
            ball.transform.up = hit.normal;
            var press = new PointerEventData(EventSystem.current) { position = new Vector2(500, 500) };
            ExecuteEvents.Execute(GameObject.Find("DragArea"), press, ExecuteEvents.pointerDownHandler);
            World.Run(0.9f);
            Assert.True(gun.startSound.isPlaying && !gun.fireSound.isPlaying);
            Assert.Equal(0, TempData.current.minigunRecord);
            float shake = 0f;
            for (int i = 0; i < 30; i++) { Engine.Step(); shake = Mathf.Max(shake, gc.camera.shake.magnitude); }
            Assert.True(TempData.current.minigunRecord >= 5 && shake > 0.1f && ball.hp < 9.9f && gun.fireSound.isPlaying);
            Assert.NotNull(GameObject.Find("Spark(Clone)"));
            ExecuteEvents.Execute(GameObject.Find("DragArea"), press, ExecuteEvents.pointerUpHandler);
            World.Run(1.2f);
            int shots = TempData.current.minigunRecord;
            World.Run(1f);
            Assert.Equal(shots, TempData.current.minigunRecord);
            Assert.False(gun.fireSound.isPlaying || gun.startSound.isPlaying);
            Assert.Contains(gc.uiLibrary.upperTextBubble.leftText.text, File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "weapon/minigun.txt")));
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void NukeAfterCooldownLaunchesWithSirenAndKeysThenHitsAllInRadiusAndSaddens()
        {
            GameController gc = Round("tap,nuke,taser");
            Pick("nuke");
            Animation us = gc.gameLibrary.leftBall.GetComponent<Animation>(), me = gc.gameLibrary.rightBall.GetComponent<Animation>();
            Assert.True(us.IsPlaying("key_up") && me.IsPlaying("key_up"));
            CountryBall ball = Front();
            Vector3 target = ball.transform.position;
            Tap(target);
            Assert.True(Played("nuke_siren"));
            Assert.Equal(1, TempData.current.nukeRecord);
            NuclearMissile m = Object.FindObjectOfType<NuclearMissile>();
            Tap(target);
            Assert.True(Played("fail_tap"));
            World.Run(1.2f);
            Assert.True(us.IsPlaying("key_down") && me.IsPlaying("key_down"));
            float h = 0f;
            while (m) { h = gc.happiness; Engine.Step(); }
            int hits = TempData.current.nukeHitRecord;
            Assert.True(hits > 1 && GameObject.Find("NuclearExplosion(Clone)") != null);
            Assert.Equal(hits, CountryBall.list.Count(b => b.hp < 3f));
            Assert.Equal(h - 0.02f * hits, gc.happiness, 2);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void TaserAfterCooldownShocksEveryHittableInRadiusBallsAndBoss()
        {
            GameController gc = Round("tap,taser,nuke");
            Pick("taser");
            gc.onTestSpawnEnemy(0);
            Engine.Step();
            Alien alien = Object.FindObjectOfType<Alien>();
            RepulsiveObject r = alien.GetComponent<RepulsiveObject>();
            CountryBall ball = Front();
            alien.transform.position = ball.transform.position;
            alien.transform.rotation = ball.transform.rotation;
            Tap(alien.transform.TransformPoint(new Vector3(0, 8, 0)));
            Assert.True(Played("taser") && GameObject.Find("TaserEffect(Clone)") != null);
            Assert.Equal(9f, r.hp);
            Assert.True(ball.hp < 9.5f && TempData.current.taserRecord > 1);
            Assert.Equal(TempData.current.taserRecord, 1 + CountryBall.list.Count(b => b.hp < 9.5f));
            Tap(ball.transform.position);
            Assert.True(Played("fail_tap"));
            Assert.Equal(9f, r.hp);
            Vector3 a = alien.transform.position, p = ball.transform.position;
            Quaternion qa = alien.transform.rotation, qb = ball.transform.rotation;
            World.Run(1f);
            Assert.True(a == alien.transform.position && p == ball.transform.position);
            Assert.True(Quaternion.Angle(qa, alien.transform.rotation) > 0.1f && Quaternion.Angle(qb, ball.transform.rotation) > 0.1f);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void McFreedomPlacesOneRestaurantThatFeedsCheersFattensAndCanBeBroken()
        {
            GameController gc = Round("tap,mcfreedom,satellite");
            Pick("mcfreedom");
            gc.happiness = 0.5f;
            Vector3 g = Ground();
            Tap(g);
            Assert.True(Played("mcfreedom"));
            McFreedom shop = Assert.Single(Object.FindObjectsOfType<McFreedom>());
            Assert.True(Vector3.Distance(g, shop.transform.position) < 0.01f);
            GameObject drink = GameObject.Find("DrinkUS(Clone)");
            Assert.Equal("table", drink.transform.parent.name);
            Tap(Ground());
            Assert.Single(Object.FindObjectsOfType<McFreedom>());
            Assert.Equal("One McFreedom Only", gc.uiLibrary.upperTextBubble.leftText.text);
            World.Run(1f);
            Assert.InRange(gc.happiness, 0.6f, 0.65f);
            World.Run(4.2f);
            Assert.Equal(1, TempData.current.mcFreedomRecord);
            Assert.True(gc.gameLibrary.leftBall.transform.localScale.x > 1.02f);
            Pick("tap");
            for (int i = 0; i < 21; i++) Tap(shop.transform.TransformPoint(new Vector3(0, 4, 0)));
            Engine.Step();
            Assert.True(shop == null && GameObject.Find("Smoke(Clone)") != null);
            Engine.Step();
            Assert.True(drink == null);
            Pick("mcfreedom");
            Tap(Ground());
            Assert.True(Played("fail_tap") && Object.FindObjectOfType<McFreedom>() == null);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void McFreedomPastTheObesityLimitEndsTheRoundWithHeartAttack()
        {
            GameController gc = Round("tap,mcfreedom,satellite");
            ((McFreedomSystem)Pick("mcfreedom").target).obesityGainTime = 2f;
            Tap(Ground());
            World.Run(2.5f);
            Assert.True(gc.gameLibrary.leftBall.transform.localScale.x >= 1.3f);
            Assert.NotEqual(MainData.GameOverType.Obesity, MainData.gameoverType);
            World.Run(3f);
            Assert.Equal(MainData.GameOverType.Obesity, MainData.gameoverType);
            World.Run(1.5f);
            Assert.Equal("Heart Attack", gc.uiLibrary.gameOverMessage.text);
            World.Run(3f);
            Assert.Equal("gameover", World.ActiveScene);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void SatelliteUnfoldsShowsRegisteredCrisesOnRadarAndCannotAttack()
        {
            GameController gc = Round("tap,satellite,nuke");
            gc.onTestSpawnEnemy(0);
            Satellite sat = (Satellite)Pick("satellite").target;
            Assert.True(sat.root.activeSelf);
            Assert.InRange(sat.satellite.localPosition.y, 82f, 83f);
            Assert.Equal(0, sat.particles.particleCount);
            World.Run(2.1f);
            Assert.InRange(sat.satellite.localPosition.y, 77.4f, 78.6f);
            Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, sat.ceilsPositive[0].localRotation), 1);
            Assert.Equal(GameController.getCrisisList().Length, sat.particles.particleCount);
            Assert.Equal(1, sat.particles.particleCount);
            Tap(Ground());
            Assert.True(Played("fail_tap"));
            Assert.Contains(gc.uiLibrary.upperTextBubble.leftText.text, sat.speech);
            Pick("tap");
            Assert.False(sat.root.activeSelf);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void WeaponBarFollowsTheSelectionMarksTheActiveWeaponAndTheHudBallPicksItsRemote()
        {
            GameController gc = Round("tap,drone,minigun");
            BottomWeaponButton[] bar = Object.FindObjectsOfType<BottomWeaponButton>();
            Assert.Equal(new[] { "tap", "drone", "minigun" }, bar.Select(b => b.target.name));
            Assert.All(bar, b => Assert.Same(b.target.icon, b.image1.sprite));
            Assert.Equal(new[] { true, false, false }, bar.Select(b => b.buttonBase.sprite == b.spriteOn));
            BottomWeaponButton gun = Pick("minigun");
            Assert.True(Played("button"));
            Assert.Equal(new[] { false, false, true }, bar.Select(b => b.buttonBase.sprite == b.spriteOn && b.target.isActiviated()));
            Assert.Equal(bar[0].image1.transform.localPosition.y - 5f, gun.image1.transform.localPosition.y, 3);
            Animation me = gc.gameLibrary.rightBall.GetComponent<Animation>();
            Assert.True(me.IsPlaying("remote_pick") && !gc.gameLibrary.leftBall.GetComponent<Animation>().isPlaying);
            World.Run(1.1f);
            Assert.True(me.IsPlaying("remote_control"));
            Pick("tap");
            Assert.False(((Minigun)gun.target).uiRoot.activeSelf || gun.target.isActiviated());
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void TapsOnNothingUsablePlayOnlyWhatEachWeaponPlays()
        {
            GameController gc = Round("tap,drone,taser,mcfreedom");
            AudioSource[] before = MusicSoundController.instance.GetComponents<AudioSource>();
            foreach (string w in new[] { "tap", "drone", "mcfreedom" })
            {
                Pick(w);
                Player.Host.Tap("DragArea", new Vector2(10, 10));
            }
            Assert.Equal(new[] { "button", "button", "button" }, MusicSoundController.instance.GetComponents<AudioSource>().Skip(before.Length).Select(a => a.clip.name));
            Assert.True(gc.uiLibrary.upperTextBubble.isShowingText() && Object.FindObjectOfType<McFreedom>() == null && Object.FindObjectOfType<TapEffect>() == null);
            Assert.True(Drone.list.Count == 0 && TempData.current.droneRecord == 0 && TempData.current.tapRecord == 0);
            ElectricShock taser = (ElectricShock)Pick("taser").target;
            Player.Host.Tap("DragArea", new Vector2(10, 10));
            Assert.True(Played("taser") && taser.getProgress() < 0.1f && TempData.current.taserRecord == 0);
            Player.Host.Tap("DragArea", new Vector2(10, 10));
            Assert.True(Played("fail_tap"));
            Assert.Empty(Engine.errors);
        }
    }
}
