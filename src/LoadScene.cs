using UnityEngine;
using System.Collections;


public class LoadScene : MonoBehaviour
{
    AsyncOperation async; // keep track of our current loading task

    string levelName = "Game"; // name of our level to be loaded

    public int SecondsToLoad = 3;

    void Start()
    {
        StartCoroutine(LoadGame()); // create a coroutine that will load our desired level
    }

    IEnumerator LoadGame()
    {
        async = Application.LoadLevelAsync(levelName); // load the level
        async.allowSceneActivation = false; // don't bring the new level in yet...

        yield return async; // wait for the scene to be loaded!
    }

    void Update()
    {
        if (!Application.isShowingSplashScreen)
        {
            Invoke("ActivateScene", 2); // wait x seconds and then activate the scene
        }
    }

    void ActivateScene()
    {
        // when ready, this command will bring in the new scene
        async.allowSceneActivation = true; // bring in new level

    }
}
