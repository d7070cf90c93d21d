/*
 * Runs the countdown that the player refills by scoring. While isOn, Update drains currentTime and
 * shows it on the slider; reaching zero logs a timer game over and starts the GameManager
 * countdown. Drain speed grows over time through difficulty, which StartTimer resets and
 * StartTimerHalf eases. IncreaseTimer and DecreaseTimer adjust the remaining time and clamp it to
 * 0 to maxTime.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;

public class Timer : MonoBehaviour {

	/// <summary>
	/// Only the first Timer to run Start claims this.
	/// </summary>
	public static Timer instance;

    [Header("Settings")]
	public Slider slider;
	public float maxTime;
	public float filter;
    /// <summary>
    /// Extra drain factor, raised in steps of decreaseRate up to maxDifficulty.
    /// </summary>
    private float difficulty = 0;
    private float maxDifficulty = 0.11f;

	[HideInInspector]
	public float currentTime;
	public bool isOn;
    public RectTransform normalRect, fillRect;

    /// <summary>
    /// Running seconds since the last difficulty step.
    /// </summary>
    private float totalTime;

    public float interval;
    public float IncreaseRate;
    public float decreaseRate;
    public float minFilter;
	// Use this for initialization
	void Start () {
		if (instance == null) {

			instance = this;
		}
		currentTime = maxTime;
		slider.maxValue = maxTime;
		slider.minValue = 0;
        Debug.Log("WIDTH: " + normalRect.rect.width);
		fillRect.sizeDelta = new Vector2(normalRect.rect.width, fillRect.sizeDelta.y);
	}

	public void ClearTimer(){
		Debug.Log ("Clear Timer");
		currentTime = maxTime;
		slider.value = maxTime;
		slider.maxValue = maxTime;
		slider.minValue = 0;
		filter = 1;
        difficulty = .01f;
	}

	public void StartTimer(){
		isOn = true;
		ClearTimer ();
        Debug.Log("ANCHOR: " + normalRect.anchoredPosition);
	}

    public void ContinueTimer(){
        isOn = true;
    }

	/// <summary>
	/// Resumes at half of maxTime and lowers difficulty by 0.01, keeping it at least 0.01. In the
	/// Unpause state the timer stays stopped.
	/// </summary>
	public void StartTimerHalf(){
		isOn = true;
		currentTime = maxTime / 2;
        slider.maxValue = maxTime;
        slider.minValue = 0;
		slider.value = currentTime;
        difficulty = Mathf.Max(.01f, difficulty - 0.01f);
		if (GameManager.Instance.State == GameState.Unpause) {
			isOn = false;
		}else{
			isOn = true;
		}
	}

	public void StopTimer(){
		isOn = false;
	}

	public void IncreaseTimer(){
		currentTime += IncreaseRate;
		if(currentTime > maxTime){

			currentTime = maxTime;

		}

	}

	public void DecreaseTimer(float timeToDecrease){
		currentTime -= timeToDecrease;
		if(currentTime < 0){
			
			currentTime = 0;
		}
		
	}
	// Update is called once per frame
	void Update () {
		if(isOn){
			// difficulty is the drain added a frame at 60 frames a second; Time.deltaTime / 3f is real time.
			currentTime-=Time.deltaTime + difficulty * 60 * Time.deltaTime / 3f;
            
			if (currentTime <= 0) {
				
				currentTime = 0;
				int roundedScore = GameManager.Instance.Score - (GameManager.Instance.Score % 5);
				Analytics.instance.LogEvent("Game Over", "Timer", roundedScore.ToString() , 1);
				GameManager.Instance.BeforeStartCountDown();
					GameManager.Instance.StartCountdown();

			}

            // Every interval seconds of running time, filter drops toward minFilter and difficulty
            // rises toward maxDifficulty, both by decreaseRate.
            if (totalTime > interval)
            {
                filter = Mathf.Max(filter - decreaseRate, minFilter);
                difficulty = Mathf.Min(maxDifficulty, difficulty + decreaseRate);
                totalTime = 0;
                Debug.Log("Difficulty: " + difficulty);
            }


			slider.value = currentTime;
            totalTime += Time.deltaTime;
		}

	}
}
