/*
 * Carries a player's display name over Photon, sent by the owning client through the view's
 * serialization.
 */
using UnityEngine;

public class PlayerInfo : Photon.MonoBehaviour
{
    private int NetworkID = -1;
    public string PlayerName = string.Empty;
    public Color shirtColor = Color.white;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        // Only the owner sends the name; in every other case it is read from the stream.
        if (stream.isWriting && photonView.isMine)
        {
            stream.SendNext(this.PlayerName);
        }
        else
        {
            this.PlayerName = (string)stream.ReceiveNext();
        }

    }
}
