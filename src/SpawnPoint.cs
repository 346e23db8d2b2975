/*
 * Marks a spawn point as blocked, either through a buffered RPC or when colliders enter its
 * trigger, and shares the flag through Photon serialization.
 */
using UnityEngine;
using Photon;

public class SpawnPoint : Photon.MonoBehaviour
{
    public bool blocked;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void requestBlock()
    {
        photonView.RPC("block", PhotonTargets.AllBuffered);
    }

    [RPC]
    private void block()
    {
        blocked = true;
    }


    void OnTriggerEnter(Collider other)
    {
        blocked = true;
    }

    void OnTriggerExit(Collider other)
    {
        // One flag with no count, so the latest enter or exit event decides its value.
        blocked = false;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        if (stream.isWriting)
        {
            stream.SendNext(blocked);
        }
        else
        {
            blocked = (bool)stream.ReceiveNext();
        }

    }


}
