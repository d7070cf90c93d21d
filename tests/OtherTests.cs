/*
 * Drives the menus through GameTest, each test on a freshly launched game, and checks game state,
 * shown objects, prefs, the social stub's scores and achievements, and output lines. Several tests
 * launch again on the same files, with a seed that edits the service state before the Loader scene
 * runs.
 */
using UnityEngine;
using Xunit;

public class OtherTests : GameTest
{
    [Fact]
    public void Credits_move_the_camera_there_and_back_then_the_menu_returns()
    {
        var container = CameraManager.instance.transform;
        Press("Credits");
        Assert.Equal(GameState.Credits, Game.State);
        Assert.True(Shown("CreditsPanel"));
        Assert.False(Shown("MainMenu"));
        Wait(.5f);
        // With the stub screen's aspect of 1280/720, about 1.778, height is about 10.17 and the
        // expected y about 12 + 4.32 = 16.32, to three decimals.
        float height = 18.08807f / Camera.main.aspect;
        Assert.Equal(12 + height / 2 * .85f, container.position.y, 3);
        Press("CreditsBack");
        Assert.False(Shown("CreditsPanel"));
        Assert.False(Shown("MainMenu"));
        Wait(.5f);
        Assert.Equal(0, container.position.y, 3);
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void Back_in_the_credits_leaves_them()
    {
        Press("Credits");
        Back();
        Assert.Equal(GameState.Menu, Game.State);
        Assert.False(Shown("CreditsPanel"));
        Assert.True(Shown("Credits"));
    }

    [Fact]
    public void Music_switches_off_and_stays_off_after_a_restart()
    {
        Press("Music");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("MusicOff"));
        Assert.Equal("music off", UI.musicButton.sprite.name);
        Launch();
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("music off", UI.musicButton.sprite.name);
        // AudioSource.Play writes its sound line only while AudioListener.volume is above zero, so
        // no sound line after the restart shows the saved MusicOff took effect.
        Assert.DoesNotContain("sound:", output.ToString());
        Press("Music");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal("music on", UI.musicButton.sprite.name);
    }

    [Fact]
    public void Leaderboard_shows_the_board_or_signs_in()
    {
        // Writing the score straight into the stub's store skips ReportScore; the first press
        // finds the player already signed in from the launch.
        Social.scores["ANDROID_LEADERBOARD_ID"] = 12;
        Press("Leaderboard");
        Assert.Contains("leaderboard ANDROID_LEADERBOARD_ID: player 12", output.ToString());
        Social.localUser.authenticated = false;
        output.GetStringBuilder().Clear();
        Press("Leaderboard");
        // Authenticate answers through Engine.Later, so one more frame lets the sign-in that the
        // press started finish before checking it.
        Engine.Frame();
        Assert.True(Social.localUser.authenticated);
        Assert.DoesNotContain("leaderboard", output.ToString());
        // declined is set in the seed, after the engine reset and before the Loader scene, so the
        // launch's own sign-in is refused too.
        Launch(() => Social.declined = true);
        Press("Leaderboard");
        Engine.Frame();
        Press("Leaderboard");
        Assert.False(Social.localUser.authenticated);
        Assert.DoesNotContain("leaderboard", output.ToString());
    }

    [Fact]
    public void Sign_in_takes_a_higher_leaderboard_score()
    {
        Launch(() => Social.scores["ANDROID_LEADERBOARD_ID"] = 50);
        // No MaxScore was stored, so the service best of 50 is higher and is copied into prefs and
        // the TOP text.
        Assert.Equal(50, PlayerPrefs.GetInt("MaxScore"));
        Assert.Equal("TOP\n50", UI.MaxScoreMesh.text);
    }

    [Fact]
    public void Sign_in_posts_a_higher_local_score()
    {
        PlayerPrefs.SetInt("MaxScore", 80);
        Launch(() => Social.scores["ANDROID_LEADERBOARD_ID"] = 50);
        // The local 80 beats the service 50, so it is posted, and ReportScore keeps the higher
        // value.
        Assert.Equal(80, Social.scores["ANDROID_LEADERBOARD_ID"]);
        Assert.Equal(80, PlayerPrefs.GetInt("MaxScore"));
    }

    [Fact]
    public void Sign_in_unlocks_what_the_service_completed_and_reports_local_unlocks()
    {
        PlayerPrefs.SetInt("Character5", 1);
        Launch(() =>
        {
            Social.achievements["ANDROID_ACHIEVEMENT_CHAR_3"] = 100;
            Social.achievements["ANDROID_ACHIEVEMENT_BACKGROUND_2"] = 100;
            // 50 is below the 100 that LoadAchievements counts as completed, so character 4 stays
            // locked.
            Social.achievements["ANDROID_ACHIEVEMENT_CHAR_4"] = 50;
        });
        Assert.Equal(1, PlayerPrefs.GetInt("Character3"));
        Assert.Equal(1, PlayerPrefs.GetInt("BackgroundUnlocked2"));
        Assert.Equal(0, PlayerPrefs.GetInt("Character4"));
        Assert.Equal(100, Social.achievements["ANDROID_ACHIEVEMENT_CHAR_5"]);
        // Background 2 is unlocked but character 2 is not, so theme 2 is not reported; the next
        // test adds that character.
        Assert.False(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_THEME_2"));
    }

    [Fact]
    public void The_theme_achievement_needs_its_character_and_background()
    {
        PlayerPrefs.SetInt("BackgroundUnlocked2", 1);
        Launch(() => Social.achievements["ANDROID_ACHIEVEMENT_CHAR_2"] = 100);
        Assert.True(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_THEME_2"));
        Assert.False(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_THEME_1"));
    }

    [Fact]
    public void StoreController_public_calls()
    {
        var store = StoreController.instance;
        Assert.Equal(20, store.ScoreToNextTheme());
        PlayerPrefs.SetInt("MaxScore", 40);
        Assert.Equal(70, store.ScoreToNextTheme());
        PlayerPrefs.SetInt("MaxScore", 300);
        Assert.Equal(0, store.ScoreToNextTheme());
        store.UnlockThemeAchievements(75);
        for (int i = 1; i <= 3; i++) Assert.True(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_BACKGROUND_" + i));
        Assert.False(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_BACKGROUND_4"));
        store.UnlockThemeAchievements(320);
        Assert.True(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_BACKGROUND_6"));
    }

    [Fact]
    public void GameManager_public_calls()
    {
        Game.MatchDiamonds = 6;
        // From no stored diamonds, 50 percent of 6 is expected to add 3 to TotalDiamonds.
        Game.AddPercentageOverPrize(50);
        Assert.Equal(3, PlayerPrefs.GetInt("TotalDiamonds"));
        Game.StopCountdown();
        Assert.Equal(GameState.WatchingVideo, Game.State);
        Game.SetUsedContinue(true);
        Assert.True(Game.UsedContinue());
    }

    [Fact]
    public void Timer_DecreaseTimer_stops_at_zero()
    {
        Timer.instance.currentTime = 8;
        // 8 minus 5 leaves 3; the next 5 would reach -2, but the timer is expected to stop at 0.
        Timer.instance.DecreaseTimer(5);
        Assert.Equal(3, Timer.instance.currentTime, 3);
        Timer.instance.DecreaseTimer(5);
        Assert.Equal(0, Timer.instance.currentTime);
    }

    [Fact]
    public void UIController_store_screen_calls()
    {
        UI.ShowStoreScreen();
        Assert.True(Shown("StoreMenu") && Shown("HighscoreMenu"));
        Assert.False(Shown("MainMenu"));
        UI.HideStoreScreen();
        Assert.False(Shown("StoreMenu") || Shown("HighscoreMenu"));
    }

    [Fact]
    public void AudioManager_plays_a_sound_by_name()
    {
        AudioManager.instance.PlaySoundEffectString("CharacterSwap");
        Assert.Contains(Heard("CharacterSwap"), output.ToString());
    }
}
