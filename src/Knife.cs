/*
 * Knife damage through a child DamageVolume that stays active while canKill holds. Hitting
 * anything not tagged Player clears canKill and switches the volume off for good.
 */
using UnityEngine;

public class Knife : MonoBehaviour {
    Rigidbody knifeBody;
    DamageVolume damageVolume;
    bool canKill;
	// Use this for initialization
	void Start () 
	{
        knifeBody = GetComponent<Rigidbody>();
        damageVolume = GetComponentInChildren<DamageVolume>();
        canKill = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
        // The volume is only ever switched on here, so once canKill is false it stays off.
        if(canKill)
        {
            damageVolume.gameObject.SetActive(true);
        }
        else
        {

        }
	}

    void OnCollisionEnter(Collision other)
    {
        if(other.transform.tag != "Player")
        {
            canKill = false;
            damageVolume.gameObject.SetActive(false);
        }
    }
}
