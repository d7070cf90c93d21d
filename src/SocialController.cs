/*
 * Connects the game to Google Play Games through Unity's Social API. Start activates the platform
 * and signs in, and a successful sign-in loads the leaderboard high score, re-reports locally
 * unlocked characters and backgrounds, and a second later loads the player's achievements. Unlocks
 * flow both ways: completed achievements are written back into PlayerPrefs keys "Character"+i and
 * "BackgroundUnlocked"+i, and PlayerPrefs unlocks are reported as achievements. Each successful
 * report reloads achievements, which re-runs that write-back and the collector tier check. A
 * character and a background of the same number, both completed, unlock the theme achievement with
 * that number.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class SocialController : MonoBehaviour
{
    public static SocialController instance;

    private string leaderboardId;
    private List<IAchievement> loadedAchievements;

    List<string> permissions = new List<string>() { "publish_actions" };

    private string leaderboardIdAndroid = "ANDROID_LEADERBOARD_ID";
    private string leaderboardIdiOS = "highscore";

    #region Androidachievements
    public string androidBronzeCollectorAchievement = "ANDROID_ACHIEVEMENT_BRONZE_COLLECTOR";
    public string androidSilverCollectorAchievement = "ANDROID_ACHIEVEMENT_SILVER_COLLECTOR";
    public string androidGoldCollectorAchievement = "ANDROID_ACHIEVEMENT_GOLD_COLLECTOR";
    #endregion

    #region iOSachievements
    public string IOSBronzeCollectorAchievement = string.Empty;
    public string IOSSilverCollectorAchievement = string.Empty;
    public string IOSGoldCollectorAchievement = string.Empty;
    #endregion

    #region AndroidAchivementsList
    /// <summary>
    /// Index i holds the id for character i, matching the PlayerPrefs key "Character"+i. With 16
    /// entries it is longer than the 7-entry background and theme arrays.
    /// </summary>
    private string[] androidCharAchievements =
    {
        String.Empty,                   //skip 0th element on purpose
        "ANDROID_ACHIEVEMENT_CHAR_1",
        "ANDROID_ACHIEVEMENT_CHAR_2",
        "ANDROID_ACHIEVEMENT_CHAR_3",
        "ANDROID_ACHIEVEMENT_CHAR_4",
        "ANDROID_ACHIEVEMENT_CHAR_5",
        "ANDROID_ACHIEVEMENT_CHAR_6",
        String.Empty,
        String.Empty,
        String.Empty,
        String.Empty,
        "ANDROID_ACHIEVEMENT_CHAR_11",
        "ANDROID_ACHIEVEMENT_CHAR_12",
        "ANDROID_ACHIEVEMENT_CHAR_13",
        "ANDROID_ACHIEVEMENT_CHAR_14",
        "ANDROID_ACHIEVEMENT_CHAR_15",
    };

    private string[] androidBackgroundAchievements =
    {
        String.Empty,                   //skip 0th element on purpose
        "ANDROID_ACHIEVEMENT_BACKGROUND_1",
        "ANDROID_ACHIEVEMENT_BACKGROUND_2",
        "ANDROID_ACHIEVEMENT_BACKGROUND_3",
        "ANDROID_ACHIEVEMENT_BACKGROUND_4",
        "ANDROID_ACHIEVEMENT_BACKGROUND_5",
        "ANDROID_ACHIEVEMENT_BACKGROUND_6"
    };

    private string[] androidThemeAchievements =
    {
        String.Empty,                   //skip 0th element on purpose
        "ANDROID_ACHIEVEMENT_THEME_1",
        "ANDROID_ACHIEVEMENT_THEME_2",
        "ANDROID_ACHIEVEMENT_THEME_3",
        "ANDROID_ACHIEVEMENT_THEME_4",
        "ANDROID_ACHIEVEMENT_THEME_5",
        "ANDROID_ACHIEVEMENT_THEME_6"
    };
    #endregion

    #region iOSAchievementsList
    private string[] IOSCharAchievsList =
    {
        "",
        "welcome.ricky",
        "she.just.wanna.dance",
        "put.on.your.jacket",
        "to.infinity",
        "le.ninja",
        "banana",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        "",
        ""
    };

    private string[] IOSBackgroundAchievements =
    {
        "",
        "zombie.apocalypse",
        "nerds.revenge",
        "beyond.the.wall",
        "over.the.moon",
        "training.time",
        "a.new.home"
    };

    private string[] IOSThemeAchievements =
    {
        "",
        "zombie.master",
        "party.time",
        "below.zero",
        "final.frontier",
        "in.the.shadows",
        "planet.of.the.apes"
    };
    #endregion

    // Use this for initialization
    void Start ()
    {
        // Only the first instance survives; a duplicate destroys itself before it can start a
        // second sign-in.
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        // leaderboardId is set before sign-in, since the authentication callback loads scores from
        // it.
        leaderboardId = leaderboardIdAndroid;
        StartGooglePlayGames();
        DontDestroyOnLoad(gameObject);
    }

    public void ShowLeaderboard()
    {
        ShowLeaderboardGooglePlayGames();
    }

    public void PostScore(int score)
    {
        PostScoreGooglePlayGames(score);
    }

    public void LoadHighscore()
    {
        int highscore = 0;

        // The call is asynchronous: the lambda runs when scores arrive, and the local user's
        // entry, if present, supplies highscore.
        Social.LoadScores(leaderboardId, scores =>
        {
            if (scores.Length > 0)
            {
                foreach (IScore score in scores)
                {
                    if (score.userID == Social.localUser.id)
                    {
                        Debug.Log("HIGHSCORE LEADERBOARD: " + score.formattedValue);
                        highscore = Convert.ToInt32(score.value);
                    }
                }
            }
            else
            {
                Debug.Log("No scores loaded");
                highscore = 0;
            }

            // Keeps the larger of the two records in both places. Leaderboard 150 over local 120
            // overwrites MaxScore with 150, while local 150 over leaderboard 120 posts 150. With
            // no scores, 0 is stored only when MaxScore is also 0; otherwise the local record is
            // posted.
            if (highscore >= PlayerPrefs.GetInt("MaxScore"))
            {
                PlayerPrefs.SetInt("MaxScore", highscore);
            }
            else
            {
                PostScore(PlayerPrefs.GetInt("MaxScore"));
            }

            UIController.Instance.UpdateHighscore();
        });         
    }

    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");
            // The coroutine delays the achievement load, so on the first sign-in CheckAchievements
            // below runs while loadedAchievements is still null. Its theme checks are skipped
            // until a successful report reloads the list.
            StartCoroutine(LoadAchievementsAfterTime());
            LoadHighscore();
            CheckAchievements();
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }

    IEnumerator LoadAchievementsAfterTime()
    {
        yield return new WaitForSeconds(1f);

        Social.LoadAchievements(ProcessLoadedAchievements);
    }

    void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        // The list is kept for the Exists checks in the unlock methods, even when it is empty.
        loadedAchievements = new List<IAchievement>(achievements);
        if (achievements.Length == 0)
         {
             Debug.Log("Error: no achievements found");
        }
        else
        {
            Debug.Log("Got " + achievements.Length + " achievements");
        }
        UnlockThemesAndChars();
    }

    private void UnlockThemesAndChars()
    {
        string[] charAchievements = androidCharAchievements;
        string[] backgroundAchievements = androidBackgroundAchievements;

        // For each completed achievement, every array index whose id matches it sets the unlock
        // key with that index to 1. For example, a completed id at index 3 of the background array
        // sets "BackgroundUnlocked3".
        loadedAchievements.FindAll(a => a.completed).ForEach(achievement =>
        {
            //Unlock chars
            for (int i = 0; i < charAchievements.Length; i++)
            {
                if (charAchievements[i] == achievement.id)
                {
                    PlayerPrefs.SetInt("Character" + i, 1);
                }
            }

            //Unlock backgrounds
            for (int i = 0; i < backgroundAchievements.Length; i++)
            {
                if (backgroundAchievements[i] == achievement.id)
                {
                    PlayerPrefs.SetInt("BackgroundUnlocked" + i, 1);
                }
            }
        });

        // The collector tiers are checked after the write-back, so they count characters just
        // unlocked from the server.
        VerifyCollectorsAchievements();
    }

    public void VerifyCollectorsAchievements()
    {
        int numberOfAchievementsCompleted = 0;
        string bronzeAchievement = androidBronzeCollectorAchievement;
        string silverAchievement = androidSilverCollectorAchievement;
        string goldAchievement = androidGoldCollectorAchievement;

        // Counting starts at 1, so the key "Character0" never counts toward a tier.
        for (int i = 1; i < androidCharAchievements.Length; i++)
        {
            if (PlayerPrefs.GetInt("Character" + i) > 0)
            {
                numberOfAchievementsCompleted++;
            }
        }

        //5
        if(numberOfAchievementsCompleted >= 5)
        {
            // Tiers are cumulative: with 11 characters unlocked, bronze and silver are both
            // reported and gold is not. Each qualifying tier is reported again on every call.
            Social.ReportProgress(bronzeAchievement, 100.0f, (bool success) =>
            {
                if (success)
                {
                    Debug.Log("Bronze achievement reported successfully.");
                }
            });
        }

        //10
        if (numberOfAchievementsCompleted >= 10)
        {
            Social.ReportProgress(silverAchievement, 100.0f, (bool success) =>
            {
                if (success)
                {
                    Debug.Log("Silver achievement reported successfully.");
                }
            });
        }

        //15
        if (numberOfAchievementsCompleted >= 15)
        {
            Social.ReportProgress(goldAchievement, 100.0f, (bool success) =>
            {
                if (success)
                {
                    Debug.Log("Gold achievement reported successfully.");
                }
            });
        }
    }

    public void UnlockCharacterAchievement(int characterNumber)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        string[] charAchievs = androidCharAchievements;
        string[] backgroundAchievs = androidBackgroundAchievements;

        // characterNumber must be a valid index of the character array; a successful report
        // triggers a full achievement reload.
        Social.ReportProgress(charAchievs[characterNumber], 100.0f, (bool success) =>
        {
            if (success)
            {
                Debug.Log("Achievement reported successfully.");
                Social.LoadAchievements(ProcessLoadedAchievements);
            }
        });

        // The length check matters because character numbers reach 15 while the background array
        // ends at 6. The theme unlocks only when the background of the same number is already
        // completed in the last loaded list.
        if (loadedAchievements != null && characterNumber < backgroundAchievs.Length && loadedAchievements.Exists((p) => p.id == backgroundAchievs[characterNumber] && p.completed))
        {
            UnlockThemeAchievement(characterNumber);
        }
    }

    public void UnlockBackgroundAchievement(int backgroundNumber)
    {
        if(!Social.localUser.authenticated)
        {
            return;
        }

        string[] charAchievs = androidCharAchievements;
        string[] backgroundAchievs = androidBackgroundAchievements;

        Social.ReportProgress(backgroundAchievs[backgroundNumber], 100.0f, (bool success) =>
        {
            if (success)
            {
                Debug.Log("Achievement reported successfully.");
                Social.LoadAchievements(ProcessLoadedAchievements);
            }
        });

        //Unlock theme acheivement if character and background are unlocked
        if(loadedAchievements != null && loadedAchievements.Exists((p) => p.id == charAchievs[backgroundNumber] && p.completed))
        {
            // Background numbers stay within the longer character array, so no length check guards
            // the lookup in the condition.
            UnlockThemeAchievement(backgroundNumber);
        }
    }

    public void CheckAchievements()
    {
        // Both loops start at 0 and follow each array's length, so background numbers 0 to 6 and
        // character numbers 0 to 15 are checked. Each unlocked one is reported through the unlock
        // methods, which return early if sign-in has not finished.
        for(int i = 0; i < androidBackgroundAchievements.Length; i++)
        {
            if (PlayerPrefs.GetInt("BackgroundUnlocked" + i) > 0)
            {
                // Reporting again since it may not be marked complete
                UnlockBackgroundAchievement(i);
            }
        }

        for (int i = 0; i < androidCharAchievements.Length; i++)
        {
            if (PlayerPrefs.GetInt("Character" + i) > 0)
            {
                // Reporting again since it may not be marked complete
                UnlockCharacterAchievement(i);
            }
        }
    }

    /// <summary>
    /// themeNumber must be a valid index of the 7-entry theme array; callers pass the shared
    /// character and background number.
    /// </summary>
    public void UnlockThemeAchievement(int themeNumber)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        string[] themeAchievs = androidThemeAchievements;

        Social.ReportProgress(themeAchievs[themeNumber], 100.0f, (bool success) =>
        {
            if (success)
            {
                Debug.Log("Achievment reported successfully.");
                Social.LoadAchievements(ProcessLoadedAchievements);
            }
        }); 
    }

    #region GooglePlayGames
    private void StartGooglePlayGames()
    {
        // enables saving game progress.
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
        .EnableSavedGames()
        .RequireGooglePlus()
        .Build();

        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.Activate();

        // Activate must come before this call, so Social.localUser refers to the Play Games user.
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    public void PostScoreGooglePlayGames(int score)
    {
        // The report's outcome is ignored, so a failed post is not retried here.
        Social.ReportScore(score, leaderboardId, (bool success) => { });
    }

    public void ShowLeaderboardGooglePlayGames()
    {
        // When not signed in, this starts sign-in and returns without showing anything; the
        // leaderboard opens only on a later call once signed in.
        if(!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(ProcessAuthentication);

            return;
        }

        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
    }
    #endregion
}
