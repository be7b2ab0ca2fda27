/*
 * Sets up one level-select ball from its Page and Level. It writes the one-based level number to
 * the button value and the label. Locked levels get the snow cover and a disabled collider unless
 * OpenLevels is set. It shows up to three stars from the saved count and switches the ball sprite
 * to its glowing variant once any star is earned.
 */
using UnityEngine;

public class SpriteBallController : MonoBehaviour {
    public int Page;
    public int Level;
    public GameObject SpriteBall;
    public GameObject SnowBig;
    public GameObject SnowSmall;
    public tk2dTextMesh Label;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
    ButtonScript _thisButton;

	// Use this for initialization
	void Start () 
    {
        // Values of zero or below fall back to 1 so that index is never negative.
        if (Level <= 0)
            Level = 1;
        if (Page <= 0)
            Page = 1;
        // Zero-based index. With 20 levels per page, Level 3 on Page 2 gives 3 + 20 - 1 = 22, and
        // the label shows 23.
        int index = Level + (Page - 1) * Globals.LevelsPerPage - 1;
        _thisButton = GetComponent<ButtonScript>();
        _thisButton.Val = (index + 1).ToString();
        Label.text = (index + 1).ToString();
        Label.Commit();
        // With the collider off, a locked ball cannot be clicked.
        if (Globals.LState[index].Open || Settings.OpenLevels)
        {
            SnowBig.renderer.enabled = false;
            collider.enabled = true;
        }
        else
        {
            SnowBig.renderer.enabled = true;
            collider.enabled = false;
        }
        // Saved stars are keyed by the zero-based index, for example Level22Stars for the ball
        // labelled 23, and a missing key reads as 0.
        int stars = PlayerPrefs.GetInt("Level" + index.ToString() + "Stars");
        // Any count outside 1 to 3, including 0, hides all three stars.
        switch (stars)
        {
            case 1:
                Star1.SetActive(true);
                Star2.SetActive(false);
                Star3.SetActive(false);
                break;
            case 2:
                Star1.SetActive(true);
                Star2.SetActive(true);
                Star3.SetActive(false);
                break;
            case 3:
                Star1.SetActive(true);
                Star2.SetActive(true);
                Star3.SetActive(true);
                break;
            default:
                Star1.SetActive(false);
                Star2.SetActive(false);
                Star3.SetActive(false);
                break;
        }
        if (stars > 0)
        {
            SnowSmall.renderer.enabled = false;
            tk2dSprite ts = SpriteBall.GetComponent<tk2dSprite>();
            string name = ts.GetCurrentSpriteDef().name;
            // Replaces the last three characters of the current sprite name with Glow to select
            // the glowing sprite.
            name = name.Substring(0, name.Length - 3) + "Glow";
            ts.SetSprite(name);
        }
	}
	
	// Update is called once per frame
	void Update () {

	}
}
