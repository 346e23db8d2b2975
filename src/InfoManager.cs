/*
 * Shows a panel in the lobby only, where the player types a name of up to 15 characters.
 * getPlayerInfo returns that text, and NetworkManager sends it to the other clients when the
 * player spawns.
 */
using UnityEngine;

public class InfoManager : Photon.MonoBehaviour
{
    private string username = string.Empty;
    private int maxUsernameChar = 15;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


    void OnGUI()
    {
        if (PhotonNetwork.insideLobby)
        {
            // The panel's left edge is Screen.width / 2.5 - 400, e.g. a 1000 px screen gives 0 and
            // a 1920 px screen gives 368.
            float scaleWidth = Screen.width / 2.5f;
            GUI.Box(new Rect(scaleWidth - 400f, Screen.height / 3f, 300f, 300f), string.Empty);
            GUILayout.BeginArea(new Rect(scaleWidth - 400f, Screen.height / 3f, 300f, 300f));
            GUI.color = Color.green;
            GUILayout.Box("Player Information");
            GUI.color = Color.white;
            GUILayout.Label("Player Name: ");
            this.username = GUILayout.TextField(this.username, maxUsernameChar);
            GUILayout.EndArea();
        }
    }

    public string getPlayerInfo()
    {
        return this.username;
    }
}
