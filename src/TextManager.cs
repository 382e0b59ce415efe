/*
 * Loads all game text packs from the streaming assets folder into static fields and a name-keyed
 * dictionary. The packs are general, endings, one per weapon in MainData.weaponList and one per
 * CrisisData asset under Resources/crisis. initProcess yields between steps so it can run as a
 * coroutine; init drains it in one call. GetList then reads lists by pack name and key, returning
 * an empty list instead of null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// store all text inside /StreamingAssets/, reference by   <see cref="TextPack"/> 
/// 
/// 
/// <para>    /StreamingAssets/general.txt </para>
/// <para>    /StreamingAssets/weapon/{name}.txt (one file for one weapon)</para>
/// <para>    /StreamingAssets/crisis/{name}.txt (one file for one crisis)</para>
/// 
/// </summary>
public class TextManager  {

    /// <summary>
    /// Weapon and crisis packs share this dictionary, so a crisis with the same name as a weapon
    /// replaces the weapon's pack.
    /// </summary>
    private static Dictionary<string, TextPack> dict = new Dictionary<string, TextPack>();

    public static TextPack general;
    public static TextPack endings;

    public static void init()
    {
        var process = initProcess();
        // Steps the enumerator to the end, so all loading happens before init returns.
        while (process.MoveNext()) 
            ;
    }


    public static IEnumerator initProcess()
    {
        general = TextPack.LoadFromStreamingFolder("general.txt");
        yield return null;

        
        endings = TextPack.LoadFromStreamingFolder("endings.txt");
        yield return null;

        foreach (var w in MainData.weaponList)
        {
            dict[w.name] = TextPack.LoadFromStreamingFolder("weapon/" + w.name + ".txt");
        }

        var crisisData = Resources.LoadAll<CrisisData>("crisis");
        foreach (var c in crisisData)
        {
            dict[c.name] = TextPack.LoadFromStreamingFolder("crisis/" + c.name + ".txt");
        }

        Debug.Log("done");
    }

    public static List<string> GetList(string packName, string key)
    {
        if (dict.ContainsKey(packName))
        {
            // This is the pack's stored list, not a copy.
            var result = dict[packName].GetList(key);
            if (result != null)
                return result;
        }
        // A missing pack or key yields a new empty list, so callers can iterate without a null
        // check.
        return new List<string>();
    }
    public static List<string> GetList(string packName, string key, string key2)
    {
        // TextPack keys are the big header joined to the header, so key "A" and key2 "B" look up
        // "AB".
        return GetList(packName, key + key2);
    }
    public static bool CheckListExist(string packName)
    {
        return dict.ContainsKey(packName);
    }


    
}
