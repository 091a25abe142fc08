using System;
using UnityEngine;

/// <summary>
/// The saved game, all in PlayerPrefs. Dates are stored as their ticks in a string.
/// </summary>
public class PrefManager {
    /// <summary>
    /// The lives a new game starts with.
    /// </summary>
    const int START_LIFE = 6;

    const string CURRENT_LIFE = "current_life";
    const string CURRENT_COIN = "current_coin";
    const string CURRENT_SCORE = "current_score";
    const string CURRENT_LEVEL = "current_level";
    const string MISSION_SHOWED = "mission_showed";
    const string STARTING_STATE = "starting_state";

    public static int GetInt(PrefKey key, int defaultValue) {
        return PlayerPrefs.GetInt(key.ToString(), defaultValue);
    }

    public static void SetInt(PrefKey key, int value) {
        PlayerPrefs.SetInt(key.ToString(), value);
    }

    /// <summary>
    /// An unset date reads as DateUtils.Jan1St1970.
    /// </summary>
    public static DateTime GetDate(PrefKey key) {
        if (!PlayerPrefs.HasKey(key.ToString())) {
            return DateUtils.Jan1St1970;
        }
        return new DateTime(long.Parse(PlayerPrefs.GetString(key.ToString())), DateTimeKind.Utc);
    }

    public static void SetDate(PrefKey key, DateTime date) {
        PlayerPrefs.SetString(key.ToString(), date.Ticks.ToString());
    }

    /// <summary>
    /// A game never started reads as the lives of a new game.
    /// </summary>
    public static int CurrentLife() {
        return PlayerPrefs.GetInt(CURRENT_LIFE, START_LIFE);
    }

    public static void SaveCurrentLife(int life) {
        PlayerPrefs.SetInt(CURRENT_LIFE, life);
    }

    public static void ResetLife() {
        SaveCurrentLife(START_LIFE);
    }

    public static int CurrentCoin() {
        return PlayerPrefs.GetInt(CURRENT_COIN, 0);
    }

    public static void SaveCurrentCoin(int coin) {
        PlayerPrefs.SetInt(CURRENT_COIN, coin);
    }

    public static int CurrentScore() {
        return PlayerPrefs.GetInt(CURRENT_SCORE, 0);
    }

    public static void SaveCurrentScore(int score) {
        PlayerPrefs.SetInt(CURRENT_SCORE, score);
    }

    /// <summary>
    /// Level 1 when none is saved.
    /// </summary>
    public static int GetCurrentLevel() {
        return PlayerPrefs.GetInt(CURRENT_LEVEL, 1);
    }

    public static void SaveCurrentLevel(int level) {
        PlayerPrefs.SetInt(CURRENT_LEVEL, level);
    }

    /// <summary>
    /// Whether the mission popup was already shown for this run; false when unset.
    /// </summary>
    public static bool MissionShowed() {
        return PlayerPrefs.GetInt(MISSION_SHOWED, 0) == 1;
    }

    public static void MissionShowed(bool showed) {
        PlayerPrefs.SetInt(MISSION_SHOWED, showed ? 1 : 0);
    }

    /// <summary>
    /// True when a level is entered from a new game, false when it is entered again after a death.
    /// </summary>
    public static void StartingState(bool isStarting) {
        PlayerPrefs.SetInt(STARTING_STATE, isStarting ? 1 : 0);
    }
}
