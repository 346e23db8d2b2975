/*
 * Places objective items on random spawn points collected by its trigger and keeps their spawning
 * in step across clients. OnTriggerStay gathers ObjectiveSpawn colliders into objectiveSpawns and
 * arms gameReady. Update then schedules spawnObjectives after spawnTime, where the master picks
 * random spawns and sends buffered SpawnAtPoint RPCs carrying a freshly allocated view ID. Each
 * client instantiates the prefab with that ID, marks the spawn occupied and drops it from its
 * list. The master then parents the item to the spawn's parent through attachParent.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectiveManager : Photon.MonoBehaviour
{
    /// <summary>
    /// Counts the objectives placed on this client; SpawnAtPoint increments it, and it is checked
    /// against numObjectivesMax.
    /// </summary>
    private int currentObjectives;
    public int numObjectivesMax = 2;
    public string spawnName = "ObjectiveSpawn";
    public float spawnTime = .5f;

    public List<ObjectiveSpawn> objectiveSpawns;
    public GameObject objectivePrefab;
    public string prefabName;

    private bool gameReady;

    // Use this for initialization
    void Start()
    {
    }

    void Awake()
    {
    }

    public void spawnObjectives()
    {
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("Spawning Objectives...");
            // Each attempt picks a spawn at random, and one that lands on an occupied spawn places
            // nothing, so fewer than numObjectivesMax can appear.
            for (int i = 0; i < numObjectivesMax; i++)
            {
                SpawnRandomObjective(prefabName);
            }
            // Turning off the trigger stops OnTriggerStay from re-arming gameReady after the
            // master's pass.
            this.GetComponent<Collider>().enabled = false;
        }
    }

    public void init()
    {
        this.gameReady = true;
    }

    [RPC]
    private void initializeList()
    {
        this.objectiveSpawns = new List<ObjectiveSpawn>();
    }

    // Update is called once per frame
    void Update()
    {
        if (PhotonNetwork.inRoom && gameReady)
        {
            Invoke("spawnObjectives", spawnTime);
            // gameReady acts as a one-shot flag: clearing it right after scheduling queues one
            // Invoke per arming.
            gameReady = false;
        }
    }

    public void SpawnDroppedObjective(string objectivePrefab, Vector3 spawnLocation)
    {
        // The view ID is allocated once here and shared through the buffered RPC, so every
        // client's copy of the dropped item uses the same ID.
        int objectiveID = PhotonNetwork.AllocateViewID();
        photonView.RPC("SpawnAtPlayerLocation", PhotonTargets.AllBuffered, objectivePrefab, objectiveID, spawnLocation);
    }

    [RPC]
    private void SpawnAtPlayerLocation(string objectivePrefabstring, int objectiveID, Vector3 spawnLocation)
    {
        // Instantiates the objectivePrefab field at the given spot.
        GameObject spawnedObjective = Instantiate(objectivePrefab, spawnLocation, Quaternion.identity);
        spawnedObjective.GetPhotonView().viewID = objectiveID;
        Debug.Log("Objective spawned at " + spawnLocation);
    }

    public void SpawnRandomObjective(string objectivePrefab)
    {
        if (this.objectiveSpawns.Count != 0)
        {
            if (currentObjectives < numObjectivesMax)
            {
                int randomIndex = Random.Range(0, this.objectiveSpawns.Count);
                ObjectiveSpawn currentSpawn = this.objectiveSpawns[randomIndex];

                if (!currentSpawn.occupied)
                {
                    int objectiveID = PhotonNetwork.AllocateViewID();
                    // The spawn's place, not the index in this client's own list, names it on every client.
                    photonView.RPC("SpawnAtPoint", PhotonTargets.AllBuffered, objectivePrefab, objectiveID, currentSpawn.transform.position);
                }
            }
            else
            {
                Debug.Log("Cannot spawn objective: Max objectives number met");
            }
        }
    } // end SpawnRandomObjective method

    [RPC]
    private void SpawnAtPoint(string objectivePrefabstring, int objectiveID, Vector3 spawnPosition)
    {
        // The spawn is matched by position, which every client shares; Unity's Vector3 ==
        // tolerates tiny float differences.
        ObjectiveSpawn currentSpawn = System.Array.Find(FindObjectsOfType<ObjectiveSpawn>(), sp => sp.transform.position == spawnPosition);
        GameObject spawnedObjective = Instantiate(objectivePrefab, currentSpawn.transform.position, Quaternion.identity);
        spawnedObjective.GetPhotonView().viewID = objectiveID;

        // The spawn must have a parent with a PhotonView, and the item is attached to that view.
        int parentID = currentSpawn.gameObject.transform.parent.gameObject.GetComponent<PhotonView>().viewID;
        
        // Only the master sends attachParent, so the parenting goes out once and is buffered for
        // late joiners.
        if (objectiveID != 0 && PhotonNetwork.isMasterClient)
        {
            photonView.RPC("attachParent", PhotonTargets.AllBuffered, objectiveID, parentID);
        }
        currentSpawn.occupied = true;
        this.objectiveSpawns.Remove(currentSpawn);
        currentObjectives++;

        Debug.Log("Objective spawned at " + currentSpawn.transform.position);
    } // end SpawnAtPoint method

    [RPC]
    private void attachParent(int childID, int parentID)
    {
        // Both objects are looked up by view ID, so the parenting lands on the matching objects on
        // each client.
        GameObject child = PhotonView.Find(childID).gameObject;
        GameObject parent = PhotonView.Find(parentID).gameObject;
        if (parent && child)
        {
            child.gameObject.transform.parent = parent.gameObject.transform;
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {        
        if (stream.isWriting)
        {
            if (photonView.isMine)
            {
            }
        }
        else
        {
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Only objects named exactly spawnName count, and Contains keeps each spawn in the list
        // once. gameReady is set on every stay step, whatever the collider is.
        if (other.gameObject.name == this.spawnName)
        {
            ObjectiveSpawn sp = other.gameObject.GetComponent<ObjectiveSpawn>();
            if (sp && !this.objectiveSpawns.Contains(sp))
            {
                this.objectiveSpawns.Add(sp);
            }
        }
        this.gameReady = true;
    }
}
