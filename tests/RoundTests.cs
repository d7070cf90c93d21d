/*
 * Drives whole rounds through the GameTest helpers and checks the game state, score, timer, stored
 * PlayerPrefs values and the scores and achievements sent to Social. A round goes from
 * LoadingQueue to InGame. A loss then leads to BeforeCountDown and Countdown when an ad can be
 * offered, or straight to GameOver when Advertisement.next is null; Continue, Skip, Back and Retry
 * branch from there. Some tests set PlayerPrefs before Launch so that the relaunched game reads
 * those values at start. TimesHeard and TimesSaid keep counting through a whole test, so later
 * rounds in the same test expect the running total.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void Play_fills_the_queue_tutorial_first_then_starts_the_timer()
    {
        // Just after Play the queue is still loading and the timer is off. By two seconds in, six
        // characters are queued and the second is a monster, so the right and left tutorial hints
        // appear on the first two taps and both are gone after the third.
        Press("Play");
        Assert.Equal(GameState.LoadingQueue, Game.State);
        Assert.False(Timer.instance.isOn);
        Wait(2);
        var queue = QueueController.Instance.Characters.ToArray();
        Assert.Equal(6, queue.Length);
        Assert.Equal(new[] { false, true, false }, queue.Take(3).Select(c => c.IsMonster));
        Assert.Equal(GameState.InGame, Game.State);
        Assert.True(Timer.instance.isOn);
        Assert.True(Shown("TutorialRight"));
        TapFront();
        Assert.True(Shown("TutorialLeft"));
        TapFront();
        TapFront();
        Assert.False(Shown("TutorialLeft") || Shown("TutorialRight"));
    }

    [Fact]
    public void Right_lets_a_character_in_and_left_drops_a_monster()
    {
        Play();
        // Setting the timer to 10 leaves room to see that a correct tap adds time.
        Timer.instance.currentTime = 10;
        TapFront();
        Assert.Equal(1, Game.Score);
        Assert.True(Timer.instance.currentTime > 10);
        Assert.Contains(Heard("Jump"), output.ToString());
        TapFront();
        Assert.Equal(2, Game.Score);
        Assert.Contains(Heard("FallWater"), output.ToString());
        // The water squirt trigger is checked 0.4 seconds after the monster falls rather than on
        // the same frame.
        Wait(.4f);
        Assert.Equal("Squirt", Engine.Find("WaterSquirt").GetComponent<Animator>().lastTrigger);
        // Eight more correct taps bring the score to ten, and by then the win-diamond effect has
        // played exactly once.
        for (int i = 0; i < 8; i++) TapFront();
        Assert.Equal(10, Game.Score);
        Assert.Equal(1, UI.winDiamond.plays);
    }

    [Fact]
    public void The_wrong_side_ends_the_round_one_and_a_half_seconds_later()
    {
        Play();
        // TapFront(false) sends the front character to the wrong side. The state is still
        // BeforeCountDown at 0.25 seconds and has become Countdown by 0.55, so the switch happens
        // between those two waits.
        TapFront(false);
        Assert.Equal(GameState.BeforeCountDown, Game.State);
        Wait(.25f);
        Assert.Equal(GameState.BeforeCountDown, Game.State);
        Wait(.3f);
        Assert.Equal(GameState.Countdown, Game.State);
    }

    [Fact]
    public void Taps_too_soon_outside_the_round_or_on_a_button_do_not_move_the_queue()
    {
        Press("Play");
        // A tap during LoadingQueue scores nothing, and a second tap right after a scoring tap is
        // ignored as well.
        Tap(true);
        Assert.Equal(0, Game.Score);
        Wait(2);
        TapFront();
        Tap(true);
        Assert.Equal(1, Game.Score);
        Wait(.2f);
        // The tap is queued before overUI is set and the frame runs after that, so the tap is
        // handled as one over a button and must not score.
        Engine.Tap(true);
        Input.overUI = true;
        Engine.Frame();
        Assert.Equal(1, Game.Score);
    }

    [Fact]
    public void The_timer_drains_faster_as_difficulty_rises_and_ends_the_round_at_zero()
    {
        // With no ad ready a loss cannot enter the countdown, so an empty timer goes straight to
        // GameOver.
        Advertisement.next = null;
        Play();
        float start = Timer.instance.currentTime;
        Wait(1);
        // early is the drain during the first second. The timer is reset to 30 later so that the
        // second one-second drain starts from a known value, and it must beat early by more than
        // half a second.
        float early = start - Timer.instance.currentTime;
        Wait(5);
        Timer.instance.currentTime = 30;
        Wait(1);
        Assert.True(30 - Timer.instance.currentTime > early + .5f);
        // Eight more seconds must empty the timer from about 29.
        Wait(8);
        Assert.Equal(GameState.GameOver, Game.State);
    }

    [Fact]
    public void The_countdown_ticks_from_five_to_game_over()
    {
        Play();
        // The countdown starts at 5, and six countdown sounds are expected by 5.1 seconds, ending
        // in GameOver with its menu.
        Lose();
        Assert.True(Shown("CountdownMenu"));
        Assert.Equal("5", TextOf("CountdownTimer"));
        Wait(5.1f);
        Assert.Equal(6, TimesHeard("Countdown"));
        Assert.Equal(GameState.GameOver, Game.State);
        Assert.True(Shown("GameOverMenu"));
    }

    [Fact]
    public void A_finished_ad_continues_with_half_the_timer_and_a_second_loss_is_game_over()
    {
        Play();
        Lose();
        // The frame after Continue lets the finished ad's result take effect. A three-second
        // unpause countdown then returns to InGame with the timer between 14 and 15.
        Press("Continue");
        Engine.Frame();
        Assert.Equal(GameState.Unpause, Game.State);
        Assert.True(Shown("CountdownUnpause"));
        Wait(3.2f);
        Assert.Equal(GameState.InGame, Game.State);
        Assert.InRange(Timer.instance.currentTime, 14, 15);
        // A second loss in the same round skips the countdown, so each round offers only one
        // continue.
        Lose();
        Assert.Equal(GameState.GameOver, Game.State);
    }

    [Fact]
    public void A_skipped_or_failed_ad_gives_no_continue_and_the_ticks_go_on()
    {
        Play();
        Lose();
        // A skipped ad leaves the countdown running, so the six ticks still end the round.
        Advertisement.next = ShowResult.Skipped;
        Press("Continue");
        Wait(.5f);
        Assert.Equal(GameState.Countdown, Game.State);
        Wait(5);
        Assert.Equal(GameState.GameOver, Game.State);
        Assert.Equal(6, TimesHeard("Countdown"));
        Press("Retry");
        Wait(2);
        Lose();
        // The Failed case repeats this in a second round, and because the tick count runs on
        // through the test it reaches 12.
        Advertisement.next = ShowResult.Failed;
        Press("Continue");
        Wait(5.5f);
        Assert.Equal(GameState.GameOver, Game.State);
        Assert.Equal(12, TimesHeard("Countdown"));
    }

    [Fact]
    public void Skip_or_back_in_the_countdown_is_game_over()
    {
        Play();
        Lose();
        // Skip and Back both cut the countdown short.
        Press("Skip");
        Assert.Equal(GameState.GameOver, Game.State);
        Press("Retry");
        Wait(2);
        Lose();
        Back();
        Assert.Equal(GameState.GameOver, Game.State);
    }

    [Fact]
    public void With_no_ad_ready_a_loss_is_game_over_at_once()
    {
        Advertisement.next = null;
        Play();
        Lose();
        Assert.Equal(GameState.GameOver, Game.State);
        Assert.False(Shown("CountdownMenu"));
    }

    [Fact]
    public void Game_over_pays_diamonds_keeps_scores_saves_a_record_and_marks_themes()
    {
        // TotalDiamonds is set before Launch so the game starts with 3. A 25-point round then pays
        // 5, which the game-over screen shows, for a total of 8.
        PlayerPrefs.SetInt("TotalDiamonds", 3);
        Launch();
        Play();
        Game.Score = 25;
        Lose();
        Press("Skip");
        Assert.Equal(8, PlayerPrefs.GetInt("TotalDiamonds"));
        Assert.Equal("5", TextOf("CoinsGameOver"));
        // LastScore1 holds the latest score. 25 beats the empty record, so MaxScore, the
        // leaderboard, the TOP text and the new-record banner all take it.
        Assert.Equal(25, PlayerPrefs.GetInt("LastScore1"));
        Assert.Equal(25, PlayerPrefs.GetInt("MaxScore"));
        Assert.Equal(25, Social.scores["ANDROID_LEADERBOARD_ID"]);
        Assert.Equal("TOP\n25", UI.MaxScoreMesh.text);
        Assert.True(Shown("NewRecord"));
        // 25 points marks background 1 for unlocking and reports its achievement, but does not
        // mark background 2.
        Assert.Equal(1, PlayerPrefs.GetInt("BackgroundToUnlock1"));
        Assert.Equal(0, PlayerPrefs.GetInt("BackgroundToUnlock2"));
        Assert.True(Shown("ThemeUnlocked"));
        Assert.True(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_BACKGROUND_1"));
        // The bonus-diamond button is enabled at 25 points; the next test shows it stays disabled
        // at 9.
        Assert.True(UI.bonusDiamondsButton.interactable);
    }

    [Fact]
    public void The_bonus_button_stays_disabled_below_ten_points()
    {
        Play();
        for (int i = 0; i < 9; i++) TapFront();
        Lose();
        Press("Skip");
        Assert.False(UI.bonusDiamondsButton.interactable);
    }

    [Fact]
    public void Streaks_of_150_and_300_mark_the_dojo_and_the_island()
    {
        // LastScore1 and LastScore2 hold the two previous scores. With both at 300, a third 300
        // marks background 6 (three 300s in a row) and also background 5.
        PlayerPrefs.SetInt("LastScore1", 300);
        PlayerPrefs.SetInt("LastScore2", 300);
        Launch();
        Play();
        Game.Score = 300;
        Lose();
        Press("Skip");
        Assert.Equal(1, PlayerPrefs.GetInt("BackgroundToUnlock5"));
        Assert.Equal(1, PlayerPrefs.GetInt("BackgroundToUnlock6"));

        Press("Retry");
        Wait(2);
        Game.Score = 150;
        // The flag is cleared first so a fresh mark would be visible. A 150 after the 300s breaks
        // the run, so background 6 is not marked again.
        PlayerPrefs.SetInt("BackgroundToUnlock6", 0);
        Lose();
        Press("Skip");
        Assert.Equal(0, PlayerPrefs.GetInt("BackgroundToUnlock6"));
    }

    [Fact]
    public void The_interstitial_shows_once_time_played_reaches_120()
    {
        Play();
        Lose();
        Press("Skip");
        // first is the stored play time after one round. A second round of about the same length
        // roughly doubles it, which shows play time adds up across rounds.
        float first = PlayerPrefs.GetFloat("TimePlayed");
        Press("Retry");
        Wait(2);
        Lose();
        Press("Skip");
        Assert.InRange(PlayerPrefs.GetFloat("TimePlayed"), 2 * first - .1f, 2 * first + .1f);
        for (int shown = 1; shown <= 2; shown++)
        {
            // TimePlayed is set just under 120 so one more round crosses it. Each crossing shows
            // the interstitial once more and resets TimePlayed to 0, and the loop runs twice to
            // check that this repeats.
            PlayerPrefs.SetFloat("TimePlayed", 119.9f);
            Press("Retry");
            Wait(2);
            Lose();
            Press("Skip");
            Assert.Equal(shown, TimesSaid("interstitial ad ANDROID_ADMOB_INTERSTITIAL_ID shown"));
            Assert.Equal(0, PlayerPrefs.GetFloat("TimePlayed"));
        }
    }

    [Fact]
    public void More_diamonds_after_a_finished_ad_and_none_after_a_skipped_one()
    {
        Play();
        Game.Score = 25;
        Lose();
        Press("Skip");
        // A skipped bonus ad leaves the 5 diamonds from the 25-point round unchanged. A finished
        // ad raises the match diamonds and the total to 8 and shows the bonus menu. The frame
        // after each press lets the ad result apply.
        Advertisement.next = ShowResult.Skipped;
        Press("BonusDiamonds");
        Engine.Frame();
        Assert.Equal(5, PlayerPrefs.GetInt("TotalDiamonds"));
        Advertisement.next = ShowResult.Finished;
        Press("BonusDiamonds");
        Engine.Frame();
        Assert.Equal(8, Game.MatchDiamonds);
        Assert.Equal(8, PlayerPrefs.GetInt("TotalDiamonds"));
        Assert.True(Shown("MoneyBonusMenu"));
        Assert.Equal("8", TextOf("CoinsBonus"));
    }

    [Fact]
    public void After_game_over_retry_store_and_back()
    {
        Play();
        Lose();
        Press("Skip");
        // Retry goes straight back to LoadingQueue and hides the game-over menu.
        Press("Retry");
        Assert.Equal(GameState.LoadingQueue, Game.State);
        Assert.False(Shown("GameOverMenu"));
        Wait(2);
        Lose();
        Press("Skip");
        // Opening the store from game over empties the queue, and Back from the store returns to
        // the main menu.
        Press("GameOverStore");
        Assert.Equal(GameState.Store, Game.State);
        Assert.True(Shown("StoreMenu"));
        Assert.Empty(QueueController.Instance.Characters);
        Back();
        Assert.Equal(GameState.Menu, Game.State);
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void Pause_stops_the_round_and_resume_goes_on()
    {
        Play();
        // Pausing sets the time scale to 0, stops the timer and the in-game audio, and shows the
        // overlay; resuming sets the time scale to 3.
        Press("Pause");
        Assert.Equal(GameState.Paused, Game.State);
        Assert.Equal(0, Time.timeScale);
        Assert.False(Timer.instance.isOn);
        Assert.False(Engine.Find("InGame").GetComponent<AudioSource>().isPlaying);
        Assert.True(Shown("CastleOverlay"));
        Press("Resume");
        Assert.Equal(GameState.InGame, Game.State);
        Assert.Equal(3, Time.timeScale);
        Assert.True(Timer.instance.isOn);
        // Back in game pauses, and a second Back while paused leaves for the menu and empties the
        // queue.
        Back();
        Assert.Equal(GameState.Paused, Game.State);
        Back();
        Assert.Equal(GameState.Menu, Game.State);
        Assert.Empty(QueueController.Instance.Characters);
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void Back_while_the_queue_loads_pauses_and_a_new_round_loads_only_its_own_queue()
    {
        Press("Play");
        // Back at 0.3 seconds, while the queue is still loading, pauses the game; the second Back
        // leaves for the menu.
        Wait(.3f);
        Back();
        Assert.Equal(GameState.Paused, Game.State);
        Back();
        Play();
        Wait(1);
        Assert.Equal(new[] { false, true, false }, QueueController.Instance.Characters.Take(3).Select(c => c.IsMonster));
        Assert.Equal(6, QueueController.Instance.Characters.Count);
        // Exactly six clones in the scene dump show that the aborted load left none of its
        // characters behind.
        Assert.Equal(6, Engine.Dump().Split('\n').Count(l => l.Contains("(Clone)")));
        Assert.Equal(GameState.InGame, Game.State);
    }
}
