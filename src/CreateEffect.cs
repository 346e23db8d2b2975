using UnityEngine;

public class CreateEffect : Photon.MonoBehaviour {

    public Vector3 trans;
    public GameObject glowingOrb;
    private float cooldown;
    public float effectTime = 10.0f;
    public float spawnDistance = 2.5f;

	// Use this for initialization
	void Start ()
	{
        cooldown = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
        trans = GetComponentInChildren<Camera>().transform.position;
        UpdateInput();
	}


    // Update input from keyboard/mouse
    private void UpdateInput()
    {
        // Right click places an effect at most once per effectTime seconds, owner only.
        if (photonView.isMine && Input.GetMouseButtonDown(1) && Time.time > cooldown)
        {
            // The cooldown equals the effect lifetime, so a player has at most one orb alive.
            cooldown = Time.time + effectTime;
            Debug.Log("I'm placable");
            SpawnEffect(trans,transform.rotation);
        }
    }

    private void SpawnEffect(Vector3 position, Quaternion rotation)
    {
        // Position is the camera's at the time of the click; each client instantiates its own
        // local copy.
        photonView.RPC("OnSpawnEffect", PhotonTargets.All, position, rotation);
        
    }

    [RPC]
    public void OnSpawnEffect(Vector3 position, Quaternion rotation)
    {
        // Offset uses this client's current forward vector, not the rotation sent with the RPC.
        GameObject effectObj = Instantiate(glowingOrb, position + transform.forward * spawnDistance,
                rotation);
        DestroyParticle(effectObj, effectTime);
        // Destory particle effect after a certain amount of time.
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    //Let effect system controll particle after creating gameobj
    private void DestroyParticle(GameObject go, float time)
    {
        Destroy(go, time);

    }
}
