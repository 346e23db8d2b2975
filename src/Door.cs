/*
 * A door that swings open on every client: Interact(caller) sends OnOpenDoor to all, and Update
 * then eases the door toward a 30-degree yaw.
 */
using UnityEngine;

public class Door : Interactable
{
    float currentRotation = 0;
    bool isOpening = false;
    bool isOpen = false;
    float rotationAmount = 30.0f;
	// Use this for initialization
	void Start () 
	{
		
	}

    void Update()
    {
        if(isOpening == true)
        {
            if(currentRotation >= rotationAmount)
            {
                isOpening = false;
                isOpen = true;
            }
            // currentRotation is a frame counter that adds 0.05 each frame, not a measured angle.
            // Opening therefore stops after 600 frames (30 / 0.05), whatever angle the door has
            // reached.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0.0f, rotationAmount, 0.0f), Time.deltaTime * 0.05f);
            currentRotation += 0.05f;
        }
    }

	void UpdateInput () 
	{
		
	}
    public virtual void Interact()
    {
        isOpening = true;
    }

    public override void Interact(GameObject caller)
    {
        photonView.RPC("OnOpenDoor", PhotonTargets.All);
        Debug.Log("OPEN");
    }

    [RPC]
    void OnOpenDoor()
    {
        isOpening = true;
    }

    /// <summary>
    /// isOpening is sent whenever the stream is writing, without checking who owns the view.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(isOpening);
        }
        else
        {
            this.isOpening = (bool)stream.ReceiveNext();
        }
    }
}
