// Game data and boot: SelfInit fills the lists, defaults and text packs from Assets/, keeps saved progress, and the data fits what the scripts read.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DataBootTests
    {
        [Fact]
        public void FreshBootFillsListsDefaultsAndTexts()
        {
            World.Boot("opening");
            Assert.True(MainData.countryList.Count > 10);
            Assert.NotEmpty(MainData.countryExtraList);
            Assert.Contains(MainData.countryList, c => c.micronation);
            Assert.Contains(MainData.countryList, c => c.nonBall);
            Assert.InRange(MainData.decorationListForNotBall.Count, 1, MainData.decorationList.Count - 1);
            Assert.InRange(MainData.equipmentListForNotBall.Count, 1, MainData.equipmentList.Count - 1);
            Assert.Equal(new[] { "drone", "mcfreedom", "minigun", "nuke", "satellite", "tap", "taser" }, MainData.weaponList.Select(w => w.name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal(new[] { "tap", "drone", "minigun" }, MainData.weaponSelectedList.Select(w => w.name));
            Assert.Equal(300, (int)MainData.coins);
            Assert.Equal("poland", MainData.avatarCountry.name);
            Assert.Equal(new[] { "poland" }, MainData.countryUnlockedList.Select(c => c.name));
            foreach (string k in new[] { "opening", "tutor_1", "tutor_2", "tutor_3", "tutor_4a", "tutor_4b", "tutor_5a", "tutor_5b", "tutor_before_weapon", "tutor_after_weapon", "tutor_ban_weapon" })
                Assert.NotEmpty(TextManager.general.GetList(k));
            Assert.NotEmpty(TextManager.endings.GetList("vault"));
            Assert.Contains("[camera]", TextManager.endings.GetList("sanction"));
            Assert.All(TextManager.endings.GetList("burn"), l => Assert.Matches(@"^\[(a|b|fade)\]", l));
            Assert.All(TextManager.endings.GetList("obesity"), l => Assert.Matches(@"^\[(av|us|sw|camera)\]", l));
        }

        [Fact]
        public void SecondBootKeepsSavedProgressAndSkipsUnknownCountries()
        {
            string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
            World.Fresh(prefs);
            MainData.SelfInit();
            MainData.earnCoin(50);
            MainData.unlockCountry(MainData.countrySearchList["germany"]);
            MainData.weaponSelectedList[1] = MainData.weaponList.Find(w => w.name == "nuke");
            MainData.saveSelectedWeapons();
            PlayerPrefs.SetString("unlocked_countrys", PlayerPrefs.GetString("unlocked_countrys") + ",atlantis");
            PlayerPrefs.SetString("avatarCountry", "atlantis");
            World.Fresh(prefs);
            MainData.SelfInit();
            Assert.Equal(350, (int)MainData.coins);
            Assert.Equal("poland", MainData.avatarCountry.name);
            Assert.Equal(new[] { "poland", "germany" }, MainData.countryUnlockedList.Select(c => c.name));
            Assert.Equal(new[] { "tap", "nuke", "minigun" }, MainData.weaponSelectedList.Select(w => w.name));
        }

        [Fact]
        public void EveryCrisisSourceFitsItsTypeAndEveryWeaponAndCrisisHasItsTexts()
        {
            World.Fresh();
            MainData.SelfInit();
            CrisisData[] crises = Resources.LoadAll<CrisisData>("crisis");
            Assert.Equal(new[] { "Alien", "BombVest", "EnemyNuke", "FouthReich", "NewWorldOrder", "Rioter", "ZombieApocalypse" }, crises.Select(c => c.name).OrderBy(n => n, StringComparer.Ordinal));
            foreach (CrisisData c in crises)
            {
                Type script = typeof(GameController).Assembly.GetType(c.name);
                Component s = c.crisisType == CrisisData.CrisisType.CountryAction
                    ? ((ObjectData)c.source).additions.Select(a => a.model.GetComponent(script)).First(x => x)
                    : ((GameObject)c.source).GetComponent(script);
                Assert.True(s, c.name);
                if (script.GetField("data") != null) Assert.Equal(c.name, ((CrisisData)script.GetField("data").GetValue(s)).name);
                Assert.NotEmpty(TextManager.GetList(c.name, "player", "common"));
            }
            Assert.NotEmpty(TextManager.GetList("BombVest", "enemy", "common"));
            Assert.NotEmpty(TextManager.GetList("BombVest", "player_fail", "common"));
            Assert.NotEmpty(TextManager.GetList("EnemyNuke", "enemy", "common"));
            foreach (PlayerWeaponData w in MainData.weaponList)
            {
                Assert.NotEmpty(TextManager.GetList(w.name, "united_state_america"));
                Assert.NotEmpty(TextManager.GetList(w.name, "common"));
            }
        }
    }
}
