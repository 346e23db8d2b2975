using UnityEngine;

public class GlowingOrb : Photon.MonoBehaviour {

	float units = 0.5f;
	
	Light pulseLight;
	//This should eventually randomised
	public float pulseRange = 4;
	public float pulseMinimum = 1;
	public float pulseSpeed = 4;
	
	public float speed;
	private Vector3 direction;
	private float min;
	private float max;

	
	// Use this for initialization
	void Start () {
		pulseLight = GetComponentInChildren<Light>();
		// The orb bobs between its starting height and 0.5 units below it, starting downward.
		max = gameObject.transform.position.y;
		min = gameObject.transform.position.y - units;
		direction = Vector3.down;
	}
	
	// Update is called once per frame
	void Update () {
		// The range runs back and forth between pulseMinimum and pulseRange. With 1, 4 and speed
		// 4, one 1→4 sweep takes 0.75 s.
		pulseLight.range = pulseMinimum + Mathf.PingPong(Time.time * pulseSpeed, pulseRange - pulseMinimum);
		//Added for floating Orbs
		gameObject.transform.Translate(direction * speed * Time.deltaTime);
		
		//Simple vector addition to ensure the orbs move properly
		if(gameObject.transform.position.y >= max) {
			direction = Vector3.down;
		}
		if(gameObject.transform.position.y <= min) {
			direction = Vector3.up;
		}
	}
    void OnDestroy() {
    }


}
