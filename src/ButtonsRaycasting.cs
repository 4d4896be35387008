/*
 * Runs the in-game pause and result buttons. On start it requests an interstitial through
 * ChartboostSDK and calls admobnew.removebannernative. Each frame it casts a ray from uicam
 * through the pointer. A press tints the hit object grey, and a release tints it white and then
 * acts on the collider's name. Pausing, resuming and resets go through the GAMEStates component,
 * which must sit on the same GameObject.
 */
using UnityEngine;

public class ButtonsRaycasting : MonoBehaviour {

    Ray ray;
    RaycastHit hit;

    public Camera uicam;

    // Use this for initialization
    void Start()
    {
        ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
        ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);

        admobnew.removebannernative();
    }
	
	// Update is called once per frame
	void Update () {

        ray = uicam.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit))
        {
            if (Input.GetMouseButtonUp(0))
            {
                // White is restored before any scene load below, while the object still exists.
                ButtonSelector(hit.collider.name, false);

                if (hit.collider.name == "rate")
                {
                    Application.OpenURL("market://details?id=com.gartera.dev.ninja.warrior.assassin");
                }

                if (hit.collider.name == "resume")
                {
                    GetComponent<GAMEStates>().ispause(false);
                    admobnew.showinerstial();
                }

                if (hit.collider.name == "restart")
                {
                    GetComponent<GAMEStates>().resetvalue();
                    // resetvalue runs first because its static pause flag and kill count outlive
                    // the scene reload.
                    Application.LoadLevel(Application.loadedLevelName);
                    admobnew.showinerstial();
                }

                if (hit.collider.name == "main-menu")
                {
                    GetComponent<GAMEStates>().resetvalue();
                    Application.LoadLevel("MenuScene");
                    admobnew.showinerstial();
                }

                if (hit.collider.name == "pause")
                {
                    GetComponent<GAMEStates>().ispause(true);
                    admobnew.showinerstial();
                }
                if (hit.collider.name == "next")
                {
                    
                    admobnew.showinerstial();
                    GetComponent<GAMEStates>().resetvalue();
                    // Loads the next build index, e.g. from index 3 to index 4.
                    Application.LoadLevel(Application.loadedLevel +1);
                }

            }
            if (Input.GetMouseButtonDown(0))
            {
                ButtonSelector(hit.collider.name,true);
            }
        }
	}

    /// <summary>
    /// GameObject.Find matches by name, so each button's object name must match its collider's
    /// name. A true tints the object grey and a false tints it white. Objects without a
    /// SpriteRenderer are left alone.
    /// </summary>
    void ButtonSelector(string go, bool a)
    {
        SpriteRenderer sr =  GameObject.Find(go).GetComponent<SpriteRenderer>();

        if (sr != null)
        {
            if (a) sr.color = Color.gray;
            else sr.color = Color.white;
        }
    }

}
