/*
 * A light that any player can switch on or off for everyone. Interact sends a buffered toggleLamp
 * to all clients.
 */
using UnityEngine;

//Lamp is fully photonized
public class Lamp : Interactable
{
    public GameObject lampLight;
    bool isOn = true;
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public override void Interact(GameObject caller)
    {
        // Because the RPC is buffered, late joiners replay every toggle in order and end up in the
        // same on/off state.
        photonView.RPC("toggleLamp", PhotonTargets.AllBuffered);
        Debug.Log("LAMP TOGGLED");
    }

    [RPC]
    void toggleLamp()
    {
        if (lampLight)
        {
             // Each call flips the light's own active flag, so two toggles return it to where it
             // started.
             lampLight.SetActive(!lampLight.activeSelf);
        }
    }

    /// <summary>
    /// Only isOn travels through the stream; toggleLamp changes the light object, not this field.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting && photonView.isMine)
        {
            stream.SendNext(isOn);
        }
        else
        {
            this.isOn = (bool)stream.ReceiveNext();
        }
    }
}
