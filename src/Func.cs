using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The player's saved state over PlayerPrefs, each value under its own name, and the game data
/// read from Resources/Data.
/// </summary>
public class Func
{
    private static Func _instance;
    private JSONNode _Data;
    /// <summary>
    /// Distance from a circle's centre to its rim, in the circle's local space.
    /// </summary>
    private const float RadiusCircle = 0.005f;

    public static Func instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Func();
            }
            return _instance;
        }
    }

    private JSONNode Data
    {
        get
        {
            if (_Data == null)
            {
                _Data = JSON.Parse(Resources.Load<TextAsset>("Data").text);
            }
            return _Data;
        }
    }

    public int Coin { get { return PlayerPrefs.GetInt("Coin", 0); } set { PlayerPrefs.SetInt("Coin", value); } }
    public int StageBest { get { return PlayerPrefs.GetInt("StageBest", 0); } set { PlayerPrefs.SetInt("StageBest", value); } }
    public int ScoreBest { get { return PlayerPrefs.GetInt("ScoreBest", 0); } set { PlayerPrefs.SetInt("ScoreBest", value); } }
    public int ScoreBestChallenges { get { return PlayerPrefs.GetInt("ScoreBestChallenges", 0); } set { PlayerPrefs.SetInt("ScoreBestChallenges", value); } }
    public int LevelCurrentModeChallenges { get { return PlayerPrefs.GetInt("LevelCurrentModeChallenges", 1); } set { PlayerPrefs.SetInt("LevelCurrentModeChallenges", value); } }
    public int RemoveAds1 { get { return PlayerPrefs.GetInt("RemoveAds1", 0); } set { PlayerPrefs.SetInt("RemoveAds1", value); } }
    public int RemoveAds2 { get { return PlayerPrefs.GetInt("RemoveAds2", 0); } set { PlayerPrefs.SetInt("RemoveAds2", value); } }
    /// <summary>
    /// 1 is on and -1 off, as is Vibration; LeftHand -1 puts the knife bars on the left.
    /// </summary>
    public int Sound { get { return PlayerPrefs.GetInt("Sound", 1); } set { PlayerPrefs.SetInt("Sound", value); } }
    public int Vibration { get { return PlayerPrefs.GetInt("Vibration", 1); } set { PlayerPrefs.SetInt("Vibration", value); } }
    public int LeftHand { get { return PlayerPrefs.GetInt("LeftHand", 1); } set { PlayerPrefs.SetInt("LeftHand", value); } }
    public int CountDaily { get { return PlayerPrefs.GetInt("CountDaily", 0); } set { PlayerPrefs.SetInt("CountDaily", value); } }
    public int DayLast { get { return PlayerPrefs.GetInt("DayLast", 0); } set { PlayerPrefs.SetInt("DayLast", value); } }
    public int CurrentWeapon { get { return PlayerPrefs.GetInt("CurrentWeapon", 0); } set { PlayerPrefs.SetInt("CurrentWeapon", value); } }

    /// <summary>
    /// Lists are kept as comma-separated ints; callers read, change and assign them back.
    /// </summary>
    public List<int> Weapon { get { return ConvertStringToInt(PlayerPrefs.GetString("Weapon", "0")); } set { PlayerPrefs.SetString("Weapon", string.Join(",", value)); } }
    public List<int> Pack { get { return ConvertStringToInt(PlayerPrefs.GetString("Pack", "")); } set { PlayerPrefs.SetString("Pack", string.Join(",", value)); } }
    public List<int> DailyID { get { return ConvertStringToInt(PlayerPrefs.GetString("DailyID", "")); } set { PlayerPrefs.SetString("DailyID", string.Join(",", value)); } }

    public List<int> ConvertStringToInt(string text)
    {
        List<int> result = new List<int>();
        foreach (string item in text.Split(','))
        {
            if (item.Trim() != "")
            {
                result.Add(int.Parse(item));
            }
        }
        return result;
    }

    /// <summary>
    /// Rows are counted from 1.
    /// </summary>
    public JSONNode NodeCircleData(int index)
    {
        return Data["Circle"][index - 1];
    }

    public JSONNode NodeBossCircleData(int index)
    {
        return Data["Boss"][index - 1];
    }

    /// <summary>
    /// Picks count different angles at random from the multiples of 30 below 360.
    /// </summary>
    public List<int> AllAngleKnife(int count)
    {
        List<int> free = new List<int>();
        for (int angle = 0; angle < 360; angle += 30)
        {
            free.Add(angle);
        }
        List<int> result = new List<int>();
        while (result.Count < count && free.Count > 0)
        {
            int index = Random.Range(0, free.Count);
            result.Add(free[index]);
            free.RemoveAt(index);
        }
        return result;
    }

    public Vector3 GetPosiKnife(int angle)
    {
        float radian = angle * Mathf.Deg2Rad;
        return new Vector3(RadiusCircle * Mathf.Sin(radian), 0f, RadiusCircle * Mathf.Cos(radian));
    }

    /// <summary>
    /// The IDs of the knives of that pack; pack 0 holds the knives sold in no pack.
    /// </summary>
    public List<int> AllKnifePackShop(int pack)
    {
        List<int> result = new List<int>();
        JSONNode knifes = Data["Knife"];
        for (int i = 0; i < knifes.Count; i++)
        {
            if (knifes[i]["Pack"].AsInt == pack)
            {
                result.Add(knifes[i]["ID"].AsInt);
            }
        }
        return result;
    }
}
