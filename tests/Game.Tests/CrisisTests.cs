// Every crisis in a "main" round: spawned as the test panel does and played against the weapons through DragArea.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class CrisisTests
    {
        static GameController Spawn(int crisis, int seed = 1)
        {
            string p = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
            File.WriteAllText(p, "{\"ints\":{\"skipTutor\":1,\"didShowTutor_Alien\":1,\"didShowTutor_BombVest\":1,\"didShowTutor_EnemyNuke\":1,\"didShowTutor_FouthReich\":1,\"didShowTutor_NewWorldOrder\":1,\"didShowTutor_Rioter\":1,\"didShowTutor_ZombieApocalypse\":1},\"floats\":{},\"strings\":{\"selected_weapons\":\"tap,taser,nuke\"}}");
            World.Boot("main", p);
            UnityEngine.Random.InitState(seed);
            Engine.Step();
            GameController gc = GameController.instance;
            gc.setting.learningCurveDuration = 0.01f;
            gc.onTestSpawnEnemy(crisis);
            Engine.Step();
            return gc;
        }

        static void Tap(Component c, float height)
        {
            Vector3 at = c.transform.position + c.transform.up * height;
            Transform cam = Camera.main.transform;
            cam.position = at.normalized * 180f;
            cam.rotation = Quaternion.LookRotation(-at);
            Player.Host.Tap("DragArea", Camera.main.WorldToScreenPoint(at));
        }

        static MonoBehaviour[] Crises => GameController.getCrisisList();

        static string Said() => Object.FindObjectsOfType<CountryOnEarthTextBubble>().Select(b => b.leftText.text).SingleOrDefault();

        [Fact]
        public void RioterIsACrisisWhileItLivesDrainsHappinessAndPaysOnceWhenCalmed()
        {
            GameController gc = Spawn(5);
            CountryBall ball = CountryBall.list.Single(b => !b.isInnocent());
            Rioter rioter = ball.GetComponentInChildren<Rioter>();
            Assert.Equal(new MonoBehaviour[] { rioter }, Crises);
            float h = gc.happiness;
            World.Run(1f);
            Assert.Equal(0.04f, h - gc.happiness, 3);
            Tap(ball, 3);
            Tap(ball, 3);
            Assert.Equal(0, gc.score);
            h = gc.happiness;
            Tap(ball, 3);
            Assert.Equal(10, gc.score);
            Assert.Equal(0.02f, gc.happiness - h, 4);
            Engine.Step();
            Assert.True(rioter == null && ball.isInnocent() && Crises.Length == 0 && RepulsiveObject.list.Count == 0);
            Tap(ball, 3);
            Engine.Step();
            Assert.Equal(10, gc.score);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void ZombiesBiteInnocentsTakeMoreDamageAndScoreEachUntilNoneAreLeft()
        {
            GameController gc = Spawn(6);
            var apocalypse = Object.FindObjectOfType<ZombieApocalypse>();
            CountryBall first = CountryBall.list.Single(b => !b.isInnocent());
            Assert.Equal(new MonoBehaviour[] { first.GetComponent<ZombieBehaviour>() }, Crises);
            Vector3 from = first.transform.position;
            for (int i = 0; i < 300 && Crises.Length < 2; i++) Engine.Step();
            CountryBall bitten = CountryBall.list.Single(b => !b.isInnocent() && b != first);
            Assert.True(Vector3.Distance(from, first.transform.position) > 1f && Vector3.Distance(bitten.transform.position, first.transform.position) < 12f);
            float hp = first.hp;
            Tap(first, 3);
            Assert.Equal(1.5f, hp - first.hp, 4);
            foreach (CountryBall z in new[] { first, bitten }) for (int i = 0; i < 7; i++) Tap(z, 3);
            float h = gc.happiness;
            World.Run(0.2f);
            Assert.Equal(20, gc.score);
            Assert.InRange(gc.happiness - h, 0.09f, 0.1f);
            Assert.True(apocalypse == null && first == null && bitten == null && Crises.Length == 0 && RepulsiveObject.list.Count == 0);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void AlienDrainsInnocentsSparesPolandShowsItsHealthAndSpiralsDownWhenShot()
        {
            Spawn(0);
            Alien alien = Object.FindObjectOfType<Alien>();
            Assert.Equal(new MonoBehaviour[] { alien }, Crises);
            HealthUI bar = Object.FindObjectsOfType<HealthUI>().Single(u => u.target == alien.transform);
            for (int i = 0; i < 600 && !alien.suckLight.activeSelf; i++) Engine.Step();
            CountryBall victim = CountryBall.list.OrderBy(b => Vector3.Distance(b.transform.position, alien.transform.position)).First();
            Assert.True(victim.hp < victim.hpMax - 1);
            World.Run(1.5f);
            Assert.True(victim == null);
            foreach (CountryBall b in CountryBall.list) b.setCountry(alien.cannotIntoSpace);
            World.Run(1.5f);
            for (int i = 0; i < 600 && !alien.suckLight.activeSelf; i++) Engine.Step();
            World.Run(1f);
            Assert.True(alien.suckLight.activeSelf && CountryBall.list.All(b => b.hp == b.hpMax));
            Engine.deltaTime = 3f;
            Engine.Step();
            Engine.deltaTime = 1f / 30f;
            Assert.Empty(Engine.errors);
            for (int i = 0; i < 4; i++) Tap(alien, 8);
            Engine.Step();
            Assert.Equal(0.6f, bar.GetComponent<Renderer>().material.GetFloat("_Progress"), 4);
            for (int i = 0; i < 6; i++) Tap(alien, 8);
            World.Run(1f);
            Assert.True(alien.root.localPosition.y < 5f && Quaternion.Angle(alien.root.localRotation, Quaternion.identity) > 10f && !alien.suckLight.activeSelf);
            World.Run(1.1f);
            Assert.True(alien == null && bar == null && Crises.Length == 0 && GameObject.Find("Explosion(Clone)") != null);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void AlienHuntsOnWhenFewerThanSixInnocentsAreLeft()
        {
            Spawn(0);
            Alien alien = Object.FindObjectOfType<Alien>();
            foreach (CountryBall b in CountryBall.list.Skip(2).ToList()) Object.Destroy(b.gameObject);
            Engine.Step();
            alien.doNextAction();
            Vector3 at = alien.transform.position;
            World.Run(0.5f);
            Assert.True(Vector3.Distance(at, alien.transform.position) > 1f);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void FourthReichIdlesWandersRotatesAndSlamsIsStunnedByTheTaserAndTurnsIntoGermany()
        {
            Spawn(3, 5);
            FouthReich reich = Object.FindObjectOfType<FouthReich>();
            RepulsiveObject rep = reich.GetComponent<RepulsiveObject>();
            Assert.Equal(new MonoBehaviour[] { reich }, Crises);
            var seen = new HashSet<string>();
            int slammed = -1;
            float high = 0;
            for (int i = 0; i < 450 && (seen.Count < 3 || slammed < 0); i++)
            {
                GameController.instance.happiness = 1f;
                var hp = CountryBall.list.ToDictionary(b => b, b => b.hp);
                Engine.Step();
                foreach (AnimationState st in reich.GetComponent<Animation>()) if (st.enabled) seen.Add(st.name);
                high = Mathf.Max(high, reich.transform.position.magnitude);
                if (slammed < 0 && GameObject.Find("Explosion(Clone)") != null) slammed = CountryBall.list.Count(b => hp.ContainsKey(b) && hp[b] - b.hp > 4.9f);
            }
            Assert.Equal(new[] { "reich_idle", "reich_jump", "reich_walk" }, seen.OrderBy(n => n));
            Assert.True(high > MainData.EarthRadius + 10f && slammed > 0);
            UnityEngine.Random.InitState(2);
            Quaternion to = reich.transform.rotation * Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0);
            UnityEngine.Random.InitState(2);
            reich.StopCoroutine(reich.currentCoroutine);
            reich.currentCoroutine = reich.StartCoroutine("doRotate");
            Engine.deltaTime = 1.5f;
            Engine.Step();
            Engine.deltaTime = 1f / 30f;
            Assert.True(Quaternion.Angle(to, reich.transform.rotation) < 1f);
            void Use(string weapon) { Object.FindObjectsOfType<BottomWeaponButton>().Single(b => b.target.name == weapon).OnPointerClick(null); }
            Use("taser");
            Vector3 at = reich.transform.position;
            Quaternion rot = reich.transform.rotation;
            float left = rep.hp;
            Tap(reich, 6);
            Use("nuke");
            Tap(reich, 0);
            World.Run(3.2f);
            Assert.True(reich.transform.position == at && Quaternion.Angle(rot, reich.transform.rotation) > 0f);
            Assert.Equal(left - 9f, rep.hp);
            Use("tap");
            while (rep.hp > 0) Tap(reich, 6);
            World.Run(2.6f);
            CountryBall germany = CountryBall.list.OrderBy(b => Vector3.Distance(b.transform.position, at)).First();
            Assert.True(reich == null && Crises.Length == 0 && Vector3.Distance(germany.transform.position, at) < 1f);
            Assert.Equal("germany", germany.getCountry().name);
            Assert.Equal(12f, germany.GetComponent<ShadowObject>().size);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void NewWorldOrderRollsFiresItsMinigunAndMissilesChargesAndExplodesWhenDestroyed()
        {
            Spawn(4, 15);
            NewWorldOrder tank = Object.FindObjectOfType<NewWorldOrder>();
            Assert.Equal(new MonoBehaviour[] { tank }, Crises);
            Assert.False(tank.soundLibrary.minigun.isPlaying || tank.soundLibrary.shift.isPlaying);
            bool gun = false, missile = false, rush = false;
            float roll = 0;
            Vector3 from = tank.transform.position;
            for (int i = 0; i < 900 && !(gun && missile && rush && roll > 10f); i++)
            {
                GameController.instance.happiness = 1f;
                Engine.Step();
                gun |= tank.soundLibrary.minigun.isPlaying && GameObject.Find("Spark(Clone)");
                missile |= Object.FindObjectsOfType<TinyMissile>().Any(m => m.sender == tank);
                rush |= tank.rocketFire.gameObject.activeSelf;
                roll = Mathf.Max(roll, Quaternion.Angle(Quaternion.Euler(tank.bottomMapping.rotation), Quaternion.identity));
            }
            Assert.True(gun && missile && rush && roll > 10f && Vector3.Distance(from, tank.transform.position) > 1f);
            var hp = CountryBall.list.Where(b => Vector3.Distance(b.transform.position, tank.transform.position) < 20f).ToDictionary(b => b, b => b.hp);
            for (int i = 0; i < 40; i++) Tap(tank, 4);
            Engine.Step();
            Assert.True(GameObject.Find("Explosion(Clone)") != null && hp.Count > 0 && hp.All(p => p.Value - p.Key.hp > 4.9f));
            Engine.Step();
            Assert.True(tank == null && Crises.Length == 0);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void EnemyNukeTauntsThenThrowsItsNukeAlongAnArcAndBlastsTheBallsWhereItLands()
        {
            GameController gc = Spawn(2);
            CountryBall ball = CountryBall.list.Single(b => !b.isInnocent());
            EnemyNuke nuke = ball.GetComponentInChildren<EnemyNuke>();
            Assert.Equal(new MonoBehaviour[] { nuke }, Crises);
            nuke.waitDuration = 3f;
            World.Run(0.8f);
            Assert.Null(Said());
            World.Run(0.3f);
            Assert.Contains(Said(), TextManager.GetList("EnemyNuke", "enemy", "common").Concat(TextManager.GetList("EnemyNuke", "enemy", ball.getCountry().name)));
            EnemyNuke flying = null;
            for (int i = 0; i < 300 && flying == null; i++)
            {
                Engine.Step();
                flying = Object.FindObjectsOfType<EnemyNuke>().FirstOrDefault(n => n.GetComponentInParent<CountryBall>() == null);
            }
            Assert.True(nuke == null && ball.isInnocent() && RepulsiveObject.list.Count == 0);
            Engine.Step();
            Assert.Equal(new MonoBehaviour[] { flying }, Crises);
            float high = 0, h = gc.happiness;
            Vector3 end = Vector3.zero;
            var hp = CountryBall.list.ToDictionary(b => b, b => b.hp);
            while (flying != null) { high = Mathf.Max(high, flying.transform.position.magnitude); end = flying.transform.position; Engine.Step(); }
            var near = CountryBall.list.Where(b => Vector3.Distance(b.transform.position, end) < 20f).ToList();
            Assert.True(high > MainData.EarthRadius + 20f && Vector3.Distance(ball.transform.position, end) > 60f && GameObject.Find("Explosion(Clone)") != null);
            Assert.True(near.Count > 0 && near.All(b => hp[b] - b.hp > 4.9f));
            Assert.True(h - gc.happiness > 0.05f && gc.score == 0 && Crises.Length == 0);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void BombVestWarnsThenBlowsUpItsWearerAndNeighboursUnlessCalmedInTime()
        {
            GameController gc = Spawn(1, 6);
            gc.onTestSpawnEnemy(1);
            Engine.Step();
            BombVest[] vests = Object.FindObjectsOfType<BombVest>();
            Assert.Equal(vests.OrderBy(v => v.GetInstanceID()), Crises.OrderBy(v => v.GetInstanceID()));
            foreach (BombVest v in vests) v.waitTime = 3f;
            vests = vests.OrderBy(v => CountryBall.list.Count(b => Vector3.Distance(b.transform.position, v.transform.position) < 20f)).ToArray();
            CountryBall calm = vests[0].GetComponentInParent<CountryBall>(), wearer = vests[1].GetComponentInParent<CountryBall>();
            Tap(calm, 3);
            Tap(calm, 3);
            Engine.Step();
            Assert.True(gc.score == 20 && vests[0] == null && calm.isInnocent());
            Assert.Equal(new MonoBehaviour[] { vests[1] }, Crises);
            World.Run(0.8f);
            Assert.Null(Said());
            World.Run(0.2f);
            Assert.Contains(Said(), TextManager.GetList("BombVest", "enemy", "common").Concat(TextManager.GetList("BombVest", "enemy", wearer.getCountry().name)));
            List<string> fail = TextManager.GetList("BombVest", "player_fail", "common");
            var near = new Dictionary<CountryBall, float>();
            float h = 0;
            for (int i = 0; i < 90 && !fail.Contains(gc.uiLibrary.upperTextBubble.leftText.text); i++)
            {
                near = CountryBall.list.Where(b => b != wearer && Vector3.Distance(b.transform.position, wearer.transform.position) < 18f).ToDictionary(b => b, b => b.hp);
                h = gc.happiness;
                Engine.Step();
            }
            Assert.True(near.Count > 0 && near.All(p => p.Value - p.Key.hp > 4.9f));
            Assert.Equal(0.08f + 0.01f * near.Count + 0.05f / 30f, h - gc.happiness, 3);
            h = gc.happiness;
            World.Run(0.2f);
            Assert.True(wearer == null && vests[1] == null && calm != null && Crises.Length == 0 && gc.happiness >= h && gc.score == 20);
            Assert.Empty(Engine.errors);
        }
    }
}
