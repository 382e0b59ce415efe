/*
 * Holds the game's global state in static fields and in properties backed by PlayerPrefs and
 * ObscuredPrefs. On load, SelfInit drains initProcess in one call. That loads the country, weapon,
 * decoration and equipment assets from Resources, then rebuilds coins, selected weapons, unlocked
 * countries, unlocked contents and ad-viewing dates from saved strings. The name lookup dictionary
 * must be built before the avatar and the unlocked countries are resolved. The unlock, coin,
 * weapon and ad methods change the in-memory lists and write them back as joined strings, in the
 * same formats initProcess parses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class MainData : MonoBehaviour
{
    public enum ControlType
    {
        AxisBased,
        PointBased
    }

    public enum GameOverType
    {
        Unknown,
        NotEnoughPopulation,
        TooDepressive,
        PlayerDamageTooMuch,
        Obesity
    }

    public static float talkSpeed = 5f;
    public static List<CountryData> countryList;
    public static List<CountryData> countryExtraList;
    public static List<CountryData> countryUnlockedList;
    public static List<PlayerWeaponData> weaponList;
    public static List<PlayerWeaponData> weaponUnlockedList;
    public static List<PlayerWeaponData> weaponSelectedList;
    public static float EarthRadius = 62f;
    /// <summary>
    /// Maps each asset name from both country folders to its data. It is filled in initProcess and
    /// used to resolve saved names.
    /// </summary>
    public static Dictionary<string, CountryData> countrySearchList;
    public static List<ObjectData> decorationList;
    public static List<ObjectData> equipmentList;
    public static List<ObjectData> decorationListForNotBall;
    public static List<ObjectData> equipmentListForNotBall;
    public static CountryData avatarCountry;
    public static List<string> contentUnlockedList;
    /// <summary>
    /// Dates of recent ad views. RegisteradMovieTimes trims it to three entries, and it is stored
    /// in ObscuredPrefs as one '#'-joined string.
    /// </summary>
    public static List<DateTime> adMovieTimes;

    /// <summary>
    /// Kept in memory as an ObscuredInt; earnCoin writes it back to ObscuredPrefs under "coins"
    /// after each change.
    /// </summary>
    public static ObscuredInt coins;

    public static GameOverType gameoverType;

    public static bool gameoverPreview = false;
    public static Action gameoverPreviewFallback;

    /// <summary>
    /// Reads and writes go straight to ObscuredPrefs, so each += costs one read and one write.
    /// TempData.pushValueToMain adds session totals here.
    /// </summary>
    public static float gameTime
    {
        get { return ObscuredPrefs.GetFloat("gameTime", 0); }
        set { ObscuredPrefs.SetFloat("gameTime", value); }
    }

    public static float worldPeaceTime
    {
        get { return ObscuredPrefs.GetFloat("worldPeaceTime", 0); }
        set { ObscuredPrefs.SetFloat("worldPeaceTime", value); }
    }

    public static int problemSolves
    {
        get { return ObscuredPrefs.GetInt("problemSolves", 0); }
        set { ObscuredPrefs.SetInt("problemSolves", value); }
    }

    public static int innocentKills
    {
        get { return ObscuredPrefs.GetInt("innocentKills", 0); }
        set { ObscuredPrefs.SetInt("innocentKills", value); }
    }

    /// <summary>
    /// Runs initProcess to completion in one call by stepping the enumerator until it ends, so each
    /// yield is only a step boundary, not a frame wait. cleanPlayerPrefs also calls it to rebuild
    /// state from defaults.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    public static void SelfInit()
    {
        var process = initProcess();
        while (process.MoveNext())
        {
        }
    } 

    private static IEnumerator initProcess()
    {
        // The saved and current version strings are each turned into one number and printed, then
        // the current one is saved for the next run.
        string lastVersion = PlayerPrefs.GetString("version", "0");
        string thisVersion = Application.version;
        string[] s_lastVersionParts = lastVersion.Split('.');
        string[] s_thisVersionParts = thisVersion.Split('.');
        float f_lastVersion = 0f;
        // Each dot-separated part is weighted by 0.01 to the power of its position, so "1.2.3"
        // gives 1 + 2 × 0.01 + 3 × 0.0001 = 1.0203.
        for (int d0 = 0; d0 < s_lastVersionParts.Length; d0++)
        {
            f_lastVersion += float.Parse(s_lastVersionParts[d0]) *Mathf.Pow(0.1f, d0 * 2);
        }

        float f_thisVersion = 0f;
        for (int d0 = 0; d0 < s_thisVersionParts.Length; d0++)
        {
            f_thisVersion += float.Parse(s_thisVersionParts[d0]) * Mathf.Pow(0.1f, d0 * 2);
        }

        print("version compare: " + f_lastVersion + "->" + f_thisVersion);
        PlayerPrefs.SetString("version",thisVersion);

        yield return null;
        countryList = new List<CountryData>();
        // Loads every asset of the given type from the Resources folders "country" and
        // "country_out"; each list keeps the order LoadAll returns.
        countryList.AddRange(Resources.LoadAll<CountryData>("country"));
        countryExtraList = new List<CountryData>();
        countryExtraList.AddRange(Resources.LoadAll<CountryData>("country_out"));

        yield return null;
        weaponList = new List<PlayerWeaponData>();
        weaponList.AddRange(Resources.LoadAll<PlayerWeaponData>("weapon"));
       
        yield return null;
        decorationList = new List<ObjectData>();
        decorationList.AddRange(Resources.LoadAll<ObjectData>("decoration"));
        equipmentList = new List<ObjectData>();
        equipmentList.AddRange(Resources.LoadAll<ObjectData>("equipment"));


        yield return null;
        adMovieTimes = new List<DateTime>();
        // Dates are parsed with the invariant culture to match how RegisteradMovieTimes writes
        // them. Entries that fail to parse are dropped instead of stopping the load.
        if (!string.IsNullOrEmpty(ObscuredPrefs.GetString("adMovieTimess", string.Empty)))
        {
            var dateTimes = ObscuredPrefs.GetString("adMovieTimess", string.Empty).Split('#');
            for (int d = 0; d < dateTimes.Length; d++)
            {
                DateTime time;
                if (DateTime.TryParse(dateTimes[d], CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                {
                    adMovieTimes.Add(time);
                }
            } 
        }

        // A new save starts with 300 coins.
        coins = ObscuredPrefs.GetInt("coins", 300);

        yield return null;
        // Without a saved choice, the selection defaults to the weapons named tap, drone and
        // minigun. Ids with no matching asset name are skipped.
        string[] weaponIds = ObscuredPrefs.GetString("selected_weapons", "tap,drone,minigun").Split(',');

        weaponSelectedList = new List<PlayerWeaponData>();
        foreach (var weaponId in weaponIds)
        {
            var weapon = weaponList.Find(obj => obj.name == weaponId);
            if (weapon != null)
            {
                weaponSelectedList.Add(weapon);
            }
        }

        yield return null;
        countrySearchList = new Dictionary<string, CountryData>();
        // Dictionary.Add throws on a repeated key, so asset names must be unique across both
        // country folders.
        foreach (var d1 in countryList)
        {
            countrySearchList.Add(d1.name, d1);
        }
        foreach (var d1 in countryExtraList)
        {
            countrySearchList.Add(d1.name, d1);
        }
        // Must run after the dictionary is filled, since it looks the saved name up there.
        loadSelectedAvatar();

        yield return null;
        countryUnlockedList = new List<CountryData>();
        // An empty saved string splits into one empty name, which finds no entry and is skipped.
        foreach (var s_unlocked in ObscuredPrefs.GetString("unlocked_countrys").Split(','))
        {
            CountryData data;
            countrySearchList.TryGetValue(s_unlocked, out data);
            if (data != null)
            {
                countryUnlockedList.Add(data);
            }
        }
        // The country named poland is always unlocked; the indexer throws if no asset has that
        // name.
        if (!countryUnlockedList.Contains(countrySearchList["poland"]))
        {
            countryUnlockedList.Add(countrySearchList["poland"]);
        }


        yield return null;
        decorationListForNotBall = new List<ObjectData>();
        // Builds copies of the decoration and equipment lists that leave out items flagged
        // ballOnly.
        foreach (var obj in decorationList)
        {
            if (!obj.ballOnly)
            {
                decorationListForNotBall.Add(obj);
            }
        }
        equipmentListForNotBall = new List<ObjectData>();
        foreach (var obj in equipmentList)
        {
            if (!obj.ballOnly)
            {
                equipmentListForNotBall.Add(obj);
            }
        }


        contentUnlockedList = new List<string>();
        // An empty saved string yields a single empty entry in this list.
        contentUnlockedList.AddRange(ObscuredPrefs.GetString("unlocked_contents").Split(','));
        Debug.Log("load flags: " + countryList.Count);

        yield return null;
        // Drains TextManager's own init steps inside this enumerator, so SelfInit finishes them
        // too.
        var e = TextManager.initProcess();
        while (e.MoveNext())
        {
            yield return null;
        } 
    }

    public static void loadSelectedAvatar()
    {
        // Falls back to poland when no name is saved or the saved name is not in the dictionary.
        var name = PlayerPrefs.GetString("avatarCountry", "poland");
        if (!MainData.countrySearchList.ContainsKey(name)) name = "poland";
        avatarCountry = MainData.countrySearchList[name];
    }

    public static void saveSelectedAvatar()
    {
        // A null avatar is saved as poland, matching the fallback in loadSelectedAvatar.
        PlayerPrefs.SetString("avatarCountry",avatarCountry == null? "poland":avatarCountry.name);
    }

    public static CountryData getRandomLockedCountry()
    {
        var listAll  = new List<CountryData>();
        listAll.AddRange(MainData.countryList);
        listAll.AddRange(MainData.countryExtraList);
print(MainData.countryUnlockedList);
        // Removes every unlocked country. The d-- re-checks the same index after RemoveAt shifts
        // the next item into it.
        for (int d = 0; d < listAll.Count; d++)
        {
            if (MainData.countryUnlockedList.Contains(listAll[d]))
            {
                listAll.RemoveAt(d);
                d--;
            }
        }
        // Null means every country is already unlocked.
        if(listAll.Count == 0)
            return null;
        // Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can be
        // picked.
        return listAll[UnityEngine.Random.Range(0,listAll.Count)];
    }

    /// <summary>
    /// Wipes both stores and reruns the whole initialization, so the static state reflects the
    /// defaults again.
    /// </summary>
    public static void cleanPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.DeleteAll();
        SelfInit();
    }

    public static void testAddCoins()
    {
        earnCoin(100);
    }

    /// <summary>
    /// Clears the list in place when it exists, then adds every country from both folders and saves
    /// the result.
    /// </summary>
    public static void unlockAllCountrys()
    {
        if (countryUnlockedList != null)
        {
            countryUnlockedList.Clear();
        }
        else
        {
            countryUnlockedList = new List<CountryData>();
        }
        foreach (var d1 in countryList)
        {
            countryUnlockedList.Add(d1);
        }
        foreach (var d1 in countryExtraList)
        {
            countryUnlockedList.Add(d1);
        }
        saveUnlockCountry();
    }

    public static void unlockContent(string content)
    {
        // Does nothing until initialization has created the list.
        if(contentUnlockedList == null)
            return;
        // Duplicates are ignored. Otherwise the whole list is rewritten as one comma-joined
        // string, so a content id that holds a comma comes back split on load.
        if (!contentUnlockedList.Contains(content))
        {
            contentUnlockedList.Add(content);
            var newS = new List<string>();
            foreach (var s_con in contentUnlockedList)
            {
                newS.Add(s_con);
            }
            var s_content = string.Join(",", newS.ToArray());
            print(s_content);
            ObscuredPrefs.SetString("unlocked_contents", s_content);
        }


    }

    public static bool didShowTutor(string id)
    {
        return PlayerPrefs.GetInt("didShowTutor_" + id, 0) == 1;
    }

    public static void markShownTutor(string id)
    {
        PlayerPrefs.SetInt("didShowTutor_" + id, 1);
    }


    public static ControlType controlType
    {
        // Defaults to 1, which is PointBased.
        get { return (ControlType) PlayerPrefs.GetInt("controlType", 1); }
        set { PlayerPrefs.SetInt("controlType", (int) value); }
    }

    public static bool testMode
    {
        get { return PlayerPrefs.GetInt("testMode", 0) == 1; }
        set { PlayerPrefs.SetInt("testMode", value == false ? 0 : 1); }
    }

    public static bool soundEnable
    {
        get { return PlayerPrefs.GetInt("soundEnable", 1) == 1; }
        set { PlayerPrefs.SetInt("soundEnable", value == false ? 0 : 1); }
    }

    public static bool musicEnable
    {
        get { return PlayerPrefs.GetInt("musicEnable", 1) == 1; }
        set { PlayerPrefs.SetInt("musicEnable", value == false ? 0 : 1); }
    }

    public static bool openingPlayed
    {
        get { return PlayerPrefs.GetInt("openingPlayed", 0) == 1; }
        set { PlayerPrefs.SetInt("openingPlayed", value == false ? 0 : 1); }
    }

    public static bool skipTutor
    {
        get { return PlayerPrefs.GetInt("skipTutor", 0) == 1; }
        set { PlayerPrefs.SetInt("skipTutor", value == false ? 0 : 1); }
    }

    public static bool everyPlayEnabled
    {
        get { return PlayerPrefs.GetInt("everyplay", 1) == 1; }
        set { PlayerPrefs.SetInt("everyplay", value == false ? 0 : 1); }
    }

    public static void earnCoin(int addValue)
    {
        // Adds with ObscuredInt arithmetic, then saves the new total right away.
        coins += addValue;
        ObscuredPrefs.SetInt("coins",coins);
    }

    public static void earnCoin()
    {
        coins += 1;
        ObscuredPrefs.SetInt("coins",coins);
    }

    /// <summary>
    /// Writes the names comma-joined, in list order, under unlocked_countrys, which is the format
    /// initProcess splits on load.
    /// </summary>
    public static void saveUnlockCountry()
    {
        var newS = new List<string>();
        foreach (var country in countryUnlockedList)
        {
            newS.Add(country.name);
        }
        var s_content = string.Join(",", newS.ToArray());
        print(s_content);
        ObscuredPrefs.SetString("unlocked_countrys", s_content);
    }

    public static void unlockCountry(CountryData country)
    {
        if (!countryUnlockedList.Contains(country))
        {
            countryUnlockedList.Add(country);
            saveUnlockCountry();
        }
    }

    /// <summary>
    /// Reads a bool flag from ObscuredPrefs under the given key, or false when it is absent.
    /// </summary>
    public static bool hasCountry(string key)
    {
        return ObscuredPrefs.GetBool(key,false);
    }

    /// <summary>
    /// Saves the selected weapon asset names comma-joined under selected_weapons, which initProcess
    /// reads back by name.
    /// </summary>
    public static void saveSelectedWeapons()
    {
        var newS = new List<string>();
        foreach (var weapon in weaponSelectedList)
        {
            newS.Add(weapon.name);
        }
        var s_content = string.Join(",", newS.ToArray());
        print(s_content);
        ObscuredPrefs.SetString("selected_weapons", s_content);
    }

    /// <summary>
    /// Stores a comma-joined string in PlayerPrefs under selectedWeapons, with a default of 0,1,2.
    /// </summary>
    public static string[] selectedWeapons
    {
        get
        {
            return PlayerPrefs.GetString("selectedWeapons", "0,1,2").Split(',');
        }
        set
        {
            PlayerPrefs.SetString("selectedWeapons", string.Join(",",value));
        }
    }

    /// <summary>
    /// Allows at most three ad views per calendar day. When three stored dates fall on today it
    /// returns false without recording; otherwise it adds today, keeps only the newest three and
    /// saves them.
    /// </summary>
    public static bool RegisteradMovieTimes()
    {
        DateTime now = DateTime.Now.Date;
        int count = 0;
        for (int d = 0; d < adMovieTimes.Count; d++)
        {
            // now is today's midnight and each stored entry is a date taken the same way, so a
            // difference of zero whole days means the entry is from today.
            if ((now - adMovieTimes[d]).Days == 0)
            {
                count++;
            }
        }
        if (count >= 3)
        {
           return false;
        }

        adMovieTimes.Add(now);
        // Three entries are enough for the check, since a fourth view on the same day needs three
        // earlier entries from that day.
        while (adMovieTimes.Count > 3)
        {
            adMovieTimes.RemoveAt(0);
        }
        string[] s_time = new string[adMovieTimes.Count];
        for (int d = 0; d < adMovieTimes.Count; d++)
        {
            s_time[d] = adMovieTimes[d].ToString(CultureInfo.InvariantCulture);
        }
        var s_up = string.Join("#", s_time);
        ObscuredPrefs.SetString("adMovieTimess", s_up);
        return true;
    }
}
