/*
 * Makes a player's child Light work as a networked flashlight. Only the owning client moves the
 * light to the camera's pose each frame and turns F presses into a toggleFlashlight RPC sent to
 * all clients. The owner also streams the light's enabled state through OnPhotonSerializeView.
 * FixedUpdate sets the light object's PhotonView synchronization to UnreliableOnChange while lit
 * and to Off while dark.
 */
using UnityEngine;

public class Flashlight : Photon.MonoBehaviour {

    private Light flashlight;
    private Camera playerCamera;
    private bool isLightOn;


    void Start()
    {

    }
	
    void Awake()
    {
        flashlight = GetComponentInChildren<Light>();
        playerCamera = GetComponentInChildren<Camera>();
                
        // On the owning client only, renderers of Interactable objects that carry a
        // Flashlight_Pickup get the Standard shader.
        if (photonView.isMine)
        {
            GameObject[] cabinets = GameObject.FindGameObjectsWithTag("Interactable");

            foreach(GameObject go in cabinets)
            {
                if (go.GetComponent<Flashlight_Pickup>() != null)
                {
                    go.GetComponentInChildren<Renderer>().material.shader = Shader.Find("Standard");
                }
            }
        }



        if (flashlight == null)
        {
            Debug.Log("player doesn't have a flashlight component");
        }
        else
        {
            // isLightOn starts true only when a Light was found, and toggleFlashlight flips it
            // together with enabled, so the two stay paired.
            isLightOn = true;
        }

        if (playerCamera == null)
        {
            Debug.Log("Camera is broken");
        }
    }

    void Update()
    {
        CheckInput();
        UpdateLightPosition();
    }

    void FixedUpdate()
    {
        if (flashlight.enabled)
        {
            flashlight.gameObject.GetPhotonView().synchronization = ViewSynchronization.UnreliableOnChange;
                return;
        }

        flashlight.gameObject.GetPhotonView().synchronization = ViewSynchronization.Off;

    }

    //if F is pressed, toggle the flashlight on all clients
    void CheckInput()
    {
        if (Input.GetKeyDown("f"))
        {
            if(photonView.isMine)
                photonView.RPC("toggleFlashlight", PhotonTargets.All);
        }
    }

    //make the light follow the camera around
    void UpdateLightPosition()
    {
        if (photonView.isMine)
        {
            flashlight.transform.position = playerCamera.transform.position;
            flashlight.transform.rotation = playerCamera.transform.rotation;
        }
    }

    [RPC]
    void toggleFlashlight()
    {
        flashlight.enabled = !flashlight.enabled;
        isLightOn = !isLightOn;
    }

    //send light stats to all machines
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if(stream.isWriting && photonView.isMine)
        {
            stream.SendNext(flashlight.enabled);
        }
        else
        {
            // Receiving clients take the owner's value, which overrides any local toggle.
            flashlight.enabled = (bool)stream.ReceiveNext();
        }
    }

}
