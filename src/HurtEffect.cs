using UnityEngine;
using System.Collections;

/// <summary>
/// Full-screen flash and sound shown for DisplayTime seconds when the local player is hurt.
/// </summary>
public class HurtEffect : Photon.MonoBehaviour {

    public Texture hurtEffectTexture;
    Transform myTransform;
    HealthSystem health;
    public AudioClip hurtSound;
    bool displayHurtEffect;
    public float DisplayTime = 0.75f; // display time in seconds


    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    // player got hurt, play effect
    public void PlayHurtEffect()
    {
        // Repeat hits during the flash are ignored, so neither sound nor timer restarts.
        if (!displayHurtEffect)
        {
            displayHurtEffect = true;
            GetComponent<AudioSource>().clip = hurtSound;
            GetComponent<AudioSource>().Play();
            StartCoroutine(StopDisplayingEffect());
        }
    }



    void OnGUI()
    {
        // draw texture on top of screen if player has been hurt
        // display for a short period of time only
        if (displayHurtEffect && photonView.isMine)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), hurtEffectTexture, ScaleMode.StretchToFill);
        }
    }

    // simple coroutine to control how long the player have view blood
    IEnumerator StopDisplayingEffect()
    {
        yield return new WaitForSeconds(DisplayTime);
        displayHurtEffect = false;
    }
}
