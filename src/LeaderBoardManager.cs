/*
 * Holds shared static leaderboard state: cached lists as strings per leaderboard type, the time
 * each type was last updated, and row lists. Awake fills the sample rows and seeds the timestamps.
 * LoadCachedLeaderboard hands back a cached string only while it is under five minutes old.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeaderBoardManager : MonoBehaviour
{
    /// <summary>
    /// Cached leaderboard text keyed by leaderboard type; it is created in Awake and read in
    /// LoadCachedLeaderboard.
    /// </summary>
    public static Dictionary<int, string> cachedLists;

    /// <summary>
    /// Only types 1, 2 and 3 get an entry. LoadCachedLeaderboard indexes this dictionary directly,
    /// so any other type throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<int, DateTime> lastUpdateTime;
    public static List<LeaderBoardData> leaderboarddetails = new List<LeaderBoardData>();
    public static List<LeaderBoardData2> leaderboarddetails2 = new List<LeaderBoardData2>();
    void Awake()
    {
        LeaderboardDataAdd();
        cachedLists = new Dictionary<int, string>();
        lastUpdateTime = new Dictionary<int, DateTime>();
        // Seeded 10 minutes in the past, so the first lookup counts as older than 5 minutes and
        // returns null.
        lastUpdateTime.Add(1, DateTime.Now.AddMinutes(-10));
        lastUpdateTime.Add(2, DateTime.Now.AddMinutes(-10));
        lastUpdateTime.Add(3, DateTime.Now.AddMinutes(-10));
    }

    private void LeaderboardDataAdd()
    {
        // The list is static and outlives this component, so it is cleared first to avoid adding
        // the rows twice.
        leaderboarddetails.Clear();
        leaderboarddetails.Add(new LeaderBoardData("ALEX", 0, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("BRUNO", 1, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("DAVE", 4, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("EVAN", 3, "ENTERPRETER", 500000000));

        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 3, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
        leaderboarddetails.Add(new LeaderBoardData("CARL", 2, "ENTERPRETER", 500000000));
    }


    /// <summary>
    /// Example: updated 3 minutes ago with a cached entry returns that string. Updated 6 minutes
    /// ago returns null, and so does a fresh type with no entry in cachedLists.
    /// </summary>
    public static string LoadCachedLeaderboard(int type)
    {
        if ((DateTime.Now - lastUpdateTime[type]).TotalMinutes > 5)
        {
            return null;
        }
        else
        {
            if (cachedLists.ContainsKey(type))
            {
                Debug.Log("Usings Cached:" + type);
                return cachedLists[type];
            }
            return null;
        }
    }

    /// <summary>
    /// One player row: name, avatar index, skill label and best score.
    /// </summary>
    public class LeaderBoardData
    {
        public string Username;
        public int AvtarId;
        public string SkillLevel;
        public double BestScore;
        public LeaderBoardData(string _Username, int _AvtarId, string _SkillLevel, double _BestScore)
        {
            Username = _Username;
            AvtarId = _AvtarId;
            SkillLevel = _SkillLevel;
            BestScore = _BestScore;
        }
    }

    /// <summary>
    /// One country row, whose Amount is kept as text rather than a number.
    /// </summary>
    public class LeaderBoardData2
    {
        public string Country;
        public string Amount;
        public LeaderBoardData2(string _Country, string _Amount)
        {
            Country = _Country;
            Amount = _Amount;
        }
    }
}
