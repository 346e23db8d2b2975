/*
 * Every randomTime seconds (60 at first, then a fresh random value between minTime and maxTime),
 * stops the AudioSource and plays a clip picked at random from soundList.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public AudioClip[] soundList;
	
	private float timeCounter = 0;
	private float randomTime = 60;
	public float minTime = 60;
	public float maxTime = 120;
	
	private int randMusicIndex = -1;

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		if(timeCounter > randomTime) {
			randomTime = Random.Range (minTime, maxTime);
			timeCounter = 0;
			GetComponent<AudioSource>().Stop();
			ChooseMusic ();
		}
		timeCounter += Time.deltaTime;
	}
	
	void ChooseMusic() {
		randMusicIndex = Random.Range(0, soundList.Length);
		GetComponent<AudioSource>().clip = soundList[randMusicIndex];
		GetComponent<AudioSource>().Play();
	}
}
