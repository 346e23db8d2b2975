/*
 * Sets creak volume from the door's angular speed. Start begins the clip at a random point between
 * 0 and 5.4 seconds.
 */
using UnityEngine;

public class Door_SFX : MonoBehaviour {
    public float doorSoundVolume;
    public AudioSource creekingNoise;
    public float randomStartTime;
	// Use this for initialization
	void Start () 
	{
        randomStartTime = Random.Range(0.0f, 5.4f);
        GetComponent<AudioSource>().time = randomStartTime;
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Speeds of 0.09 or less mute the sound and speeds above 1 are capped at full volume; 0.5
        // rad/s plays at 0.5.
        doorSoundVolume = GetComponent<Rigidbody>().angularVelocity.magnitude;
        if(doorSoundVolume <= 0.09f)
        {
            doorSoundVolume = 0;
        }
        if(doorSoundVolume > 1.0f)
        {
            doorSoundVolume = 1.0f;
        }
        GetComponent<AudioSource>().volume = doorSoundVolume;
	}
}
