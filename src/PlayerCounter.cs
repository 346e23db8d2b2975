/*
 * Tracks the connected and living player counts for a Photon room. Changes go through the master
 * client: requestIncrement and requestDecrement ask it to adjust numAlive. It then broadcasts the
 * new value with a buffered setPlayers call, so every client, late joiners included, ends up with
 * the same count.
 */
using UnityEngine;
using Photon;


public class PlayerCounter : Photon.MonoBehaviour {
	
    private int numConnected;
    public int numAlive;



    // Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
    }


    public int getLivingPlayers()
    {
        return numAlive;
    }

    public int getNumConnected()
    {
        return numConnected;
    }
    public void requestIncrement()
    {
        // Only the master client applies the change, and the RPC name string must match the method
        // name exactly.
        photonView.RPC("incremenetPlayer", PhotonTargets.MasterClient);
    }

    public void requestDecrement()
    {
        photonView.RPC("decrementPlayer", PhotonTargets.MasterClient);
    }

    public void requestRefresh()
    {
        if ( PhotonNetwork.isMasterClient )
        {
            photonView.RPC("refreshPlayers", PhotonTargets.AllBuffered);
        }
    }

    public void requestEmpty()
    {
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("reset", PhotonTargets.AllBuffered);
        }
    }

    public void requestSet(int num)
    {
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("setPlayers", PhotonTargets.AllBuffered, num);
        }
    }



    [RPC]
    public void refreshPlayers()
    {
        // Counts everyone in the room and treats one of them as not alive; with four players,
        // numConnected is 4 and numAlive is 3.
        numConnected = PhotonNetwork.playerList.Length;
        numAlive = numConnected - 1;
    }


    [RPC]
    public void decrementPlayer()
    {
        if (PhotonNetwork.isMasterClient)
        {
            this.numAlive--;
            photonView.RPC("setPlayers", PhotonTargets.AllBuffered, numAlive);
            Debug.Log("PLAYERS ALIVE: " + numAlive);
        }
    }

    [RPC]
    public void incremenetPlayer()
    {
        if (PhotonNetwork.isMasterClient)
        {
            this.numAlive++;
            photonView.RPC("setPlayers", PhotonTargets.AllBuffered, numAlive);
            Debug.Log("PLAYERS ALIVE: " + numAlive);
        }        
    }

    [RPC]
    public void reset()
    {
        numConnected = 0;
        numAlive = 0;
    }

    [RPC]
    private void setPlayers(int playerNum)
    {
        numAlive = playerNum;
    }

    /// <summary>
    /// When the view observes this component, the owner writes numAlive and the other clients
    /// overwrite theirs with the received value.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        if (stream.isWriting)
        {
            stream.SendNext(numAlive);
        }
        else
        {
            numAlive = (int)stream.ReceiveNext();
        }

    }
}
