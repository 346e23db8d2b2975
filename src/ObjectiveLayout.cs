/*
 * Tracks which objective of a map's ordered list is active and spreads changes to all clients. On
 * start, the master picks the first entry. requestObjectiveChange sends a buffered RPC that sets
 * currentObjective everywhere and tells the ObjectiveGUI instances on the calling client.
 */
using UnityEngine;

public class ObjectiveLayout : Photon.MonoBehaviour{
    public enum ObjectiveType
    {
        /// <summary>
        /// -1 marks "none" and keeps the real objectives numbered from 0; values cross the network
        /// as int.
        /// </summary>
        NO_OBJECTIVE = -1,
        ATTIC_KEY,
        ATTIC_DOOR,
        BASEMENT_KEY,
        BASEMENT_DOOR,
        EXIT_KEY,
        EXIT_DOOR,
        ESCAPE,
        MURDER
    }

    public ObjectiveType[] mapObjectiveOrder;
    public ObjectiveType currentObjective;

	// Use this for initialization; only the master starts the objectives, so a late joiner keeps
	// the progress that the buffered changes bring it.
	void Start () {
        if (PhotonNetwork.isMasterClient) {
            currentObjective = findNextObjective(ObjectiveType.NO_OBJECTIVE);
            this.requestObjectiveChange(currentObjective);
        }
    }

    void Awake()
    {
    }

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// With the order [ATTIC_KEY, ATTIC_DOOR, ESCAPE], ATTIC_KEY gives ATTIC_DOOR and ESCAPE, the
    /// last entry, gives ESCAPE again. MURDER, which is absent from the list, gives NO_OBJECTIVE.
    /// </summary>
    public ObjectiveType findNextObjective(ObjectiveType lastObjective)
    {        
        if (lastObjective == ObjectiveType.NO_OBJECTIVE)
        {
            return mapObjectiveOrder[0];
        }
         
        ObjectiveType nextObjective = ObjectiveType.NO_OBJECTIVE;

        int i=0;
        for (; i < mapObjectiveOrder.Length; i++)
        {
            if (mapObjectiveOrder[i] == lastObjective)
            {
                nextObjective = mapObjectiveOrder[i];
                break;
            }
        }

        if (nextObjective == ObjectiveType.NO_OBJECTIVE || nextObjective == mapObjectiveOrder[mapObjectiveOrder.Length - 1])
        {
            return nextObjective;
        }
        else
        {
            return mapObjectiveOrder[i + 1];
        }
    }

    public void requestObjectiveChange(ObjectiveType nextObjective)
    {
        photonView.RPC("changeObjective", PhotonTargets.AllBuffered, (int) nextObjective);
        // The GUI update runs only on this client; other clients receive only the buffered
        // currentObjective.
        changeAllObjectives(nextObjective);
    }

    [RPC]
    private void changeObjective(int nextObj)
    {
        currentObjective = (ObjectiveType) nextObj;
    }

    public void changeAllObjectives(ObjectiveType nextObj)
    { 
        ObjectiveGUI[] allObjectives = GameObject.FindObjectsOfType<ObjectiveGUI>();
        for (int i = 0; i < allObjectives.Length; i++)
        {
            allObjectives[i].requestObjectiveChange(nextObj);

        }
    }

    public ObjectiveType getCurrentObjective()
    {
        return currentObjective;
    }
}
