/*
 * A table tray that slides open and shut on every client. Interact chooses open or close from
 * isOpen and sends the matching RPC, buffered, to all. Each RPC starts MoveTo, which slides the
 * tray between the position stored in Start and a point 0.75 units forward over 0.25 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Fully photonized
public class OpenTable : Interactable {

    public GameObject tray;
    bool isOpen;
    Vector3 pos;
    float openDistance = .75f;
    float openTime = .25f;

	// Use this for initialization
	void Start ()
    {
        //store original position
        pos = tray.transform.position;
	}

    // Update is called once per frame
    void Update()
    {
    }

    public override void Interact(GameObject caller)
     {
         if (!isOpen)
         {
             // Buffered RPCs replay every open and close in order for late joiners.
             photonView.RPC("OnOpenTable", PhotonTargets.AllBuffered);
             Debug.Log("TABLE OPENED");
         }
         else
         {
             photonView.RPC("OnCloseTable", PhotonTargets.AllBuffered);

             Debug.Log("TABLE CLOSED");
         }
    }

    [RPC]
    void OnOpenTable()
    {
        // The open point uses the tray's forward at the moment of the call; isOpen flips at once,
        // before the slide ends.
        StartCoroutine(MoveTo(tray, pos, pos + tray.transform.forward * openDistance, openTime));
        isOpen = true;
    }

     [RPC]
     void OnCloseTable()
    {
        StartCoroutine(MoveTo(tray, pos + tray.transform.forward * openDistance, pos, openTime));
        isOpen = false;
    }
     IEnumerator MoveTo(GameObject mover, Vector3 source, Vector3 target, float moveTime) 
     {
         var startTime = Time.time;
         // t is elapsed time over moveTime: after 0.125 s the tray is halfway, 0.375 units out.
         while (Time.time < startTime + moveTime) 
         {
             mover.transform.position = Vector3.Lerp(source,target, (Time.time - startTime) / moveTime);
             yield return null;
         }

         // The loop can end on a frame short of t = 1, so the tray is snapped exactly onto the
         // target.
         mover.transform.position = target;
     }

    /// <summary>
    /// isOpen is sent whenever the stream is writing, without an ownership check.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(isOpen);
        }
        else
        {
            this.isOpen = (bool)stream.ReceiveNext();
        }
    }
}
