/*
 * Drives the game's UI panels and touch input. Start sets the static Instance. Each frame, Update
 * writes the current score and the stored diamond total into text, and sends a fresh touch on the
 * left or right half of the screen to LeftButton or RightButton. Those two pass the touch on to
 * QueueController only while GameManager reports InGame. The show and hide methods switch whole
 * sets of panels for the menu, pause, countdown, game over, store and credits screens, reading the
 * SelectedBackground preference to pick which overlay pieces appear. Button handlers hand work to
 * GameManager, StoreController, AdsController, SocialController and AudioManager, and Continue and
 * the countdown methods share the stopCountdown flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so code that runs before this object's Start sees null or an earlier
    /// instance.
    /// </summary>
    public static UIController Instance;

    [Header("Panels")]
    public GameObject MainMenu;
    public GameObject PauseMenu;
    public GameObject GameOverMenu;
    public GameObject CountdownMenu;
    public GameObject HighscoreMenu;
    public GameObject MoneyBonusMenu;
    public GameObject CreditsButton;
    public GameObject StoreMenu;
    public GameObject Gameplay;
    public GameObject CountdownUnpause;
    public GameObject Opacity;
    /// <summary>
    /// These three overlay objects, together with DojoGameOver and IslandGameOver, are switched as
    /// a group by SelectedBackground. Value 0 shows both castle parts, 1 the boat part, 5
    /// DojoGameOver and 6 IslandGameOver. Any other value leaves all five as they were.
    /// </summary>
    public GameObject ParteBarcoOpacidade;
    public GameObject ParteCasteloOpacidade;
    public GameObject ParteCasteloOpacidadeCorrente;
    public GameObject DojoGameOver;
    public GameObject IslandGameOver;
    public GameObject ScoreMenu;
    public GameObject MoneyMenu;
    public GameObject ThemeUnlocked;
    public GameObject NewRecord;

    [Header("Score")]
    public Text CoinsGameOver;
    public Text CoinsStore;
    public Text CountdownTimer;
    public Text CountdownTimerUnpause;
    public Text CoinsBonus;
    /// <summary>
    /// ScoreMesh is rewritten every frame by Update, while MaxScoreMesh changes only in
    /// UpdateHighscore.
    /// </summary>
    public TextMesh ScoreMesh;
    public TextMesh MaxScoreMesh;
    public Animator ScoreBaloon;

    [Header("Timer")]
    public Slider TimerSlider;
    /// <summary>
    /// BlinkTimerImage and BackTimerColorRed change only the alpha of this fill, never its colour
    /// channels.
    /// </summary>
    public Image TimerFill;

    [Header("Buttons")]
    public Button bonusDiamondsButton;
    public Button countdownButton;
    /// <summary>
    /// Switches between normalMaterial and grayScaleMaterial in step with the bonus button's
    /// interactable state.
    /// </summary>
    public Image imgBonus;

    public Image musicButton;
    /// <summary>
    /// UpdateMusicButton chooses between these sprites from the current AudioListener volume.
    /// </summary>
    public Sprite musicOn, musicOff;

    public Material normalMaterial, grayScaleMaterial;

    public GameObject CharacterLeftButton;
    public GameObject CharacterRightButton;
    public GameObject BackgroundLeftButton;
    public GameObject BackgroundRightButton;
    public Button PlayButton;
    public Button StoreButton;

    public Button BuyButtonObj;

    [Header("Others")]

    public Animation winDiamond;

    /// <summary>
    /// Continue sets this to true when it starts an ad. While it is true, UpdateTimer plays no
    /// countdown tick; ShowCountdown, ShowCountdownUnpause and a skipped or failed ad clear it.
    /// </summary>
    bool stopCountdown;
    
    public Animator UnlockBackgroundAnimation;

    [Header("Tutorial")]
    public GameObject TutorialRight;
    public GameObject TutorialLeft;
    public Image imgTutorialRight;
    public Image imgTutorialLeft;
    /// <summary>
    /// headEnemies is indexed by SelectedBackground and headCharacters by SelectedCharacter. Each
    /// array needs an entry for every stored id, or UpdateTutorialHeads throws
    /// IndexOutOfRangeException.
    /// </summary>
    public Sprite[] headCharacters, headEnemies;

    [Header("Credits")]
    public GameObject Credits;
    public GameObject creditsButton;
    public GameObject creditsBackButton;

    [Header("Labels")]
    public Text CharacterPrice;
    public Text BackgroundName;
    public Text BackgroundUnlockText;

    void Start()
    {
        // Instance is set before anything else here, so the calls below and any later script can
        // already reach this controller.
        Instance = this;
        // Shows "TOP" and 0 on a first run, because PlayerPrefs.GetInt returns 0 when MaxScore was
        // never saved.
        UpdateHighscore();
        UpdateMusicButton();
        Analytics.instance.LogScreen ("Main Menu");
    }

    void Update()
    {
        ScoreMesh.text = GameManager.Instance.Score.ToString();
        // Reads the saved total every frame, so a change from the store or a reward shows up on
        // the next frame without an explicit refresh.
        CoinsStore.text = PlayerPrefs.GetInt("TotalDiamonds").ToString();
        // Only the first touch is considered. A touch reports Began on a single frame, so one tap
        // produces one LeftButton or RightButton call.
        if (Input.touchCount > 0) {
            var finger = Input.GetTouch(0);
			int fingerID = finger.fingerId;
			// The half-screen test below is the body of this if. It runs only for a touch that has
			// just begun and is not over a UI element, so tapping an on-screen button doesn't also
			// count as a move.
			if (finger.phase == TouchPhase.Began && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject (fingerID))
			if (finger.position.x < Screen.width/2) {
				LeftButton ();
			} else {
				RightButton ();
			}
        }
    }

    /// <summary>
    /// Does not bring the main menu back; the caller decides which panel comes next.
    /// </summary>
    public void HideStoreScreen()
    {
        this.StoreMenu.gameObject.SetActive(false);
        this.HighscoreMenu.gameObject.SetActive(false);
    }

    public void ShowStoreScreen()
    {
        this.StoreMenu.gameObject.SetActive(true);
        this.HighscoreMenu.gameObject.SetActive(true);
        this.MainMenu.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns off all five overlay pieces whatever the background. The hints come back only while
    /// the score is below 3, the only scores for which UpdateTutorial shows one; ShowPauseScreen
    /// had hidden both.
    /// </summary>
    public void HidePauseScreen()
    {
        this.PauseMenu.gameObject.SetActive(false);
        this.Opacity.SetActive(false);
        this.ParteCasteloOpacidade.SetActiveRecursively(false);
        this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
        this.ParteBarcoOpacidade.SetActiveRecursively(false);
        this.DojoGameOver.SetActiveRecursively(false);
        this.IslandGameOver.SetActiveRecursively(false);

        if (GameManager.Instance.Score < 3)
        {
            this.UpdateTutorial();
        }
    }

    /// <summary>
    /// Hides both tutorial hints so they don't show over the pause panel.
    /// </summary>
    public void ShowPauseScreen()
    {
        this.PauseMenu.gameObject.SetActive(true);
        this.Opacity.SetActive(true);

        this.TutorialLeft.SetActive(false);
        this.TutorialRight.SetActive(false);

        // Backgrounds other than 0, 1, 5 and 6 get only the pause panel and Opacity, with the
        // overlay pieces left as they were.
        if (PlayerPrefs.GetInt("SelectedBackground") == 0)
        {
            this.ParteCasteloOpacidade.SetActiveRecursively(true);
            this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(true);
            this.ParteBarcoOpacidade.SetActiveRecursively(false);
            this.DojoGameOver.SetActiveRecursively(false);
            this.IslandGameOver.SetActiveRecursively(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 1)
        {
            this.ParteCasteloOpacidade.SetActiveRecursively(false);
            this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
            this.ParteBarcoOpacidade.SetActiveRecursively(true);
            this.DojoGameOver.SetActiveRecursively(false);
            this.IslandGameOver.SetActiveRecursively(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 5)
        {
            this.ParteCasteloOpacidade.SetActiveRecursively(false);
            this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
            this.ParteBarcoOpacidade.SetActiveRecursively(false);
            this.DojoGameOver.SetActiveRecursively(true);
            this.IslandGameOver.SetActiveRecursively(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 6)
        {
            this.ParteCasteloOpacidade.SetActiveRecursively(false);
            this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
            this.ParteBarcoOpacidade.SetActiveRecursively(false);
            this.DojoGameOver.SetActiveRecursively(false);
            this.IslandGameOver.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Uses the same background-to-overlay switch as ShowPauseScreen, then shows the normal money
    /// panel rather than the bonus one.
    /// </summary>
    public void ShowGameOver()
    {
        this.CountdownMenu.SetActive(false);
        this.GameOverMenu.SetActive(true);
        this.Opacity.SetActive(true);
        if (PlayerPrefs.GetInt("SelectedBackground") == 0)
        {
            this.ParteCasteloOpacidade.SetActiveRecursively(true);
            this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(true);
            this.ParteBarcoOpacidade.SetActiveRecursively(false);
            this.DojoGameOver.SetActiveRecursively(false);
            this.IslandGameOver.SetActiveRecursively(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 1)
        {
            this.ParteCasteloOpacidade.SetActiveRecursively(false);
            this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
            this.ParteBarcoOpacidade.SetActiveRecursively(true);
            this.DojoGameOver.SetActiveRecursively(false);
            this.IslandGameOver.SetActiveRecursively(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 5)
        {
            this.ParteCasteloOpacidade.SetActiveRecursively(false);
            this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
            this.ParteBarcoOpacidade.SetActiveRecursively(false);
            this.DojoGameOver.SetActiveRecursively(true);
            this.IslandGameOver.SetActiveRecursively(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 6)
        {
            this.ParteCasteloOpacidade.SetActiveRecursively(false);
            this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
            this.ParteBarcoOpacidade.SetActiveRecursively(false);
            this.DojoGameOver.SetActiveRecursively(false);
            this.IslandGameOver.SetActiveRecursively(true);
        }

        this.MoneyMenu.SetActive(true);
        this.MoneyBonusMenu.SetActive(false);

        // The character sprite, the score sprite and the score text are raised to sorting order 4.
        // StartGame, OpenStoreGameOver and ShowMainMenu put the character back to 0.
        SpriteRenderer charaSpriteRend = StoreController.instance.characterTopo.GetComponent<SpriteRenderer>();
        if(charaSpriteRend != null)
        {
            charaSpriteRend.sortingOrder = 4;
        }

        SpriteRenderer scoreSpriteRend = ScoreMenu.GetComponent<SpriteRenderer>();
        if (scoreSpriteRend != null)
        {
            scoreSpriteRend.sortingOrder = 4;
        }
        // ScoreMenu must have at least one child, because GetChild(0) throws otherwise. The null
        // check only covers a child that lacks a MeshRenderer.
        MeshRenderer scoreTextSpriteRend = ScoreMenu.transform.GetChild(0).GetComponent<MeshRenderer>();
        if (scoreTextSpriteRend != null)
        {
            scoreTextSpriteRend.sortingOrder = 4;
        }
        // Both conditions must hold to enable the bonus. For example, a score of 9 with an ad
        // ready still leaves the button grey and inactive, and a score of 50 with no ad ready does
        // the same.
        if (!AdsController.instance.IsReady() || GameManager.Instance.Score < 10)
        {
            this.bonusDiamondsButton.interactable = false;
            this.bonusDiamondsButton.animator.SetTrigger("Idle");
            this.imgBonus.material = grayScaleMaterial;
        }
        else
        {
            this.bonusDiamondsButton.interactable = true;
            this.bonusDiamondsButton.animator.SetTrigger("Normal");
            this.imgBonus.material = normalMaterial;
        }
    }

    /// <summary>
    /// Raises the same three renderers to order 4 as ShowGameOver, then swaps the gameplay UI for
    /// the countdown panel and background overlay.
    /// </summary>
    public void ShowCountdown()
    {
        SpriteRenderer charaSpriteRend = StoreController.instance.characterTopo.GetComponent<SpriteRenderer>();
        if (charaSpriteRend != null)
        {
            charaSpriteRend.sortingOrder = 4;
        }

        SpriteRenderer scoreSpriteRend = ScoreMenu.GetComponent<SpriteRenderer>();
        if (scoreSpriteRend != null)
        {
            scoreSpriteRend.sortingOrder = 4;
        }
        MeshRenderer scoreTextSpriteRend = ScoreMenu.transform.GetChild(0).GetComponent<MeshRenderer>();
        if (scoreTextSpriteRend != null)
        {
            scoreTextSpriteRend.sortingOrder = 4;
        }

        // Cleared here so that UpdateTimer plays the countdown tick again after Continue had muted
        // it.
        this.stopCountdown = false;
        this.Gameplay.SetActive(false);
        this.CountdownMenu.SetActive(true);
        this.Opacity.SetActive(true);
        if (PlayerPrefs.GetInt("SelectedBackground") == 0)
        {
            this.ParteCasteloOpacidade.SetActiveRecursively(true);
            this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(true);
            this.ParteBarcoOpacidade.SetActiveRecursively(false);
            this.DojoGameOver.SetActiveRecursively(false);
            this.IslandGameOver.SetActiveRecursively(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 1)
        {
            this.ParteCasteloOpacidade.SetActiveRecursively(false);
            this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
            this.ParteBarcoOpacidade.SetActiveRecursively(true);
            this.DojoGameOver.SetActiveRecursively(false);
            this.IslandGameOver.SetActiveRecursively(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 5)
        {
            this.ParteCasteloOpacidade.SetActiveRecursively(false);
            this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
            this.ParteBarcoOpacidade.SetActiveRecursively(false);
            this.DojoGameOver.SetActiveRecursively(true);
            this.IslandGameOver.SetActiveRecursively(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 6)
        {
            this.ParteCasteloOpacidade.SetActiveRecursively(false);
            this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
            this.ParteBarcoOpacidade.SetActiveRecursively(false);
            this.DojoGameOver.SetActiveRecursively(false);
            this.IslandGameOver.SetActiveRecursively(true);
        }
        this.StoreMenu.SetActive(false);
        this.PauseMenu.SetActive(false);
    }

    /// <summary>
    /// Shows ScoreMenu as well as Gameplay, because ShowMainMenu leaves ScoreMenu hidden.
    /// </summary>
    public void HideCountdown()
    {
        this.CountdownMenu.SetActive(false);
        this.Opacity.SetActive(false);
        this.ParteCasteloOpacidade.SetActiveRecursively(false);
        this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
        this.ParteBarcoOpacidade.SetActiveRecursively(false);
        this.DojoGameOver.SetActiveRecursively(false);
        this.IslandGameOver.SetActiveRecursively(false);
        this.Gameplay.SetActive(true);
        this.ScoreMenu.SetActive(true);
        
    }

    public void StartGame()
    {
        Analytics.instance.LogScreen ("Gameplay");
        // characterNames and backgroundNames are indexed by the saved ids, so each array must
        // cover every id a player can select.
        Analytics.instance.LogEvent ("Selected Character", StoreController.instance.characterNames [PlayerPrefs.GetInt ("SelectedCharacter")], "Selected Character", 1);
        Analytics.instance.LogEvent ("Selected Background", StoreController.instance.backgroundNames [PlayerPrefs.GetInt ("SelectedBackground")], "Selected Background", 1);
        // The menu character goes back to sorting order 0 before play begins.
        SpriteRenderer charaSpriteRend = StoreController.instance.characterTopo.GetComponent<SpriteRenderer>();
        if (charaSpriteRend != null)
        {
            charaSpriteRend.sortingOrder = 0;
        }

        // Everything below runs after GameManager.StartGame, so UpdateTutorial reads the score as
        // GameManager leaves it. A score of 0 shows the right-hand hint.
        GameManager.Instance.StartGame();
        this.bonusDiamondsButton.gameObject.SetActive(true);
        // Re-enables the bonus button and the countdown button that an earlier game over may have
        // hidden or disabled.
        this.bonusDiamondsButton.interactable = true;
        this.countdownButton.interactable = true;
        this.Opacity.SetActive(false);
        this.ParteBarcoOpacidade.SetActive(false);
        this.ParteCasteloOpacidade.SetActive(false);
        this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
        this.DojoGameOver.SetActiveRecursively(false);
        this.IslandGameOver.SetActiveRecursively(false);
        this.ThemeUnlocked.SetActive(false);
        this.HighscoreMenu.SetActive(false);

        this.UpdateTutorial();
        this.UpdateTutorialHeads();
        ShowNewRecord(false);

        GameManager.Instance.PlayCameraAnimation(true);
        AudioManager.instance.PlaySoundEffectString("ButtonPress");

        this.ScoreMenu.SetActive(true);
        this.MainMenu.SetActive(false);
        
        this.Gameplay.SetActive(true);
        
        this.HighscoreMenu.SetActive(false);
        this.Credits.SetActive(false);
        this.CreditsButton.SetActive(false);
        // Stays disabled during play; ShowCredits and ShowMainMenu turn it back on.
        StoreController.instance.character.enabled = false;
    }

    public void Pause()
    {
        GameManager.Instance.Pause();
    }

    public void Resume()
    {
        GameManager.Instance.Resume();
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    /// <summary>
    /// Starts the continue ad and then sets stopCountdown, so UpdateTimer ticks stay silent until
    /// ShowCountdown or ShowCountdownUnpause clears it.
    /// </summary>
    public void Continue()
    {
        // Rounds the score down to a multiple of 5 for the analytics label. A score of 23 gives 23
        // - 3 = 20, and a score of 25 stays 25.
        int roundedScore = GameManager.Instance.Score - (GameManager.Instance.Score % 5);
        Analytics.instance.LogEvent ("Ads", "Continue", roundedScore.ToString(), 1);
        AdsController.instance.ShowUnityAds(true);
        stopCountdown = true;
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    /// <summary>
    /// Logs the same rounded score as Continue, then ends the run through GameManager.GameOver.
    /// </summary>
    public void Skip()
    {
        int roundedScore = GameManager.Instance.Score - (GameManager.Instance.Score % 5);
        Analytics.instance.LogEvent ("Ads", "Skip", roundedScore.ToString(), 1);
        GameManager.Instance.GameOver();
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    /// <summary>
    /// Unlike Continue, this leaves stopCountdown untouched, plays no button sound and passes false
    /// to ShowUnityAds.
    /// </summary>
    public void MoreDiamonds()
    {
        AdsController.instance.ShowUnityAds(false);
    }

    /// <summary>
    /// Taps during the countdown, pause, game over or menus are ignored. Update calls this as well
    /// as the UI button.
    /// </summary>
    public void RightButton()
    {
        if (GameManager.Instance.State != GameState.InGame)
            return;
        QueueController.Instance.RightTouch();
    }

    public void LeftButton()
    {
        if (GameManager.Instance.State != GameState.InGame)
            return;
        QueueController.Instance.LeftTouch();
    }

    /// <summary>
    /// The order is GameManager first, then the queue is cleared, then StoreController enters the
    /// store. The overlays are hidden and the character is reset to sorting order 0. The store
    /// panels themselves are not switched on here, unlike in EnterStore.
    /// </summary>
    public void OpenStoreGameOver()
    {
        GameManager.Instance.EnterStore();
        QueueController.Instance.CleanQueue();
        StoreController.instance.EnterStore();
        this.Opacity.SetActive(false);
        this.ParteBarcoOpacidade.SetActive(false);
        this.ParteCasteloOpacidade.SetActive(false);
        this.ParteCasteloOpacidadeCorrente.SetActiveRecursively(false);
        this.DojoGameOver.SetActiveRecursively(false);
        this.IslandGameOver.SetActiveRecursively(false);

        SpriteRenderer charaSpriteRend = StoreController.instance.characterTopo.GetComponent<SpriteRenderer>();
        if (charaSpriteRend != null)
        {
            charaSpriteRend.sortingOrder = 0;
        }

        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    /// <summary>
    /// The tick sounds only when the number shown changes and ticks are not muted. Calls with 3, 3,
    /// 3 then 2 give one sound on the switch to 2, plus one for the first 3 if the label showed
    /// something else before.
    /// </summary>
    public void UpdateTimer(int time)
    {
        if (time.ToString() != CountdownTimer.text && !stopCountdown)
            AudioManager.instance.PlaySoundEffect(SoundEffects.Countdown);
        // Both labels are always written with the same value; only CountdownTimer is used for the
        // comparison.
        CountdownTimer.text = time.ToString();
        CountdownTimerUnpause.text = time.ToString();
    }

    /// <summary>
    /// Swaps the plain money panel for the bonus one and removes the button, so the bonus can't be
    /// claimed twice in one game over.
    /// </summary>
    public void DeactivateBonusDiamondsButton()
    {
        this.MoneyMenu.SetActive(false);
        this.MoneyBonusMenu.SetActive(true);
        this.bonusDiamondsButton.gameObject.SetActive(false);
    }

    public void UpdateHighscore()
    {
        // For example, a stored MaxScore of 42 shows as "TOP" with 42 on the next line.
        MaxScoreMesh.text = "TOP\n" + PlayerPrefs.GetInt("MaxScore").ToString();
    }

    public void UpdateMatchDiamonds(int diamonds)
    {
        // The same count goes to both the game-over label and the bonus label.
        CoinsGameOver.text = diamonds.ToString();
        CoinsBonus.text = diamonds.ToString();
    }

    public void NewThemeUnlocked()
    {
        this.ThemeUnlocked.SetActive(true);
    }

    public void HideGamePlay()
    {
        this.Gameplay.SetActive(false);
    }

    public void ShowGamePlay()
    {
        this.Gameplay.SetActive(true);
    }

    /// <summary>
    /// Clears stopCountdown whether the panel is being shown or hidden.
    /// </summary>
    public void ShowCountdownUnpause(bool show)
    {
        this.CountdownUnpause.SetActive(show);
        this.stopCountdown = false;
    }

    public void WinDiamond()
    {
        this.winDiamond.Play();
        AudioManager.instance.PlaySoundEffect(SoundEffects.BonusDiamonds);
    }

    public void UpdateMusicButton()
    {
        // Any volume above 0 counts as on; only exactly 0 shows the off sprite.
        if (AudioListener.volume > 0)
        {
            musicButton.sprite = musicOn;
        }
        else
        {
            musicButton.sprite = musicOff;
        }
    }

    public void ShowTutorial(bool show)
    {
        // Showing goes through UpdateTutorial, so no hint appears unless the score is 0, 1 or 2.
        if (show)
        {
            this.UpdateTutorial();
        }
        else
        {
            this.TutorialLeft.SetActive(false);
            this.TutorialRight.SetActive(false);
        }
    }

    //TUTORIAL
    public void UpdateTutorial()
    {
        // Score 0 points to the right, 1 to the left and 2 to the right again. Any other score,
        // negative ones included, hides both hints.
        switch (GameManager.Instance.Score)
        {
            case 0:
                this.TutorialLeft.SetActive(false);
                this.TutorialRight.SetActive(true);
                break;
            case 1:
                this.TutorialLeft.SetActive(true);
                this.TutorialRight.SetActive(false);
                break;
            case 2:
                this.TutorialLeft.SetActive(false);
                this.TutorialRight.SetActive(true);
                break;
            default:
                this.TutorialLeft.SetActive(false);
                this.TutorialRight.SetActive(false);
                break;
        }
    }

    public void UpdateTutorialHeads()
    {
        // Both ids default to 0 when never saved, which picks the first head in each array.
        int backgroundId = PlayerPrefs.GetInt("SelectedBackground");
        int characterId = PlayerPrefs.GetInt("SelectedCharacter");
        imgTutorialLeft.sprite = headEnemies[backgroundId];
        imgTutorialRight.sprite = headCharacters[characterId];
    }

    public void ShowNewRecord(bool show)
    {
        this.NewRecord.SetActive(show);
    }

    /// <summary>
    /// The character is re-enabled whether credits open or close.
    /// </summary>
    public void ShowCredits(bool show)
    {
        this.Credits.SetActive(show);

        CameraManager.instance.ShowCredits(show);
        StoreController.instance.character.enabled = true;
        if (show)
        {
            // Cancels a ShowMainMenu still pending from closing the credits, so reopening them
            // within a second doesn't pop the main menu over them.
            CancelInvoke("ShowMainMenu");
            Analytics.instance.LogScreen("Credits");
            this.creditsButton.SetActive(false);
            this.creditsBackButton.SetActive(true);
            this.MainMenu.SetActive(false);
            GameManager.Instance.Credits();
            
        }
        else
        {
            Analytics.instance.LogScreen("Main Menu");
            this.creditsButton.SetActive(true);
            this.creditsBackButton.SetActive(false);
            // The main menu panel appears one second later, while GameManager switches state at
            // once. The method is found by its name string, so renaming ShowMainMenu stops this
            // call from working.
            Invoke("ShowMainMenu", 1);
            GameManager.Instance.MainMenu();
        }

        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    /// <summary>
    /// Resets every panel to the menu layout, restores the store button, and calls
    /// VerifyPlayableCharacterAndBackground last, after GameManager and the camera are back in menu
    /// mode.
    /// </summary>
    public void ShowMainMenu()
    {
        this.MainMenu.SetActive(true);
        this.StoreMenu.SetActive(false);
        this.PauseMenu.SetActive(false);
        this.GameOverMenu.SetActive(false);
        this.CountdownMenu.SetActive(false);
        this.HighscoreMenu.SetActive(true);
        this.MoneyBonusMenu.SetActive(false);
        this.CreditsButton.SetActive(true);
        this.Opacity.SetActive(false);
        this.ScoreMenu.SetActive(false);
        this.ParteBarcoOpacidade.SetActive(false);
        this.ParteCasteloOpacidade.SetActive(false);
        this.ParteCasteloOpacidadeCorrente.SetActive(false);
        this.DojoGameOver.SetActive(false);
        this.IslandGameOver.SetActive(false);

        SpriteRenderer charaSpriteRend = StoreController.instance.characterTopo.GetComponent<SpriteRenderer>();
        if (charaSpriteRend != null)
        {
            charaSpriteRend.sortingOrder = 0;
        }

        this.StoreButton.interactable = true;
        this.StoreButton.GetComponent<Image>().material = normalMaterial;
        GameManager.Instance.MainMenu();
        CameraManager.instance.ShowCredits(false);
        StoreController.instance.character.enabled = true;
        StoreController.instance.VerifyPlayableCharacterAndBackground();
    }

    public void BlinkTimerImage()
    {
        // The fill goes invisible by setting its alpha to 0 while keeping its colour, and
        // BackTimerColorRed brings it back after 0.1 seconds.
        TimerFill.color = new Color(TimerFill.color.r, TimerFill.color.g, TimerFill.color.b, 0);
        Invoke("BackTimerColorRed", 0.1f);
    }

    public void BackTimerColorRed()
    {
        // Restores full alpha with the fill's current colour channels.
        TimerFill.color = new Color(TimerFill.color.r, TimerFill.color.g, TimerFill.color.b, 1);
    }

    public void RunUnlockBackgroundAnimation()
    {
        UnlockBackgroundAnimation.SetTrigger("Unlock");
    }

    public void ChangeCharacter(bool next)
    {
        StoreController.instance.ChangeCharacter(next);
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    public void ChangeBackground(bool next)
    {
        StoreController.instance.ChangeBackground(next);
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    /// <summary>
    /// StoreController enters the store and the camera animation starts before the panels are
    /// switched; GameManager.EnterStore runs last.
    /// </summary>
    public void EnterStore()
    {
        StoreController.instance.EnterStore();
        GameManager.Instance.PlayCameraAnimation(true);
        AudioManager.instance.PlaySoundEffectString("ButtonPress");

        this.StoreMenu.SetActive(true);
        this.MainMenu.SetActive(false);
        this.PauseMenu.SetActive(false);
        this.GameOverMenu.SetActive(false);
        this.CountdownMenu.SetActive(false);
        this.HighscoreMenu.SetActive(false);
        this.MoneyBonusMenu.SetActive(false);
        this.CreditsButton.SetActive(false);

        GameManager.Instance.EnterStore();
    }

    public void ShowLeaderboard()
    {
        SocialController.instance.ShowLeaderboard();
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    public void Play()
    {
        StoreController.instance.Play();
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    /// <summary>
    /// Restarts through StartGame, so every reset StartGame performs applies to a retry as well.
    /// </summary>
    public void Retry()
    {
        StartGame();
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    public void SwitchAudio()
    {
      AudioManager.instance.SwitchAudio ();
    }

    public void BuyCharacter()
    {
        StoreController.instance.BuyCharacter();
    }

    public void AnimScoreText()
    {
        // Looks for an Animator on the ScoreMesh object itself, not the ScoreBaloon field, and
        // does nothing if there is none.
        Animator baloonAnim = ScoreMesh.gameObject.GetComponent<Animator>();
        if (baloonAnim != null) {
            baloonAnim.SetTrigger("Anim");
        }
    }

}
