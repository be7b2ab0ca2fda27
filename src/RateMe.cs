/*
 * Keeps its object alive across scene loads and handles a three-button rating prompt: No stores
 * StartVote as 0, Vote opens reviews, and Recall does nothing.
 */
using UnityEngine;

public class RateMe : MonoBehaviour
{
	private void Start ()
	{
        DontDestroyOnLoad(this.gameObject);
	}

    public void ThreeButtonRecall()
    {
    }

    public void ThreeButtonNo()
    {
        PlayerPrefs.SetInt("StartVote", 0);

    }

    public void ThreeButtonVote()
    {

        GotoReviewsItunse.GoToReviewsItunse();
    }


}
