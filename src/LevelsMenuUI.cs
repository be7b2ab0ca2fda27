/*
 * Draws an on-screen grid of 150 numbered level buttons, 15 columns by 10 rows. A click loads the
 * matching zero-padded level scene.
 */
using UnityEngine;

public class LevelsMenuUI : MonoBehaviour {
	private int _levelsColCount = 15;
	private int _levelsRowCount = 10;
	
	void OnGUI()
	{
		GUI.Label(new Rect(Screen.width/3, 10, 200, 20), "Select level");
		for(int i = 0; i < _levelsColCount; i++)
		{
			for(int j = 0; j < _levelsRowCount; j++)
			{
				// Numbers run along rows: i=2 and j=1 give 1 * 15 + 2 + 1 = 18.
				int level = j*_levelsColCount + i + 1;
				if(GUI.Button( new Rect(10 + 50*i, 40 + 50*j, 40 , 40), level.ToString()))
				{
					Application.LoadLevel("Level_" + level.ToString().PadLeft(3, '0'));
				}
			}
		}
	}
}
