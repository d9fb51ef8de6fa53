/*
 * Counts a child's screen time in seconds and saves the running total in PlayerPrefs under a key
 * for each child. LoadChildTimes must run first: until it reads the current child id, Play, Stop,
 * Reset and scene-load handling do nothing. Each scene load either stops the count (for the
 * MainApp, Loader and login scenes) or restarts it from the stored value. Once the limit is
 * reached, being in MenuHouses shows the time-limit window and stops the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WelveLorScreenTimer : MonoBehaviour
{
    /// <summary>
    /// The limit is 30 minutes in seconds: 1800.
    /// </summary>
    int screenTimeLimit = 30*60;
    int childId;

    bool ready;

    string currentSceneName;

    int savedTime;

    public void LoadChildTimes()
	{
        ready = false;
        StartCoroutine(LoadChildTimesCR());
	}

    IEnumerator LoadChildTimesCR()
	{
        yield return new WaitUntil(() => ChildrenManager.instance != null);
        childId = ChildrenManager.instance.GetCurrentIDChild();
        ready = true;
    }

    private string PlayerPrefChildId()
	{
        // The key is the shared prefix followed by the child id, so child 7 gets the prefix plus
        // "7".
        return DataManager.USER_TIME_LIMIT + childId.ToString();
    }

    void CheckTimerScene()
	{
        switch (currentSceneName)
		{
            case "MainApp":
            case "Loader":
            case "LoginSignUpAccount":
                Debug.Log("<timer> Scene ignored for timer: " + currentSceneName);
                Stop();
                return;
		}

        Debug.Log("<timer> Timer Enabled on " + currentSceneName);
        Play();
	}

    /// <summary>
    /// Ticks once a second until stopped; past the limit outside MenuHouses it keeps ticking
    /// without counting.
    /// </summary>
    IEnumerator Timer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            if (savedTime < screenTimeLimit)
            {
                savedTime++;
                PlayerPrefs.SetInt(PlayerPrefChildId(), savedTime);
            }
			else if(currentSceneName == "MenuHouses")
			{
				ViewManager.instance.uIWindowsTimeLimitAdvice.ShowWindowsTimeLimit();
				Stop();
				Debug.Log("<timer> - Screen Time reached!!");
			}
        }
    }

    public void Play()
    {
        if (!ready) return;

        Debug.Log("<timer> - Play");
        // The prefix key on its own holds the user's choice; a stored 2 turns the timer off.
        if(PlayerPrefs.GetInt(DataManager.USER_TIME_LIMIT) == 2)
		{
            Debug.Log("<timer> - Timer is not enabled by user choice");
            return;
		}

        // Stopping first prevents two Timer coroutines from counting at once.
        Stop();

        savedTime = PlayerPrefs.GetInt(PlayerPrefChildId());
        StartCoroutine(Timer());
    }

    public void Stop()
    {
        if (!ready) return;

        Debug.Log("<timer> - Stop");
        StopAllCoroutines();
    }

    public void Reset()
    {
        if (!ready) return;

        Debug.Log("<timer> - Reset");
        PlayerPrefs.SetInt(PlayerPrefChildId(), 0);
        savedTime = 0;
    }

	private void OnEnable()
	{
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    private void OnDisable()
	{
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
        if (!ready) return;

        currentSceneName = scene.name;
        CheckTimerScene();
    }
}
