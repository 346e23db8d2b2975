using UnityEngine;

public class CameraShake : MonoBehaviour {


	public float shakeAmount = 0.7f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ShakeCamera()
	{
		// Each call moves to a new random offset up to shakeAmount from the parent.
		transform.localPosition = Random.insideUnitSphere* shakeAmount;
	}
}
