/*
 * Runs the queue of characters and monsters that the player sorts: a right touch lets the front
 * one in and a left touch turns it away, and a wrong pick starts the game-over sequence. Each
 * spawn places a prefab at Waypoints[0], sends it Initialize, moves the existing queue up with
 * JumpNext and enqueues the newcomer at the back. LoadInitialCharacters needs Start to have filled
 * Waypoints and chosen prefabs through UpdateTheme first. It staggers spawns with coroutines,
 * three fixed tutorial ones first. Score, tutorial, diamonds and time bonuses go to the
 * GameManager, UIController and Timer singletons.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class QueueController : MonoBehaviour{

	/// <summary>
	/// Assigned in Start on every instance, so the most recently started controller is the one
	/// reachable here.
	/// </summary>
	public static QueueController Instance;
	[Header("General")]
	public Queue<CharacterController> Characters;
	public float JumpInterval;
	/// <summary>
	/// Percent chance compared against an integer roll of 0 to 99, so 25 makes a monster on rolls 0
	/// to 24.
	/// </summary>
	public float MonsterChance;

	[Header("Character navigation")]
	public Transform WaypointContainer;
	/// <summary>
	/// Filled in Start from the descendants of WaypointContainer; index 0 is the spawn point for
	/// every new member.
	/// </summary>
	public Transform[] Waypoints;
	public Transform[] AlowedWaypoints;
	public Transform[] DeniedWaypoints;
	/// <summary>
	/// Divides the waypoint count to decide how many members LoadInitialCharacters spawns.
	/// </summary>
	public int WaypointStepSize;

	[Header("Scenario Backgrounds")]
	public Sprite[] ScenarioBackgrounds;

	[Header("Character Prefabs")]
	public GameObject[] CharacterPrefabs;

	[Header("Monster Prefabs")]
	public GameObject[] MonsterPrefabs;	

	/// <summary>
	/// Chosen by UpdateTheme from the saved character and background preferences.
	/// </summary>
	private GameObject _characterPrefab;
	private GameObject _monsterPrefab;

	public SpriteRenderer Renderer;

	/// <summary>
	/// Grows by a third of real time while in game, and is added to the saved TimePlayed total at
	/// game over.
	/// </summary>
	private float timePlayed;

	/// <summary>
	/// Seconds since the last accepted touch; touches are ignored until it passes JumpInterval.
	/// </summary>
	private float _jumpTimer = 0;
	void Start () {
		
		Renderer = GetComponent<SpriteRenderer> ();
		Characters = new Queue<CharacterController> ();
		Instance = this;

		UpdateTheme ();

		// GetComponentsInChildren also returns the container's own Transform, so it is removed to
		// keep only the actual waypoints.
		var waypoints = WaypointContainer.GetComponentsInChildren<Transform> ().ToList();
		waypoints.Remove(WaypointContainer);
		Waypoints = waypoints.ToArray();
			
	
	}

	private bool _gameOver;
	void Update () {
		switch(GameManager.Instance.State){
			case GameState.InGame:
				InGame ();
				break;
		}
		// Counts in every game state, so the first touch after resuming is accepted at once if the
		// interval has already passed.
		_jumpTimer += Time.deltaTime;
	}
	//============ STATES =============== 
	void InGame(){
		timePlayed += Time.deltaTime / 3f;
	}

	//=========== CHARACTER MANAGEMENT ================= 
	private CharacterController SetupNewChar(){
		
		CharacterController character = null;
		// With the timer slider under 0.2 the monster chance becomes 40 percent. The slider holds
		// currentTime, so this means under 0.2 seconds left.
		int side = UnityEngine.Random.Range (0, 100);
	    float chance = MonsterChance;
        if(Timer.instance.slider.value < 0.2)
        {
            chance = 40;
        }
			if(side >= 0 && side < chance){
				GameObject leftChar = (GameObject)Instantiate (_monsterPrefab, Waypoints[0].position, Quaternion.identity);
				leftChar.SendMessage ("Initialize");
				character = leftChar.GetComponent<CharacterController> ();
			}else{
				GameObject leftChar = (GameObject)Instantiate (_characterPrefab, Waypoints[0].position, Quaternion.identity);
				leftChar.SendMessage ("Initialize");
				character = leftChar.GetComponent<CharacterController> ();
			}



		// Reseeds Unity's global generator from the scene time times a random factor, which
		// affects every later Random call.
		UnityEngine.Random.seed = (int)(Time.timeSinceLevelLoad * UnityEngine.Random.Range(0, 135f));

		// No JumpNext pass happens here; the touch handlers move the existing queue before calling
		// this.
		Characters.Enqueue (character);
		return character;
	}

	/// <summary>
	/// Spawns member i after i × 0.8 seconds, so i = 4 waits 3.2 s. It spawns only if the game is
	/// still loading, running or paused, so a coroutine that outlives a game over adds nothing.
	/// </summary>
	private IEnumerator SetupInitialChar(int i, bool lastOne){
		yield return new WaitForSeconds (i * .8f);
		if (GameManager.Instance.State == GameState.LoadingQueue || 
			GameManager.Instance.State == GameState.InGame || 
			GameManager.Instance.State == GameState.Paused) {
			CharacterController newChar = null;

			int side = UnityEngine.Random.Range (0, 100);
			float chance = MonsterChance;
            if (Timer.instance.slider.value < 0.2)
            {
				
                chance = 40;
            }
            if (side >= 0 && side < chance){
                GameObject leftChar = (GameObject) Instantiate (_monsterPrefab, Waypoints[0].position, Quaternion.identity);
                    leftChar.SendMessage ("Initialize");
                newChar = leftChar.GetComponent<CharacterController> ();
            }else{
                GameObject leftChar = (GameObject) Instantiate (_characterPrefab, Waypoints[0].position, Quaternion.identity);
                    leftChar.SendMessage ("Initialize");
                newChar = leftChar.GetComponent<CharacterController> ();
            }






			// Existing members step forward before the newcomer is enqueued, so the newcomer is
			// not moved off the spawn waypoint.
			foreach (var character in Characters) {
				character.JumpNext ();
			}

			Characters.Enqueue (newChar);
			// Only the coroutine for the highest index sets QueueLoaded; it also has the longest
			// delay.
			if (lastOne)
                GameManager.Instance.QueueLoaded = true;
            
		}

	}

    /// <summary>
    /// Fixed tutorial lineup: num 0 and 2 spawn normal characters and any other num, here 1, spawns
    /// a monster, so both kinds appear early. Delays match SetupInitialChar.
    /// </summary>
    private IEnumerator SetUpTutorialCharacters(int num)
    {
        yield return new WaitForSeconds(num * .8f);
        if (GameManager.Instance.State == GameState.LoadingQueue ||
            GameManager.Instance.State == GameState.InGame ||
            GameManager.Instance.State == GameState.Paused)
        {
            CharacterController newChar = null;
			switch (num)
			{
				case 0:
					GameObject char1 = (GameObject)Instantiate(_characterPrefab, Waypoints[0].position, Quaternion.identity);
					char1.SendMessage("Initialize");
					newChar = char1.GetComponent<CharacterController>();
					break;
				default:
					GameObject char2 = (GameObject)Instantiate(_monsterPrefab, Waypoints[0].position, Quaternion.identity);
					char2.SendMessage("Initialize");
					newChar = char2.GetComponent<CharacterController>();
					break;
				case 2:
					GameObject char3 = (GameObject)Instantiate(_characterPrefab, Waypoints[0].position, Quaternion.identity);
					char3.SendMessage("Initialize");
					newChar = char3.GetComponent<CharacterController>();
					break;
			}




            foreach (var character in Characters)
            {
                character.JumpNext();
            }

            Characters.Enqueue(newChar);
        }

    }

	/// <summary>
	/// StopAllCoroutines cancels pending spawns and any WaitToGameOver on this object before
	/// reloading. Example: 12 waypoints with step 2 gives 12 / 2 = 6, so tutorial spawns 0 to 2 and
	/// random spawns 3 to 6, seven members in all, with 6 flagged last.
	/// </summary>
	public void LoadInitialCharacters(){
		StopAllCoroutines ();
		_gameOver = false;
		for(int i = 0; i < 3; i++){
			StartCoroutine (SetUpTutorialCharacters (i));
		}
		
		for (int i = 3; i < Waypoints.Length / WaypointStepSize + 1; i++) {
			StartCoroutine (SetupInitialChar (i, i == (Waypoints.Length / WaypointStepSize)));
		}
	}


	void OnTriggerEnter2D(Collider2D collider){
	}

	public void RightTouch(){
		// Ignores the touch while the jump cooldown runs or outside InGame, so the queue is only
		// dequeued during play.
		if (_jumpTimer <= JumpInterval || GameManager.Instance.State != GameState.InGame) {
			return;
		}
		
		// Letting a monster through ends the game; letting a normal character through scores.
		CharacterController firstChar = Characters.Dequeue();
		if (firstChar.IsMonster) {
			// Score is rounded down to a multiple of 5 for analytics, so 17 is logged as 15.
			int roundedScore = GameManager.Instance.Score - (GameManager.Instance.Score % 5);
			Analytics.instance.LogEvent("Game Over", "Monster", roundedScore.ToString() , 1);
			StartCoroutine(WaitToGameOver());
		}else {
			UIController.Instance.BlinkTimerImage();
			UIController.Instance.AnimScoreText();
			GameManager.Instance.Score++;

			// The tutorial prompt advances for the first two points and is hidden from the third
			// on.
			if(GameManager.Instance.Score >= 3){
				UIController.Instance.ShowTutorial(false);
			}else{
				UIController.Instance.UpdateTutorial();
			}
			// Every tenth point, such as scores 10 and 20, awards a diamond.
			if(GameManager.Instance.Score % 10 == 0){
				UIController.Instance.WinDiamond();
			}

			Timer.instance.IncreaseTimer();
		}

		// The judged member is already dequeued, so only those behind it move up. SetupNewChar
		// then refills the back, keeping the queue length unchanged.
		foreach (var character in Characters) {
			character.JumpNext();
		}
		firstChar.Allowed ();
		SetupNewChar ();

		_jumpTimer = 0;
		AudioManager.instance.PlaySoundEffect(SoundEffects.Jump);
	}

	/// <summary>
	/// Mirrors RightTouch with the outcomes swapped: turning away a monster scores, turning away a
	/// character ends the game, and the judged member leaves through Denied.
	/// </summary>
	public void LeftTouch(){
		if (_jumpTimer <= JumpInterval || GameManager.Instance.State != GameState.InGame) {
			return;
		}
		
		CharacterController firstChar = Characters.Dequeue();
		if (firstChar.IsMonster) {
			UIController.Instance.BlinkTimerImage();
			UIController.Instance.AnimScoreText();
			GameManager.Instance.Score++;
			if(GameManager.Instance.Score >= 3){
				UIController.Instance.ShowTutorial(false);
			}else{
				UIController.Instance.UpdateTutorial();
			}

			if(GameManager.Instance.Score % 10 == 0){
				UIController.Instance.WinDiamond();
			}
           
			Timer.instance.IncreaseTimer();
		}else {
			int roundedScore = GameManager.Instance.Score - (GameManager.Instance.Score % 5);
			Analytics.instance.LogEvent("Game Over", "Character", roundedScore.ToString() , 1);
			StartCoroutine(WaitToGameOver());
		}

		foreach (var character in Characters) {
			character.JumpNext();
		}
		firstChar.Denied ();
		SetupNewChar ();

		_jumpTimer = 0;
		StoreController.instance.Squirt();
		// The fall sound follows the saved background: 2 plays garbage, 4 plays space, and 0, 1,
		// 3, 5 and 6 play water. Any other value plays nothing.
		switch (PlayerPrefs.GetInt("SelectedBackground")) {
		case 0:
			AudioManager.instance.PlaySoundEffect (SoundEffects.FallWater);
			break;

		case 1:
			AudioManager.instance.PlaySoundEffect (SoundEffects.FallWater);
			break;

		case 2:
			AudioManager.instance.PlaySoundEffect (SoundEffects.FallGarbage);
			break;

		case 3:
			AudioManager.instance.PlaySoundEffect (SoundEffects.FallWater);
			break;

		case 4:
			AudioManager.instance.PlaySoundEffect (SoundEffects.FallSpace);
			break;

		case 5:
			AudioManager.instance.PlaySoundEffect (SoundEffects.FallWater);
			break;

		case 6:
			AudioManager.instance.PlaySoundEffect (SoundEffects.FallWater);
			break;
		}
	}

	/// <summary>
	/// BeforeStartCountDown runs at once; the play time is saved and the countdown started only
	/// after 1.5 seconds.
	/// </summary>
	IEnumerator WaitToGameOver(){
		GameManager.Instance.BeforeStartCountDown ();
		yield return new WaitForSeconds (1.5f);
		PlayerPrefs.SetFloat("TimePlayed", PlayerPrefs.GetFloat("TimePlayed") + timePlayed);
		timePlayed = 0;
		GameManager.Instance.StartCountdown ();
	}

	/// <summary>
	/// Missing preferences default to 0 so the array lookups below get an index. The monster prefab
	/// and the scenery follow the selected background, while the normal character prefab follows
	/// the selected character.
	/// </summary>
	public void UpdateTheme(){
		if (!PlayerPrefs.HasKey ("SelectedCharacter")) {
			PlayerPrefs.SetInt ("SelectedCharacter", 0);
		}
		if (!PlayerPrefs.HasKey ("SelectedBackground")) {
			PlayerPrefs.SetInt ("SelectedBackground", 0);
		}
		_characterPrefab = CharacterPrefabs [PlayerPrefs.GetInt ("SelectedCharacter")];
		_monsterPrefab = MonsterPrefabs [PlayerPrefs.GetInt ("SelectedBackground")];	
		Renderer.sprite = ScenarioBackgrounds [PlayerPrefs.GetInt ("SelectedBackground")];
	}

	/// <summary>
	/// The new queue is assigned after the loop, so the old one is not changed while being
	/// enumerated.
	/// </summary>
	public void CleanQueue(){
		foreach (var character in Characters) {
			Destroy (character.gameObject);
		}

		Characters = new Queue<CharacterController> ();
	}
}
