/*
 * Counts time down while the game is unpaused and shows it as minutes, seconds and hundredths. At
 * zero it calls isfailed every frame, and GAMEStates ignores the repeats.
 */
using UnityEngine;

public class TimeScript : MonoBehaviour {

    public TextMesh timetext;
    public float time;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (!GAMEStates.ispauseActive)
        {
            time -= Time.deltaTime;

            // For example, 75.456 shows as 01:15:45.
            int min = (int)time / 60;
            int sec = (int)time % 60;
            int mSec = ((int)(time * 100))%100;

            if (time > 0)
            {
                timetext.text = string.Format("{0:00}:{1:00}:{2:00}", min, sec, mSec);
            }
            else
            {
                transform.GetComponent<GAMEStates>().isfailed();
            }

        }
	}

}
