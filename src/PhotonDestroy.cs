/*
 * Removes a networked object on every client by RPC. A second variant also switches to the spawn
 * camera and sets its message. Both requests are buffered to all clients, but only the owning
 * client's copy acts on them.
 */
using UnityEngine;
using Photon;

public class PhotonDestroy : Photon.MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void requestDestroy()
    {

        // Buffered, so clients that join the room later also receive the call.
        this.photonView.RPC("destroyObject", PhotonTargets.AllBuffered);
    }

    public void requestDestroyCameraSwitch(string message)
    {
        this.photonView.RPC("destroyAndSwitchCamera", PhotonTargets.AllBuffered, message);
    }

    [RPC]
    void destroyObject()
    {

        if (photonView.isMine && this.photonView != null)
        {

            // A nonzero instantiation id marks a view created through PhotonNetwork.Instantiate,
            // which is removed over the network along with its buffered RPCs; otherwise the object
            // is only destroyed locally.
            if (this.photonView.instantiationId != 0)
            {
                Debug.Log("Deleting Player with ID: " + this.photonView.viewID);
                PhotonNetwork.RemoveRPCs(this.photonView);
                PhotonNetwork.Destroy(this.photonView);
                PhotonNetwork.UnAllocateViewID(this.photonView.viewID);
            }
            else
            {
                Debug.Log("Local Delete");
                Destroy(this.gameObject);
            }
        }
    }

    [RPC]
    void destroyAndSwitchCamera(string message)
    {
        if (photonView.isMine)
        {
            SpawnCamera cam = FindObjectOfType<SpawnCamera>();
            if (cam)
            {
                // Enables the spawn camera and its Rotate; SpawnCamera.OnGUI then draws the
                // message.
                cam.SwitchCameras();
                cam.message = message;
            }

            if (this.photonView != null)
            {

                if (this.photonView.instantiationId != 0)
                {
                    Debug.Log("Deleting Player with ID: " + this.photonView.viewID);
                    PhotonNetwork.RemoveRPCs(this.photonView);
                    PhotonNetwork.Destroy(this.photonView);
                    PhotonNetwork.UnAllocateViewID(this.photonView.viewID);
                }
                else
                {
                    Debug.Log("Local Delete");
                    Destroy(this.gameObject);
                }
            }
        }
    }
}
