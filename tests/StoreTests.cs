/*
 * Tests the store through button presses: browsing characters and backgrounds, how locked entries
 * are greyed and block Play, buying with TotalDiamonds, the collector achievements, background
 * unlock rules and flags, and which selection Play and Back keep. Tests that need owned items or a
 * record write PlayerPrefs first and then call Launch so the game reads them.
 */
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
    [Fact]
    public void Store_shows_the_selection_and_greys_its_button()
    {
        Press("Store");
        Assert.Equal(GameState.Store, Game.State);
        Assert.True(Shown("StoreMenu"));
        Assert.False(Shown("MainMenu"));
        Assert.Equal("character0", SpriteOf("StoreCharacter"));
        Assert.Equal("CASTLE", TextOf("BackgroundName"));
        // While the store is open its own button is disabled and greyed.
        Assert.False(UI.StoreButton.interactable);
        Assert.Equal("GrayScale", UI.StoreButton.GetComponent<UnityEngine.UI.Image>().material.name);
    }

    [Fact]
    public void Characters_browse_with_arrows_hidden_at_the_ends_and_locked_ones_greyed()
    {
        Press("Store");
        // At the first character the left arrow is hidden, and the owned character has no Buy
        // button.
        Assert.False(Shown("CharacterLeft"));
        Assert.False(Shown("Buy"));
        Press("CharacterRight");
        Assert.Equal("character1", SpriteOf("StoreCharacter"));
        Assert.Equal("GrayScale", Engine.Find("StoreCharacter").GetComponent<SpriteRenderer>().material.name);
        Assert.Equal("50", TextOf("CharacterPrice"));
        Assert.True(Shown("Buy"));
        // With no diamonds, the Buy button appears for the 50-diamond character1 but is disabled,
        // and Play is disabled while a locked character is selected.
        Assert.False(UI.BuyButtonObj.interactable);
        Assert.False(UI.PlayButton.interactable);
        // Pressing right to the end hides the right arrow, and reopening the store shows it again.
        for (int i = 1; i < 15; i++) Press("CharacterRight");
        Assert.False(Shown("CharacterRight"));
        Assert.True(Shown("CharacterLeft"));
        Back();
        Press("Store");
        Assert.True(Shown("CharacterRight"));
    }

    [Fact]
    public void Buy_is_enabled_from_the_price_on()
    {
        // Exactly 50 diamonds is enough to buy character1, but Buy is disabled for the next
        // character.
        PlayerPrefs.SetInt("TotalDiamonds", 50);
        Launch();
        Press("Store");
        Press("CharacterRight");
        Assert.True(UI.BuyButtonObj.interactable);
        Press("CharacterRight");
        Assert.False(UI.BuyButtonObj.interactable);
    }

    [Fact]
    public void Buying_unlocks_the_character_and_reports_its_achievement()
    {
        PlayerPrefs.SetInt("TotalDiamonds", 100);
        Launch();
        Press("Store");
        Press("CharacterRight");
        Press("Buy");
        // Buying takes the 50-diamond price, marks Character1 as owned, hides Buy and enables
        // Play. With two characters owned, no collector achievement is reported.
        Assert.Equal(50, PlayerPrefs.GetInt("TotalDiamonds"));
        Assert.Equal(1, PlayerPrefs.GetInt("Character1"));
        Assert.False(Shown("Buy"));
        Assert.True(UI.PlayButton.interactable);
        Assert.Equal("Buy", Engine.Find("BuyEffect").GetComponent<Animator>().lastTrigger);
        Assert.Contains(Heard("BuyButton"), output.ToString());
        Assert.True(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_CHAR_1"));
        Assert.False(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_BRONZE_COLLECTOR"));
    }

    [Fact]
    public void Collector_achievements_come_at_five_ten_and_fifteen_owned()
    {
        // Characters 1 to 4 are marked owned before launch, so buying character 5 makes five with
        // character 0 and reports bronze only.
        for (int i = 1; i < 5; i++) PlayerPrefs.SetInt("Character" + i, 1);
        PlayerPrefs.SetInt("TotalDiamonds", 1000);
        Launch();
        Press("Store");
        for (int i = 0; i < 5; i++) Press("CharacterRight");
        Press("Buy");
        Assert.True(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_BRONZE_COLLECTOR"));
        Assert.False(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_SILVER_COLLECTOR"));
        // The rest are marked owned in PlayerPrefs after launch, and the test expects the next
        // purchase to report silver and gold together.
        for (int i = 6; i < 15; i++) PlayerPrefs.SetInt("Character" + i, 1);
        for (int i = 5; i < 15; i++) Press("CharacterRight");
        Press("Buy");
        Assert.True(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_SILVER_COLLECTOR"));
        Assert.True(Social.achievements.ContainsKey("ANDROID_ACHIEVEMENT_GOLD_COLLECTOR"));
    }

    [Fact]
    public void Backgrounds_show_their_scenery_enemy_or_points_to_unlock()
    {
        // A record of 20 unlocks background 1 with its dock scenery but not background 2, which
        // needs 40 points; while background 2 is selected the queue is greyed and Play is
        // disabled.
        PlayerPrefs.SetInt("MaxScore", 20);
        Launch();
        Press("Store");
        Assert.False(Shown("BackgroundLeft"));
        Press("BackgroundRight");
        Assert.Equal("ENEMY: PIRATE", TextOf("BackgroundUnlockText"));
        Assert.True(Shown("ShipGrade"));
        Assert.False(Shown("CastleTower"));
        Assert.Equal("dock", SpriteOf("Scenario"));
        Press("BackgroundRight");
        Assert.Equal("40 POINTS TO UNLOCK", TextOf("BackgroundUnlockText"));
        Assert.Equal("GrayScale", QueueController.Instance.Renderer.material.name);
        Assert.False(UI.PlayButton.interactable);
    }

    [Fact]
    public void Dojo_and_island_have_their_own_unlock_texts()
    {
        Press("Store");
        // Backgrounds 5 and 6 show streak texts instead of a point count, and the right arrow
        // hides at 6.
        for (int i = 0; i < 5; i++) Press("BackgroundRight");
        Assert.Equal("SCORE 150 TWICE IN A ROW", TextOf("BackgroundUnlockText"));
        Press("BackgroundRight");
        Assert.Equal("SCORE 300 THREE TIMES IN A ROW", TextOf("BackgroundUnlockText"));
        Assert.False(Shown("BackgroundRight"));
        Back();
        Press("Store");
        Assert.True(Shown("BackgroundRight"));
    }

    [Fact]
    public void A_background_marked_to_unlock_plays_the_animation_and_unlocks()
    {
        // A background flagged in BackgroundToUnlock3 plays the unlock animation when browsed to,
        // stores BackgroundUnlocked3, and shows its enemy text by 0.6 seconds.
        PlayerPrefs.SetInt("BackgroundToUnlock3", 1);
        Launch();
        Press("Store");
        for (int i = 0; i < 3; i++) Press("BackgroundRight");
        Assert.Equal("Unlock", UI.UnlockBackgroundAnimation.lastTrigger);
        Assert.Equal(1, PlayerPrefs.GetInt("BackgroundUnlocked3"));
        Wait(.6f);
        Assert.Equal("ENEMY: WILDLING", TextOf("BackgroundUnlockText"));
    }

    [Fact]
    public void Play_in_the_store_keeps_an_unlocked_selection_for_the_round()
    {
        // Character 2 is owned and a record of 20 unlocks background 1, so Play keeps both, saves
        // them to PlayerPrefs and builds the tutorial heads and the first two queued characters
        // from them.
        PlayerPrefs.SetInt("MaxScore", 20);
        PlayerPrefs.SetInt("Character2", 1);
        Launch();
        Press("Store");
        Press("CharacterRight");
        Press("CharacterRight");
        Press("BackgroundRight");
        Play();
        Assert.Equal(2, PlayerPrefs.GetInt("SelectedCharacter"));
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedBackground"));
        Assert.False(Shown("StoreMenu"));
        Assert.Equal("dock", SpriteOf("Scenario"));
        Assert.Equal("head monster1", UI.imgTutorialLeft.sprite.name);
        Assert.Equal("head character2", UI.imgTutorialRight.sprite.name);
        Assert.Equal(new[] { "Character2(Clone)", "Monster1(Clone)" }, new[] { QueueController.Instance.Characters.ToArray()[0].name, QueueController.Instance.Characters.ToArray()[1].name });
    }

    [Fact]
    public void Play_does_not_keep_a_background_below_its_points()
    {
        // The BackgroundUnlocked2 flag enables Play, but with no record set the saved background
        // stays 0.
        PlayerPrefs.SetInt("BackgroundUnlocked2", 1);
        Launch();
        Press("Store");
        Press("BackgroundRight");
        Press("BackgroundRight");
        Assert.True(UI.PlayButton.interactable);
        Press("Play");
        Assert.Equal(0, PlayerPrefs.GetInt("SelectedBackground"));
    }

    [Fact]
    public void Back_in_the_store_returns_to_the_last_playable_selection()
    {
        Press("Store");
        // Back drops the locked character and background and returns to character 0 and the
        // castle, with Play enabled.
        Press("CharacterRight");
        Press("BackgroundRight");
        Back();
        Assert.Equal(GameState.Menu, Game.State);
        Assert.True(Shown("MainMenu"));
        Assert.Equal("character0", SpriteOf("StoreCharacter"));
        Assert.Equal("castle", SpriteOf("Scenario"));
        Assert.True(UI.PlayButton.interactable);
        Press("Store");
        Assert.True(Shown("StoreMenu"));
    }
}
