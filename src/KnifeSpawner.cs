using UnityEngine;
using UnityEngine.SceneManagement;

public class KnifeSpawner : Photon.MonoBehaviour
{
    public Transform spawnPoint;
    public string knifePrefabName;

    public bool knifeSpawned;
    PlayerCounter pc;
    // Use this for initialization
    void Start ()
    {
        spawnPoint = this.transform;
        knifeSpawned = false;
        pc = GameObject.FindObjectOfType<PlayerCounter>();

        // Make sure to remove any existing knives in the scene... They aren't destroyed on load because they are "PUN-networked" instantiated objects
        this.RemoveExistingKnives();
    }

    public void OnGUI()
    {
        if (knifeSpawned)
        {
        }
    }

    /// <summary>
    /// Only the owner decides. It spawns when numAlive is 1 or 0 and removes when more than 1 are
    /// alive, and the knifeSpawned flag stops a spawn on every physics step.
    /// </summary>
    void FixedUpdate()
    {
        if (photonView.isMine)
        {
            //Local client can determine to spawn a knife or destroy the knife
            if (pc && pc.numAlive <= 1 && knifeSpawned == false)
            {
                Debug.Log("Spawning Knife");
                SpawnKnife();
                knifeSpawned = true;
            }

            if (pc && pc.numAlive > 1 && knifeSpawned == true)
            {
                RemoveExistingKnives();
                knifeSpawned = false;
            }
        }
    }

    void SpawnKnife()
    {
            // Group 0. The knife belongs to the client that owns this spawner.
            PhotonNetwork.Instantiate(this.knifePrefabName, this.spawnPoint.position, this.spawnPoint.rotation, 0);
            knifeSpawned = true;
    }

    [RPC]
    void SetKnifeSpawn(bool kSpawn)
    {
        knifeSpawned = kSpawn;
    }

    private void RemoveExistingKnives()
    {
        Knife[] knives = FindObjectsOfType<Knife>();

        if (knives != null && knives.Length > 0)
        {
            for (int i = 0; i < knives.Length; ++i)
            {
                PhotonNetwork.Destroy(knives[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Non-owners take knifeSpawned from the owner's stream, so they never spawn on their own.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting && photonView.isMine)
        {
            stream.SendNext(knifeSpawned);  // but all clients want to know if the knife has been spawned.
        }
        else
        {
            knifeSpawned =(bool) stream.ReceiveNext(); // but all clients want to know if the knife has been spawned.
        }
    }
}
