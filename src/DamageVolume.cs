/*
 * Acts as the hit trigger for a melee swing. The first collider tagged Player that is not the
 * owner recorded by setOwner gets a requestDamage RPC on all clients. The volume then deactivates
 * itself, so each activation lands at most one hit.
 */
using UnityEngine;

public class DamageVolume : Photon.MonoBehaviour {

    public GameObject volumePrefab;
    int ownerID;

    public int Damage = 50;
    public int BackstabDamage = 100;

   

   

    void Start () {

    }
	
	// Update is called once per frame
	void Update () {

	}

    void OnTriggerEnter(Collider other)
    {

        if (other.transform.GetInstanceID() != ownerID && other.transform.tag == "Player")
        {
            Debug.Log("PLAYER HIT BY DAMAGE VOLUME");
            HealthSystem health = other.GetComponent<HealthSystem>();
            if (health != null)
            {
                if (BackstabDamage != 0)
                {
					float hitRotation = other.gameObject.transform.rotation.eulerAngles.y;
					// The attacker's facing comes from the grandparent transform, so the volume
					// must sit two levels below the attacking player.
					float attackerRotation = this.transform.parent.transform.parent.transform.rotation.eulerAngles.y;
                    Debug.Log("HIT ROTATIONS: " + attackerRotation + " hit: " + hitRotation);
                    float angleLimit = 20;
                    // DeltaAngle gives the signed shortest difference in degrees: a victim yaw of
                    // 350 and an attacker yaw of 5 give 15, which is within 20, so both face the
                    // same way and it counts as a backstab.
                    float angleDiff = Mathf.DeltaAngle(hitRotation, attackerRotation);

                    if (angleDiff >= -angleLimit && angleDiff <= angleLimit)
                    {
                        health.GetComponent<PhotonView>().RPC("requestDamage", PhotonTargets.All, BackstabDamage);
                        Debug.Log("BACKSTABBED");
                    }
                    else
                    {
                        health.GetComponent<PhotonView>().RPC("requestDamage", PhotonTargets.All, Damage);
                    }
                }
                else
                {
                    health.GetComponent<PhotonView>().RPC("requestDamage", PhotonTargets.All, Damage);
                }
            }
            this.gameObject.SetActive(false);
        }
    }


    void OnTriggerStay(Collider other)
    {
    }

    public void setOwner()
    {
        ownerID = this.transform.parent.GetInstanceID();
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        if (stream.isWriting) {
        }
    }



}
