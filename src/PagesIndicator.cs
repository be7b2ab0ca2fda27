/*
 * Dims every page sprite to alpha 120 of 255, then makes the current page (1-based LevelsPage)
 * opaque and swaps it to its glow sprite.
 */
using UnityEngine;

public class PagesIndicator : MonoBehaviour
{
    public tk2dSprite[] Page;

	// Use this for initialization
	void Start ()
	{
	    foreach (tk2dSprite sprite in Page)
	    {
            sprite.color=new Color32(255,255,255,120);
	    }

	    Page[Globals.LevelsPage - 1].color = Color.white;
        string sn = Page[Globals.LevelsPage - 1].GetCurrentSpriteDef().name;
        // Replaces the last three characters of the sprite name with "Glow", so a name shorter
        // than three characters would make Substring throw.
        sn = sn.Substring(0, sn.Length - 3) + "Glow";
        Page[Globals.LevelsPage - 1].SetSprite(sn);

    }
	
	
}
