/*
 * Plays the final star's feedback: ShowStar runs the assigned animation, and BlowEffect plays a
 * sound, enables the star effect and spawns a burst at the object's position.
 */
using UnityEngine;

public class FinalStarEffect : MonoBehaviour {

    public GameObject StarEffect;
    public GameObject StarBlowEffect;
    public Animation Anim;
    
	void ShowStar () {

        Anim.Play();
	}

    public void BlowEffect() {

        if(Globals.SoundM != null)
            Globals.SoundM.PlaySound(Globals.Sounds.StarBlow);


        StarEffect.SetActive(true);
        Instantiate(StarBlowEffect, 
            transform.position,Quaternion.identity);

    }
}
