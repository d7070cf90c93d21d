/*
 * Drives the store screen where the player browses characters and background themes by index.
 * Ownership and unlock flags live in PlayerPrefs under "Character", "BackgroundUnlocked" and
 * "BackgroundToUnlock" keys plus the index. Every change of selCharacter or selBackground is
 * followed by refreshing sprites, materials, arrow buttons and the play button, so the UI always
 * reflects those two indices. Themes reached by score or score streaks are first marked pending by
 * UnlockBackgrounds. UpdateBackgroundInfo turns a pending mark into an unlock, with an animation,
 * when that theme is shown. Locked items are drawn with the grayscale material and cannot be
 * played.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StoreController: MonoBehaviour
{
	public static StoreController instance;

	[Header("Store UI")]
	public Animator BuyAnimator;
	public SpriteRenderer character;
	public SpriteRenderer characterTopo;
	public SpriteRenderer BackGroundPart;

	public GameObject castleTower;
	public GameObject castleChains;
	public GameObject shipGrade;
	public GameObject barRope;
	public GameObject dojoObjects;
	public GameObject islandObjects;
	public GameObject spaceObjects;
	public GameObject skyClouds;
	public GameObject barObjetcs;
	public GameObject barTrash;

	[Header("Store Elements")]
	public Sprite[] characters;
	public Sprite[] backgrounds;
	public Sprite[] backgroundParts;
	public int[] characterPrices;
    public string[] characterIds;
	public string[] backgroundNames;
	/// <summary>
	/// The ScoreToNextTheme and UnlockThemeAchievements loops walk this array as ascending
	/// thresholds.
	/// </summary>
	public int[] backgroundUnlockPoints;
	public string[] backgroundUnlockTexts;
	public string[] backgroundEnemies;

	public Material normalMaterial;
	public Material grayScaleMaterial;


	private int selCharacter = 0;
	private int selBackground = 0;

	/// <summary>
	/// Last selection known to be unlocked. VerifyPlayableCharacterAndBackground falls back to it.
	/// </summary>
	private int lastPlayableCharacter = 0;
	private int lastPlayableBackground = 0;
	public string[] characterNames;
	public Animator WaterSquirt;

	void Start()
	{
		if(instance == null){
			instance = this;
		}

		// Forces index 0 of both lists to be unlocked, so a playable fallback always exists.
		PlayerPrefs.SetInt("Character0", 1);
		PlayerPrefs.SetInt("BackgroundUnlocked0", 1);
		selCharacter = PlayerPrefs.GetInt("SelectedCharacter");
		selBackground = PlayerPrefs.GetInt("SelectedBackground");
		// A saved selection is adopted as the fallback only if it is still unlocked; otherwise the
		// fallback stays 0.
		if (PlayerPrefs.GetInt("Character" + selCharacter.ToString()) > 0) {
			lastPlayableCharacter = selCharacter;
			
		}

		if (PlayerPrefs.GetInt("BackgroundUnlocked" + selBackground.ToString()) > 0) {
			lastPlayableBackground = selBackground;
		}

		StartCoroutine(WaitForUIInitialize());

		UnlockBackgroundsFirstTime();
	}

	/// <summary>
	/// Waits a frame at a time, starting a fresh coroutine each retry, until UIController.Instance
	/// exists; the refresh methods below dereference it.
	/// </summary>
	IEnumerator WaitForUIInitialize()
	{
		yield return new WaitForEndOfFrame();
		if(UIController.Instance == null){
			StartCoroutine(WaitForUIInitialize());
		}else{
			CheckCharacterButtons();
			CheckBackgroundButtons();
			UpdateCharacterInfo();
			UpdateBackgroundInfo();
			UpdatePlayButton();
		}
	}

	public void EnterStore()
	{
		UIController ui = UIController.Instance;
		// Snapshots the current selection so that browsing onto a locked item can later be
		// reverted.
		lastPlayableBackground = selBackground;
		lastPlayableCharacter = selCharacter;
		Analytics.instance.LogScreen("Store");
		character.enabled = true;
		ui.StoreButton.interactable = false;
		ui.StoreButton.GetComponent<Image>().material = grayScaleMaterial;
		CheckCharacterButtons();
		CheckBackgroundButtons();
		UpdateCharacterInfo();
		UpdateBackgroundInfo();
		UpdatePlayButton();
	}

	/// <summary>
	/// The index is kept in range only by CheckCharacterButtons hiding the arrow at each end.
	/// </summary>
	public void ChangeCharacter (bool next)
	{
		if(next){
			selCharacter++;
		}else{
			selCharacter--;
		}

		UpdateCharacterInfo();
		CheckCharacterButtons();
		UpdatePlayButton();
    }

	public void VerifyPlayableCharacterAndBackground()
	{
		// Restores the last unlocked pair and redraws both panels.
		selCharacter = lastPlayableCharacter;
		selBackground = lastPlayableBackground;

		UpdateBackgroundInfo();
		CheckBackgroundButtons();
		UpdatePlayButton();

		UpdateCharacterInfo();
		CheckCharacterButtons();
		UpdatePlayButton();
	}

	public void ChangeBackground (bool next)
	{
		if(next){
			selBackground++;
		}else{
			selBackground--;
		}
		
		UpdateBackgroundInfo();
		CheckBackgroundButtons();
		UpdatePlayButton();
	}

	void CheckCharacterButtons()
	{
		UIController ui = UIController.Instance;

		// The upper bound is checked first. With 4 characters, index 3 hides the right arrow, 0
		// hides the left, and 1 or 2 shows both.
		if(selCharacter >= characters.Length - 1){
			ui.CharacterRightButton.SetActive(false);
			ui.CharacterLeftButton.SetActive(true);
		}else if(selCharacter <= 0){
			ui.CharacterLeftButton.SetActive(false);
			ui.CharacterRightButton.SetActive(true);
		}else{
			ui.CharacterRightButton.SetActive(true);
			ui.CharacterLeftButton.SetActive(true);
		}
	}

	void CheckBackgroundButtons()
	{
		UIController ui = UIController.Instance;


		if(selBackground >= backgrounds.Length - 1)
        {	
			ui.BackgroundRightButton.SetActive(false);
			ui.BackgroundLeftButton.SetActive(true);
		}
		else if(selBackground <= 0)
        {
			ui.BackgroundLeftButton.SetActive(false);
			ui.BackgroundRightButton.SetActive(true);
		}
		else{
			ui.BackgroundRightButton.SetActive(true);
			ui.BackgroundLeftButton.SetActive(true);
		}
	}

	void UpdateCharacterInfo()
	{
		UIController ui = UIController.Instance;

		character.sprite = characters[selCharacter];
		characterTopo.sprite = characters[selCharacter];
		ui.CharacterPrice.text = characterPrices[selCharacter].ToString();

        Debug.Log("CHARACTER ID: " + characterIds[selCharacter]);

        // Greys out the buy button when unaffordable: price 300 with 250 diamonds makes it
        // non-interactive.
        if(characterPrices[selCharacter] > PlayerPrefs.GetInt("TotalDiamonds")){
			ui.BuyButtonObj.interactable = false;
			ui.BuyButtonObj.gameObject.GetComponent<Image>().material = grayScaleMaterial;
		}else{
			ui.BuyButtonObj.interactable = true;
			ui.BuyButtonObj.gameObject.GetComponent<Image>().material = normalMaterial;
		}

		// An owned character hides the buy button altogether; otherwise it is drawn grayscale and
		// the button shown.
		if(PlayerPrefs.GetInt("Character" + selCharacter.ToString()) > 0){
			character.material = normalMaterial;
			characterTopo.material = normalMaterial;
			UIController.Instance.BuyButtonObj.gameObject.SetActive(false);
		}else{
			Debug.Log("Character Not Unlocked");
			character.material = grayScaleMaterial;
			characterTopo.material = grayScaleMaterial;
			UIController.Instance.BuyButtonObj.gameObject.SetActive(true);
		}
	}

	public void BuyCharacter()
	{
		Debug.Log("Buy Character: " + selCharacter + " - " + characterNames.Length);
		Analytics.instance.LogEvent("Buy Character", characterNames[selCharacter], "Buy Character", 1);

		// No balance check here. It relies on UpdateCharacterInfo having disabled the button when
		// the price exceeds the total.
		int diamonds = PlayerPrefs.GetInt("TotalDiamonds");
		diamonds -= characterPrices[selCharacter];
		PlayerPrefs.SetInt("TotalDiamonds", diamonds);

		AudioManager.instance.PlaySoundEffect(SoundEffects.BuyButton);

		PlayerPrefs.SetInt("Character" + selCharacter.ToString(), 1);

		UpdateCharacterInfo();
		UpdatePlayButton();

		SocialController.instance.UnlockCharacterAchievement(selCharacter);
		SocialController.instance.VerifyCollectorsAchievements();
		BuyAnimator.SetTrigger("Buy");
	}

    void UpdateBackgroundInfo()
    {
        UIController ui = UIController.Instance;

        // Scene props by index: 0 castle, 1 ship, 2 bar, 4 space (which hides BackGroundPart), 5
        // dojo, 6 island. Clouds show for 0, 1, 3 and 6.
        if (selBackground > 0)
        {
            castleTower.SetActive(false);
            castleChains.SetActive(false);
        }
        else
        {
            castleTower.SetActive(true);
            castleChains.SetActive(true);
        }

        if (selBackground == 1)
        {
            shipGrade.SetActive(true);
        }
        else
        {
            shipGrade.SetActive(false);
        }

        if (selBackground == 2)
        {
            barRope.SetActive(true);
        }
        else
        {
            barRope.SetActive(false);
        }

        if (selBackground == 4)
        {
            BackGroundPart.gameObject.SetActive(false);
            spaceObjects.SetActive(true);
        }
        else
        {
            BackGroundPart.gameObject.SetActive(true);
            spaceObjects.SetActive(false);
        }

        if (selBackground == 2)
        {
            barObjetcs.SetActive(true);
            barTrash.SetActive(true);
        }
        else
        {
            barObjetcs.SetActive(false);
            barTrash.SetActive(false);
        }

        if (selBackground == 5)
        {
            dojoObjects.SetActive(true);
        }
        else
        {
            dojoObjects.SetActive(false);
        }

        if (selBackground == 6)
        {
            islandObjects.SetActive(true);
        }
        else
        {
            islandObjects.SetActive(false);
        }

        if (selBackground == 1 || selBackground == 0 || selBackground == 3 || selBackground == 6)
        {
            skyClouds.SetActive(true);
        }
        else
        {
            skyClouds.SetActive(false);
        }

        QueueController.Instance.Renderer.sprite = backgrounds[selBackground];
		BackGroundPart.sprite = backgroundParts[selBackground];
		ui.BackgroundName.text = backgroundNames[selBackground];

		// An unlocked theme shows its enemy and normal materials on the background and on
		// whichever prop group belongs to the index.
		if(PlayerPrefs.GetInt("BackgroundUnlocked" + selBackground.ToString()) > 0){
			
			ui.BackgroundUnlockText.text = "ENEMY: " + backgroundEnemies[selBackground];

			QueueController.Instance.Renderer.material = normalMaterial;
			BackGroundPart.material = normalMaterial;

			if(selBackground == 2){
				SpriteRenderer[] barObjetcsSprites = barObjetcs.transform.GetComponentsInChildren<SpriteRenderer>();
				for (int x = 0; x < barObjetcsSprites.Length; x++)
				{
					barObjetcsSprites[x].material = normalMaterial;
				}
				SpriteRenderer barRopeSprite = barRope.GetComponent<SpriteRenderer>();
				barRopeSprite.material = normalMaterial;

			}else if(selBackground == 5){
				SpriteRenderer dojoObjectsSprite = dojoObjects.transform.GetChild(0).GetComponent<SpriteRenderer>();
				dojoObjectsSprite.material = normalMaterial;
			}else if(selBackground == 6){
                SpriteRenderer[] islandObjectsSprites = islandObjects.transform.GetComponentsInChildren<SpriteRenderer>();
                for (int y = 0; y < islandObjectsSprites.Length; y++)
                {
                    islandObjectsSprites[y].material = normalMaterial;
                }
            }
		}else{
			// Locked themes get a points message. Indices 5 and 6, which unlock by score streaks,
			// overwrite it with their text as written.
			ui.BackgroundUnlockText.text = backgroundUnlockTexts[selBackground] + " POINTS TO UNLOCK";

			QueueController.Instance.Renderer.material = grayScaleMaterial;
			BackGroundPart.material = grayScaleMaterial;

			if(selBackground == 2){
				SpriteRenderer[] barObjetcsSprites = barObjetcs.transform.GetComponentsInChildren<SpriteRenderer>();
				for (int x = 0; x < barObjetcsSprites.Length; x++)
				{
					barObjetcsSprites[x].material = grayScaleMaterial;
				}
				SpriteRenderer barRopeSprite = barRope.GetComponent<SpriteRenderer>();
				barRopeSprite.material = grayScaleMaterial;
			}else if(selBackground == 5){
				SpriteRenderer dojoObjectsSprite = dojoObjects.transform.GetChild(0).GetComponent<SpriteRenderer>();
				dojoObjectsSprite.material = grayScaleMaterial;
				ui.BackgroundUnlockText.text = backgroundUnlockTexts[selBackground];
			}else if(selBackground == 6){
				ui.BackgroundUnlockText.text = backgroundUnlockTexts[selBackground];
                SpriteRenderer[] islandObjectsSprites = islandObjects.transform.GetComponentsInChildren<SpriteRenderer>();
                for (int y = 0; y < islandObjectsSprites.Length; y++)
                {
                    islandObjectsSprites[y].material = grayScaleMaterial;
                }
            }

			// A pending unlock is converted on display. The flag is set here, and the redraw 1.5 s
			// later takes the unlocked branch above. BackgroundToUnlock stays set but is no longer
			// reached.
			if(PlayerPrefs.GetInt("BackgroundToUnlock" + selBackground.ToString()) > 0){
				UIController.Instance.RunUnlockBackgroundAnimation();
				PlayerPrefs.SetInt("BackgroundUnlocked" + selBackground.ToString(), 1);
				StartCoroutine(UpdateScreenAfterUnlock());
			}
		}
	}

	IEnumerator UpdateScreenAfterUnlock()
	{
		yield return new WaitForSeconds(1.5f);
		UpdateBackgroundInfo();
	}

	/// <summary>
	/// Returns the first threshold above the best score, or 0 once every threshold is met. With
	/// thresholds 0, 50, 100, a best of 75 returns 100.
	/// </summary>
	public int ScoreToNextTheme()
	{
		int bIndex = 0;
		int maxScore = PlayerPrefs.GetInt("MaxScore");

		while(maxScore >= backgroundUnlockPoints[bIndex]){
			if(bIndex < backgroundUnlockPoints.Length - 1){
				bIndex++;
			}else{
				return 0;
			}
		}
		return backgroundUnlockPoints[bIndex];
	}

	public void UnlockThemeAchievements(int score)
	{
		// Starts at 1, skipping the default theme. It reports every theme whose threshold the
		// score reaches and stops at the first higher one or the array's end.
		int bIndex = 1;
		while(score >= backgroundUnlockPoints[bIndex]){
			SocialController.instance.UnlockBackgroundAchievement(bIndex);
			Analytics.instance.LogEvent("Unlock Theme", backgroundNames[bIndex], "Player unlocked theme", 1);
			if(bIndex < backgroundUnlockPoints.Length - 1){
				bIndex++;
			}else{
				break;
			}
		}
	}

	void UpdatePlayButton()
	{
		// Play is allowed only when both the selected character and the selected background are
		// unlocked.
		if(PlayerPrefs.GetInt("Character" + selCharacter.ToString()) > 0 && PlayerPrefs.GetInt("BackgroundUnlocked" + selBackground.ToString()) > 0){
			UIController.Instance.PlayButton.interactable = true;
			UIController.Instance.PlayButton.animator.SetTrigger("Normal");
			UIController.Instance.PlayButton.GetComponent<Image>().material = normalMaterial;

		}else{
			UIController.Instance.PlayButton.interactable = false;
			UIController.Instance.PlayButton.animator.SetTrigger("Idle");
			UIController.Instance.PlayButton.GetComponent<Image>().material = grayScaleMaterial;
		}
	}

	public void Play()
	{
		// Cancels any pending Invoke calls on this component.
		CancelInvoke();
		Analytics.instance.LogScreen("Gameplay");
		// The character choice is saved only if owned. The background is saved only when the best
		// score meets its threshold; otherwise the stored previous choices stay.
		if(PlayerPrefs.GetInt("Character" + selCharacter.ToString()) > 0){
			PlayerPrefs.SetInt("SelectedCharacter", selCharacter);
			lastPlayableCharacter = selCharacter;
		}
		if (PlayerPrefs.GetInt("MaxScore") >= backgroundUnlockPoints[selBackground])
		{
			PlayerPrefs.SetInt("SelectedBackground", selBackground);
			lastPlayableBackground = selBackground;
		}
		character.enabled = false;
		UIController.Instance.StoreButton.interactable = true;
		UIController.Instance.StoreButton.GetComponent<Image>().material = normalMaterial;

		UIController.Instance.StartGame();
	}

	/// <summary>
	/// Covers indices 0 to 4 only. Themes whose threshold the stored best score already meets are
	/// marked unlocked directly, with no pending flag or animation.
	/// </summary>
	void UnlockBackgroundsFirstTime()
	{
		int maxScore = PlayerPrefs.GetInt("MaxScore");
		for (int i = 0; i < 5; i++)
		{
			if(backgroundUnlockPoints[i] <= maxScore){
				if(PlayerPrefs.GetInt("BackgroundUnlocked" + i.ToString()) <= 0){
					PlayerPrefs.SetInt("BackgroundUnlocked" + i.ToString(), 1);
				}
			}
		}
	}

	/// <summary>
	/// Called by GameManager after SaveScores, so LastScore1 is the round just finished. Themes
	/// reached here become pending rather than unlocked.
	/// </summary>
	public void UnlockBackgrounds(int newScore)
	{
		for (int i = 0; i < 5; i++)
		{
			if(backgroundUnlockPoints[i] <= newScore){
				if(PlayerPrefs.GetInt("BackgroundUnlocked" + i.ToString()) <= 0){
					PlayerPrefs.SetInt("BackgroundToUnlock" + i.ToString(), 1);
					UIController.Instance.NewThemeUnlocked();
					SocialController.instance.UnlockBackgroundAchievement(i);
				}
			}
		}
		int ls1 = PlayerPrefs.GetInt ("LastScore1");
		int ls2 = PlayerPrefs.GetInt ("LastScore2");
		int ls3 = PlayerPrefs.GetInt ("LastScore3");

		// Streak themes: 5 needs the last two scores at 150 or more, and 6 needs the last three at
		// 300 or more. Scores 320, 310, 305 qualify for both.
		if (ls1 >= 150) {
			if (ls2 >= 150) {

				if (PlayerPrefs.GetInt ("BackgroundUnlocked5") <= 0) {
					PlayerPrefs.SetInt ("BackgroundToUnlock5", 1);
					UIController.Instance.NewThemeUnlocked ();
					SocialController.instance.UnlockBackgroundAchievement (5);
				}

				if (ls1 >= 300) {
					if (ls2 >= 300 & ls3 >= 300) {
						if (PlayerPrefs.GetInt ("BackgroundUnlocked6") <= 0) {
							PlayerPrefs.SetInt ("BackgroundToUnlock6", 1);
							UIController.Instance.NewThemeUnlocked ();
							SocialController.instance.UnlockBackgroundAchievement (6);
						}
					}

				}
		
					
			}
		}
	}

    public void Squirt()
    {
        // Index 4, the space theme, has no case, so nothing plays for it.
        switch (selBackground)
        {
            case 0:
                    StartCoroutine(waitToSquirt());
                break;

            case 1:
                StartCoroutine(waitToSquirtDock());
                break;
            
            case 2:
                StartCoroutine(waitToShakeTrash());
                break;

            case 3:
                    StartCoroutine(waitToSquirt());
                break;

            case 5:
                StartCoroutine(waitToSquirt());
                break;

            case 6:
                StartCoroutine(waitToSquirt());
                break;
        }
    }

    IEnumerator waitToShakeTrash()
    {
        // The trash shake fires after 0.6 s; the squirt variants below wait 1 s.
        yield return new WaitForSeconds(0.6f);
        WaterSquirt.SetTrigger("Trash");
    }

    IEnumerator waitToSquirt()
    {
        yield return new WaitForSeconds(1f);
        WaterSquirt.SetTrigger("Squirt");
    }

    IEnumerator waitToSquirtDock()
    {
        yield return new WaitForSeconds(1f);
        WaterSquirt.SetTrigger("SquirtDock");
    }
}
