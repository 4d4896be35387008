/*
 * Holds one level's state and its result panels. isfinish and isfailed only set counter1 and a
 * result flag. Update then counts frames and later pauses the game and shows the failed or
 * complete panel. The static ispauseActive is read by other scripts. On every frame it sets
 * timeScale and listener volume.
 */
using UnityEngine;

public class GAMEStates : MonoBehaviour {
    public GameObject failed;
    public GameObject pause;
    public GameObject complete;
    public GameObject butttons;

    public GameObject loading;

    // states
    public static bool ispauseActive;

    /// <summary>
    /// Static, so it outlives scene loads; resetvalue sets it back to zero before a load.
    /// </summary>
    public static int killedEnimies;


    public int tootalenemykill;

    bool isfail;
    bool iscom;

    /// <summary>
    /// Result delay: 0 means idle, and isfinish or isfailed set it to 1. Update raises it each
    /// frame, and on reaching 30 the panel appears and the counter returns to 0.
    /// </summary>
    int counter1;

	// Use this for initialization
	void Start () {
        counter1 = 0;
	}
	
	// Update is called once per frame
	void Update () {

        if (counter1 > 0)
        {
            counter1++;
            if (counter1 == 30)
            {
                counter1 = 0;
                ispauseActive = true;
                if (isfail)
                failed.SetActive(true);
                if (iscom)
                complete.SetActive(true);
            }
        }

        // Fires every frame once the kills reach the total; the counter1 guard in isfinish drops
        // repeat calls.
        if (tootalenemykill <= killedEnimies)
        {
            isfinish();
        }

        if (ispauseActive)
        {
            // A timeScale of 0 does not stop Update, so the delay counter still advances while
            // paused.
            Time.timeScale = 0;
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
            Time.timeScale = 1;
        }

        // Escape toggles pause until an outcome comes. Visible buttons mean play is running.
        if (Input.GetKeyDown(KeyCode.Escape) && counter1 == 0 && !failed.activeSelf && !complete.activeSelf)
        {
            if (butttons.activeSelf)
            {
                ispause(true);
            }
            else
            {
                ispause(false);
            }
        }

	
	}

    public void ispause(bool a)
    {
        if (a)
        {
            butttons.SetActive(false);
            pause.SetActive(true);
            ispauseActive = true;
        }
        else
        {
            butttons.SetActive(true);
            pause.SetActive(false);
            ispauseActive = false;
        }
    }

    public void isfailed()
    {
        if (counter1 == 0)
        {
            butttons.SetActive(false);
            counter1 = 1;
            isfail = true;
        }
    }

    public void isfinish()
    {
        if (counter1 == 0)
        {
            // Records the build index of the level just finished if it beats the stored one. For
            // example, stored 2 and loaded 4 stores 4. A missing key reads as 0.
            if (Application.loadedLevelName != "Level10" && PlayerPrefs.GetInt("opl") < Application.loadedLevel)
            {
                PlayerPrefs.SetInt("opl", Application.loadedLevel);
            }

            counter1 = 1;
            iscom = true;
            butttons.SetActive(false);

        }
    }

    public void resetvalue()
    {
        ispauseActive = false;
        loading.SetActive(true);
        killedEnimies = 0;
    }

}
