/*
 * Runs each round as a state machine over GameState. StartGame clears and refills the queue, and
 * setting QueueLoaded to true moves play to InGame. StartCountdown then either ends the round or
 * opens a timed offer, and Continue resumes from that offer at half timer. Update drives the
 * countdown every frame and maps Escape to a per-state action. The game runs at timeScale 3, or 0
 * while paused, so the countdown math divides by 3. Game over turns the score into diamonds, saves
 * the score history and best score, then asks StoreController to unlock themes.
 */
using UnityEngine;

public class GameManager: MonoBehaviour {

	/// <summary>
	/// Assigned in Start, so other scripts can reach it only after this component's Start has run.
	/// </summary>
	public static GameManager Instance;

	public int Score = 0;
	public int MatchDiamonds = 0;
	public int DiamondRate;
	public GameState State;

	public Animator cameraAnimator;
	public Animator cameraContainerAnimator;
    public GameObject CharacterTopo;

	public int MaxScore
	{
		get{
			// PlayerPrefs.GetInt returns 0 when the key was never written, so the best score
			// starts at 0.
			return PlayerPrefs.GetInt("MaxScore");
		}
	}

	/// <summary>
	/// Seconds left on the active countdown, measured in real seconds. StartCountdown sets it to 6
	/// and Continue sets it to 4.
	/// </summary>
	private float timer;
	/// <summary>
	/// Set once a continue has been granted. The next StartCountdown then goes straight to
	/// GameOver, which clears the flag.
	/// </summary>
	private bool usedContinue = false;

	private bool _queueLoaded = false;
	public bool QueueLoaded
	{
		get {
			return _queueLoaded;
		}
		set {
			_queueLoaded = value;
			// Only a true value changes state. StartGame writes false just to mark the queue as
			// still loading.
			if (_queueLoaded) {
				State = GameState.InGame;
				Timer.instance.StartTimer();
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		// Triples simulated time. Resume and the Escape-from-pause path restore this same value.
		Time.timeScale = 3f;
		Instance = this;
		QueueLoaded = false;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	// Update is called once per frame
	void Update()
	{
		// Both countdown states share Countdown, which uses State to decide what happens at zero.
		switch (State) {
			case GameState.Countdown:
				Countdown ();
				break;
			case GameState.Unpause:
				Countdown ();
				break;
		}


		if(Input.GetKeyDown(KeyCode.Escape)){
			switch (State) {
				case GameState.LoadingQueue:
					UIController.Instance.Pause();
					break;
				case GameState.InGame:
					Pause();
					break;
				case GameState.Paused:
					QueueController.Instance.CleanQueue();
					UIController.Instance.ShowMainMenu();
					PlayCameraAnimation(false);
					// Pause set timeScale to 0, so leaving to the menu must restore 3 or the menu
					// would stay frozen.
					Time.timeScale = 3f;
					break;
				case GameState.Menu:
					Application.Quit();
					break;
				case GameState.Credits:
					UIController.Instance.ShowCredits(false);
					break;
				case GameState.GameOver:
					PlayCameraAnimation(false);
					UIController.Instance.ShowMainMenu();
					break;
				case GameState.Store:
					PlayCameraAnimation(false);
					UIController.Instance.ShowMainMenu();
					break;
				case GameState.Countdown:
					UIController.Instance.Skip();
					break;
			}
		}
	}

	public void PlayCameraAnimation(bool advance)
	{
		// true clears the menu flag; false sets it and fires backmenu to send the camera back.
		if(advance){
			cameraAnimator.SetBool("menu", false);
		}else{
			cameraAnimator.SetBool("menu", true);
			cameraAnimator.SetTrigger("backmenu");
		}
	}

	public void Resume()
	{
		State = GameState.InGame;
		UIController.Instance.HidePauseScreen();
		UIController.Instance.ShowGamePlay();
		Timer.instance.ContinueTimer();
		Time.timeScale = 3f;
		AudioManager.instance.UnPauseInGameSound();
	}

	public void ContinueAfterVideo()
	{
		// Runs when the continue countdown hits zero. Setting usedContinue makes the next
		// StartCountdown end the round.
		State = GameState.InGame;
		Timer.instance.StartTimerHalf();
		UIController.Instance.ShowCountdownUnpause(false);
		usedContinue = true;
	}

	public void MoreDiamonds()
	{
		// Adds half the match diamonds, rounded up, to both match and total: 7 gives ceil(3.5) =
		// 4, so 11.
		int plus = (int)Mathf.Ceil(MatchDiamonds / 2f);
		MatchDiamonds += plus;

		int diamonds = PlayerPrefs.GetInt("TotalDiamonds");
		diamonds += plus;
		PlayerPrefs.SetInt("TotalDiamonds", diamonds);

		UIController.Instance.UpdateMatchDiamonds(MatchDiamonds);
		AudioManager.instance.PlaySoundEffect(SoundEffects.BonusDiamonds);

		// Rounds down to a multiple of 5 for analytics: 11 becomes 10.
		int rMatchDiamonds = MatchDiamonds - (MatchDiamonds % 5);
		int rTotalDiamonds = diamonds - (diamonds % 5);
		Analytics.instance.LogEvent("Ads", "More Diamonds", rMatchDiamonds.ToString(), 1);
		Analytics.instance.LogEvent("Ads", "More Diamonds Total", rTotalDiamonds.ToString(), 1);
	}

	void Paused()
	{
		if(Input.GetKeyDown(KeyCode.Escape)){
			Resume();
		}
	}

	public void Pause()
	{
		State = GameState.Paused;
		UIController.Instance.ShowPauseScreen();
		UIController.Instance.HideGamePlay();
		Timer.instance.StopTimer();
		Time.timeScale = 0;
		AudioManager.instance.PauseInGameSound();
	}

	void InGame()
	{
		if(Input.GetKey(KeyCode.Escape)){
			Pause();
		}
	}

	public void StartGame()
	{
		QueueLoaded = false;
		State = GameState.LoadingQueue;
		Score = 0;
		QueueController.Instance.CleanQueue();
		QueueController.Instance.UpdateTheme();
		QueueController.Instance.LoadInitialCharacters();
		Timer.instance.ClearTimer();
		CharacterTopo.SetActive(true);
		AudioManager.instance.StartInGameSound();
		AudioManager.instance.StopMenuSound();
	}

	public void GameOver()
	{
		UIController.Instance.ShowTutorial(false);

		// Proceeds only from Countdown. Once State is GameOver, repeat calls return here, so
		// rewards are granted once. The tutorial is hidden either way.
		if(State != GameState.Countdown)
			return;

		Analytics.instance.LogScreen("Game Over");
		AudioManager.instance.StopInGameSound();
		State = GameState.GameOver;
		Timer.instance.StopTimer();
		UIController.Instance.ShowGameOver();
		QueueController.Instance.CleanQueue();

		// Integer division: Score 47 with DiamondRate 10 gives 4 diamonds. DiamondRate must be
		// nonzero.
		MatchDiamonds = Score / DiamondRate;

		int diamonds = PlayerPrefs.GetInt("TotalDiamonds");
		diamonds += MatchDiamonds;

		UIController.Instance.UpdateMatchDiamonds(MatchDiamonds);

		PlayerPrefs.SetInt("TotalDiamonds", diamonds);
		AudioManager.instance.PlaySoundEffect(SoundEffects.GameOver);

		// Must run before UnlockBackgrounds, which reads LastScore1 to LastScore3 for the streak
		// themes.
		SaveScores(Score);
		StoreController.instance.UnlockBackgrounds(Score);

		int roundedScore = Score - (Score % 5);
		Debug.Log("Rounded Score: " + roundedScore);
		Analytics.instance.LogEvent("Score", "New Score", roundedScore.ToString(), 1);
		// Compared before MaxScore is written, so it still holds the previous best.
		if(Score > MaxScore){
			PlayerPrefs.SetInt("MaxScore", Score);
			SocialController.instance.PostScore(Score);
			UIController.Instance.UpdateHighscore();
			UIController.Instance.ShowNewRecord(true);
			Analytics.instance.LogEvent("Highscore", "New Highscore", roundedScore.ToString(), 1);
		}

		usedContinue = false;

		// Once the stored play time reaches 120, an interstitial is shown and the counter restarts
		// from 0.
		if(PlayerPrefs.GetFloat("TimePlayed") >= 120){
			AdsController.instance.ShowAdMobInterstitial();
			Analytics.instance.LogEvent("Ads", "AdMob", "Showed AdMob", 1);
			PlayerPrefs.SetFloat("TimePlayed", 0);
		}
	}

	public void AddPercentageOverPrize(float perc)
	{
		int diamonds = PlayerPrefs.GetInt("TotalDiamonds");
		// Truncates: perc 50 with 7 match diamonds adds 3 to the total. MatchDiamonds itself is
		// unchanged.
		diamonds += (int)(MatchDiamonds * (perc / 100));

		PlayerPrefs.SetInt("TotalDiamonds", diamonds);
	}

	public void Continue()
	{
		// Countdown's seconds reach 0 once timer drops below 1, so 4 gives about 3 real seconds
		// before ContinueAfterVideo.
		timer = 4f;
		State = GameState.Unpause;
		UIController.Instance.HideCountdown();
		UIController.Instance.ShowCountdownUnpause(true);
		Timer.instance.StartTimerHalf();
	}

	public void BeforeStartCountDown()
	{
		State = GameState.BeforeCountDown;
	}

	public void StartCountdown()
	{
		// The shake and tutorial hiding happen even when the guard below returns.
		cameraContainerAnimator.enabled = true;
		cameraContainerAnimator.SetTrigger("shake");
		UIController.Instance.ShowTutorial(false);
		if(State != GameState.BeforeCountDown)
			return;

		Debug.Log("Start countdown");

		// Set before calling GameOver, because GameOver returns early unless State is Countdown.
		State = GameState.Countdown;
		UIController.Instance.HideGamePlay();
		if(usedContinue || !AdsController.instance.IsReady()){
			GameOver();
		}else{
			Timer.instance.StopTimer();
			UIController.Instance.ShowCountdown();
			// About 5 real seconds pass before Countdown calls GameOver.
			timer = 6f;
		}
	}

	public void Countdown()
	{
		// Dividing by 3 cancels the timeScale of 3, so timer falls by one per real second.
		timer -= Time.deltaTime / 3f;
		int seconds = (int)Mathf.Floor(timer);
		UIController.Instance.UpdateTimer(seconds);
		if(seconds <= 0 && State == GameState.Countdown){
			GameOver();
		}else if(seconds <= 0 && State == GameState.Unpause){
			ContinueAfterVideo();
		}
	}

	public void StopCountdown()
	{
		// Neither countdown state, so Update stops counting down while the round waits for
		// Continue.
		State = GameState.WatchingVideo;
	}

	public bool UsedContinue()
	{
		return usedContinue;
	}

	public void SetUsedContinue(bool used)
	{
		usedContinue = used;
	}

	void SaveScores(int newScore)
	{
		// Shifts run oldest first, so each slot is read before it is overwritten. The old
		// LastScore3 is dropped.
		PlayerPrefs.SetInt("LastScore3", PlayerPrefs.GetInt("LastScore2"));
		PlayerPrefs.SetInt("LastScore2", PlayerPrefs.GetInt("LastScore1"));
		PlayerPrefs.SetInt("LastScore1", newScore);
	}

	public void EnterStore()
	{
		State = GameState.Store;
		AudioManager.instance.StartMenuSound();
	}

	public void MainMenu()
	{
		State = GameState.Menu;
		AudioManager.instance.StartMenuSound();
	}

	public void Credits()
	{
		State = GameState.Credits;
	}
}
