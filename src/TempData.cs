/*
 * Collects the statistics for one play session and adds them to saved totals. startNew replaces
 * the static current instance with fresh zeroed counters, and game code updates its fields during
 * play. pushValueToMain then adds the counters to ObscuredPrefs totals and to MainData's saved
 * totals, and clear drops the instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;

public class TempData
{
    public class PlayerDepression
    {
        public float happiness;
        public float time;
    }

    /// <summary>
    /// Only startNew and clear set this, and it is null until the first startNew.
    /// </summary>
    public static TempData current { get; private set; }

    public List<PlayerDepression> playerDepressRecord = new List<PlayerDepression>();

    public float scoreRecord = 0;
    public int coinRecord = 0;
    public float timeRecord = 0;
    public float worldPeaceTimeRecord = 0;
    public int crisisFixedRecord = 0;
    public int innocentKillRecord = 0;
    public int tapRecord = 0;
    public int droneRecord = 0;
    public int minigunRecord = 0;
    public int nukeRecord = 0;
    public int nukeHitRecord = 0;
    public int taserRecord = 0;
    public int mcFreedomRecord = 0;
    public static void startNew()
    {
        current = new TempData();
    }

    public static void clear()
    {
        current = null;
    }

    private PropertyInfo[] _PropertyInfos;

    /// <summary>
    /// Stamps each entry with Time.time, the seconds since the app started, so the entries form a
    /// timeline of happiness values.
    /// </summary>
    public void recordPlayerDepression(float happiness)
    {
        var info = new PlayerDepression() {happiness = happiness, time = Time.time};
        playerDepressRecord.Add(info);
    }

    /// <summary>
    /// Adds to the saved totals rather than overwriting them, so calling it twice for one session
    /// counts that session twice. The MainData part reads TempData.current, not this instance, so
    /// current must be set when it is called.
    /// </summary>
    public void pushValueToMain()
    {
        pushValueTosave("tapUse", tapRecord);
        pushValueTosave("droneUse", droneRecord);
        pushValueTosave("minigunUse", minigunRecord);
        pushValueTosave("nukeUse", nukeRecord);
        pushValueTosave("nukeHit", nukeHitRecord);
        pushValueTosave("taserHit", taserRecord);
        pushValueTosave("mcFreedomSold", mcFreedomRecord);

        MainData.gameTime += TempData.current.timeRecord;
        MainData.worldPeaceTime += TempData.current.worldPeaceTimeRecord;
        MainData.innocentKills += TempData.current.innocentKillRecord;
        MainData.problemSolves += TempData.current.crisisFixedRecord;
    }

    /// <summary>
    /// Reads, adds and writes back, so a key with no saved value starts counting from 0.
    /// </summary>
    private void pushValueTosave(string key, int num)
    {
        ObscuredPrefs.SetInt(key, ObscuredPrefs.GetInt(key, 0) + num);
    }

    public override string ToString()
    {
        return "scoreRecord: " + scoreRecord +
               "\ncoinRecord: " + coinRecord +
               "\ntimeRecord: " + timeRecord +
               "\nworldPeaceTimeRecord: " + worldPeaceTimeRecord +
               "\ncrisisFixedRecord: " + crisisFixedRecord +
               "\ninnocentKillRecord: " + innocentKillRecord +
               "\ntapRecord: " + tapRecord +
               "\ndroneRecord: " + droneRecord +
               "\nminigunRecord: " + minigunRecord +
               "\nnukeRecord: " + nukeRecord +
               "\nnukeHitRecord: " + nukeHitRecord +
               "\ntaserRecord: " + taserRecord +
               "\nmcBurgerRecord: " + mcFreedomRecord;
    }
}
