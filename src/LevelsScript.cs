/*
 * Drives the level-select screen. On start it unlocks level buttons up to the progress stored
 * under "opl". Each frame it casts a ray from the main camera through the pointer. A press plays
 * the click sound and tints the hit button grey. A release tints it white, loads the scene named
 * by the collider ("1" to "10", or "back"), and for anything but "back" swaps the background for a
 * loading view.
 */
using UnityEngine;

public class LevelsScript : MonoBehaviour {

    public GameObject[] levels;
    Ray ray;
    RaycastHit hit;

	// Use this for initialization
	void Start ()
    {
        int no = PlayerPrefs.GetInt("opl");

        // The bound is inclusive, so a stored 3 enables levels[0] through levels[3]. The array
        // needs at least no+1 entries.
        for(int i =0; i <= no; i++)
        {
            levels[i].GetComponent<SpriteRenderer>().color = Color.white;
            levels[i].GetComponent<BoxCollider >().enabled= true;
        }
	}
	
	// Update is called once per frame
	void Update () {

        // Escape returns to the menu, checked before the raycast.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("MenuScene");
        }

        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit))
        {
            if (Input.GetMouseButtonUp(0))
            {
                ButtonSelector(hit.collider.name, false);

                if (hit.collider.name == "1")
                {
                    Application.LoadLevel("Level1");
                }
                if (hit.collider.name == "2")
                {
                    Application.LoadLevel("Level2");
                }
                if (hit.collider.name == "3")
                {
                    Application.LoadLevel("Level3");
                }
                if (hit.collider.name == "4")
                {
                    Application.LoadLevel("Level4");
                }
                if (hit.collider.name == "5")
                {
                    Application.LoadLevel("Level5");
                }
                if (hit.collider.name == "6")
                {
                    Application.LoadLevel("Level6");
                }
                if (hit.collider.name == "7")
                {
                    Application.LoadLevel("Level7");
                }
                if (hit.collider.name == "8")
                {
                    Application.LoadLevel("Level8");
                }
                if (hit.collider.name == "9")
                {
                    Application.LoadLevel("Level9");
                }
                if (hit.collider.name == "10")
                {
                    Application.LoadLevel("Level10");
                }

                if (hit.collider.name == "back")
                {
                    Application.LoadLevel("MenuScene");
                }

                // Runs for any release on a collider not named "back", whether or not a level
                // matched.
                if (hit.collider.name != "back")
                {
                    transform.FindChild("bg").gameObject.SetActive(false);
                    transform.FindChild("loading").gameObject.SetActive(true);
                }
            }
            // Needs an AudioSource on this GameObject.
            if (Input.GetMouseButtonDown(0))
            {
                GetComponent<AudioSource>().Play();
                ButtonSelector(hit.collider.name, true);
            }
        }

	}

    /// <summary>
    /// Unlike the other scenes, this has no SpriteRenderer check, so every clickable object here
    /// needs one.
    /// </summary>
    void ButtonSelector(string go, bool a)
    {
        SpriteRenderer sr = GameObject.Find(go).GetComponent<SpriteRenderer>();

        if (a) sr.color = Color.gray;
        else sr.color = Color.white;
    }
}
