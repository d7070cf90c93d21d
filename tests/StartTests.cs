/*
 * Checks startup and scene-wide behaviour: the delayed load into the main menu, quitting, progress
 * kept across Launch, characters moving along the queue's waypoints, the camera's width and the
 * space background's star animation.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void Launch_loads_the_game_two_seconds_later_and_shows_the_main_menu()
    {
        PlayerPrefs.SetInt("MaxScore", 42);
        PlayerPrefs.SetInt("TotalDiamonds", 7);
        // With the launch stopped at 1.9 seconds the UI does not exist yet. One second later the
        // menu shows the stored record, the diamonds and the music-on sprite.
        Launch(seconds: 1.9f);
        Assert.Null(Engine.Find("UI"));
        Wait(1);
        Assert.Equal("TOP\n42", Engine.Find("Top").GetComponent<TextMesh>().text);
        Assert.Equal("7", TextOf("Diamonds"));
        Assert.Equal("music on", UI.musicButton.sprite.name);
        Assert.True(UI.PlayButton.interactable);
        Assert.True(Shown("MainMenu"));
        Assert.Equal(GameState.Menu, Game.State);
        // Reloading the Game scene must leave exactly one social controller and one ads
        // controller.
        SceneManager.LoadScene("Game");
        Wait(1);
        Assert.Single(Engine.objects, g => g.GetComponent<SocialController>() != null);
        Assert.Single(Engine.objects, g => g.GetComponent<AdsController>() != null);
    }

    [Fact]
    public void Back_on_the_main_menu_quits()
    {
        Back();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Progress_survives_a_restart()
    {
        Play();
        TapFront();
        TapFront();
        Lose();
        Press("Skip");
        // After a relaunch the 2-point record is still shown, the last score is kept and
        // Character0 is stored as 1.
        Launch();
        Assert.Equal("TOP\n2", Engine.Find("Top").GetComponent<TextMesh>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("Character0"));
        Assert.Equal(2, PlayerPrefs.GetInt("LastScore1"));
    }

    [Fact]
    public void Characters_walk_the_waypoints_and_leave()
    {
        Play();
        var queue = QueueController.Instance;
        var front = queue.Characters.Peek();
        // The front character is at the last waypoint's x to two decimals and has had its Landing
        // trigger set.
        Assert.Equal(queue.Waypoints.Last().position.x, front.transform.position.x, 2);
        Assert.Contains("Landing", front.GetComponent<Animator>().triggers);
        TapFront();
        Wait(1);
        Assert.True(front == null);

        // A denied character reaches the last denied waypoint's y, to one decimal, within half a
        // second and is gone after a second.
        var denied = queue.Characters.Peek();
        TapFront();
        Wait(.5f);
        Assert.Equal(queue.DeniedWaypoints.Last().position.y, denied.transform.position.y, 1);
        Wait(.5f);
        Assert.True(denied == null);
    }

    [Fact]
    public void Camera_widens_a_narrow_view()
    {
        var cam = Camera.main;
        // The visible width, twice the orthographic size times the aspect, must be 18.08807 to
        // three decimals.
        Assert.Equal(18.08807f, 2 * cam.orthographicSize * cam.aspect, 3);
    }

    [Fact]
    public void Space_stars_shine_and_the_score_mesh_takes_its_sorting_layer()
    {
        Press("Play");
        Assert.Equal("UI", Engine.Find("Score").GetComponent<MeshRenderer>().sortingLayerName);
        // The two Backs take the loading round to the pause screen and then to the menu. Four
        // presses of BackgroundRight reach the space background, and within 2.5 seconds every star
        // animator has had shine triggered.
        Back();
        Back();
        Press("Store");
        for (int i = 0; i < 4; i++) Press("BackgroundRight");
        Assert.True(Shown("SpaceObjects"));
        Wait(2.5f);
        Assert.All(Engine.Find("SpaceObjects").GetComponentsInChildren<Animator>(), a => Assert.Equal("shine", a.lastTrigger));
    }
}
