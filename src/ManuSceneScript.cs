/*
 * Drives the main menu. On start it requests an interstitial through ChartboostSDK. Escape quits
 * the application. A press greys the hit button and plays a click. A release restores white and
 * then acts on the button's name: play, more or rate.
 */
using UnityEngine;

public class ManuSceneScript : MonoBehaviour {

    RaycastHit hit;
    Ray ray;

	// Use this for initialization
	void Start ()
    {
        ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
        ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
      
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit))
        {
            if (Input.GetMouseButtonUp(0))
            {

                ButtonSelector(hit.collider.name, false);

                if (hit.collider.name == "play")
                {
                    // The interstitial is requested after the scene load call, in the same frame.
                    Application.LoadLevel("LevelsScene");

                    ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
                }
                if (hit.collider.name == "more")
                {
                    Application.OpenURL("market://search?q=pub:gartera+dev");
                }
                if (hit.collider.name == "rate")
                {
                    Application.OpenURL("market://details?id=com.gartera.dev.ninja.warrior.assassin");
                }
            }
            // The click sound comes from an AudioSource on this GameObject.
            if (Input.GetMouseButtonDown(0))
            {
                ButtonSelector(hit.collider.name, true);

                GetComponent<AudioSource>().Play();
            }
        }
	

	
	}

    void ButtonSelector(string go, bool a)
    {
        SpriteRenderer sr = GameObject.Find(go).GetComponent<SpriteRenderer>();

        if (sr != null)
        {
            if (a) sr.color = Color.gray;
            else sr.color = Color.white;
        }
    }
}
