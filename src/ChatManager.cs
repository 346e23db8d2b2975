/*
 * Keeps a four-line chat log for each player and sends chat text and coloured announcements to
 * every client over Photon RPCs. Pressing T on the owned view opens an input field, and Return
 * sends the text through sendChatMessage. On each client, sendChatMessage pushes the text into the
 * log of every active player's ChatManager via queueMessage. queueMessage calls deleteOldestEntry
 * to shift the text array and its parallel colour array down one slot, then writes slot 0, which
 * OnGUI draws lowest on screen. The owner also streams its text array so that other clients mirror
 * it.
 */
using UnityEngine;
using System.Linq;

public class ChatManager : Photon.MonoBehaviour
{
    private static bool displayChat = true;
    /// <summary>
    /// Static, so it is shared by every ChatManager in the process, and T cannot open a second
    /// input field while one is already open.
    /// </summary>
    public static bool usingChat = false;
    private GUISkin skin;

    /// <summary>
    /// chatBox and chatInfo run in parallel by slot, with slot 0 the newest; chatInfo holds each
    /// slot's colour, and a null entry is drawn in white.
    /// </summary>
    private string[] chatBox;
    private ChatItem[] chatInfo;
    private string inputField = string.Empty;
    private int activeMessages = 4;
    /// <summary>
    /// The field is drawn only after T has been released, so the keystroke that opened chat is not
    /// typed into it.
    /// </summary>
    private bool chatBoxButtonUp;

    private PlayerInfo senderInfo;

    // Use this for initialization
    void Start()
    {
        chatBox = new string[this.activeMessages];
        chatInfo = new ChatItem[this.activeMessages];
        this.clearChat();
        
        // PlayerInfo must sit on the same object; its PlayerName becomes the sender name of every
        // message sent from here.
        this.senderInfo = GetComponent<PlayerInfo>();
        Debug.Log(this.senderInfo.PlayerName);
    }

    private void clearChat()
    {
        for (int i = 0; i < this.activeMessages - 1; i++)
        {
            this.chatBox[i] = string.Empty;
            chatInfo[i] = null;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnGUI()
    {
        if (!displayChat)
        {
            return;
        }
        // Every player object carries a ChatManager, so only the owning client's copy reads keys
        // and draws.
        if (photonView.isMine)
        {
            GUI.contentColor = Color.white;
            if (Input.GetKeyDown(KeyCode.T) && !ChatManager.usingChat)
            {
                Screen.lockCursor = false;
                ChatManager.usingChat = true;
                this.inputField = string.Empty;
                chatBoxButtonUp = false;
            }
            if (Input.GetKeyUp(KeyCode.T) && !chatBoxButtonUp)
            {
                this.chatBoxButtonUp = true;
            }
           
            if (ChatManager.usingChat && chatBoxButtonUp)
            {
                bool returnPressed = Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return;
                // Return is checked before the field is drawn; an empty field only closes chat and
                // relocks the cursor, without sending.
                if (returnPressed)
                {
                    if (this.inputField != null && inputField != string.Empty)
                    {
                        photonView.RPC("sendChatMessage", PhotonTargets.All, this.senderInfo.PlayerName, this.inputField);
                        this.inputField = string.Empty;
                    }
                    ChatManager.usingChat = false;
                    Screen.lockCursor = true;
                }
                

                GUI.SetNextControlName("Chat input field");
                this.inputField = GUI.TextField(new Rect(10, Screen.height - 50, 250, 20), this.inputField, 30);
                // Focus is forced each frame so typing goes into this 30-character field.
                GUI.FocusControl("Chat input field");
            }
            
            // The label y is Screen.height - 70 - i*20. At a height of 1080, slot 0 sits at 1010
            // and slot 3 at 950, so newer lines appear lower.
            for (int i = 0; i < this.activeMessages; i++)
            {
                if (chatBox[i] != null)
                {
                    if (chatInfo[i] != null)
                    {
                        GUI.contentColor = chatInfo[i].textColor;
                    }
                    else
                    {
                        GUI.contentColor = Color.white;
                    }
                    GUI.Label(new Rect(10, Screen.height - 70 - (i * 20), 400, 25), chatBox[i]);

                }
            }
        }
    }

    [RPC]
    public void sendChatMessage(string sender, string message)
    {
        PlayerManager playerManager = GameObject.FindObjectOfType<PlayerManager>();

        if (playerManager)
        {
            for (int i = 0; i < playerManager.ActivePlayers.Length; i++)
            {
                ChatManager chatManager = playerManager.ActivePlayers[i].GetComponent<ChatManager>();
                if (chatManager)
                {
                    chatManager.queueMessage(sender, message, Color.white);
                }
            }
        }
    }

    [RPC]
    public void sendAnnouncement(string message, byte r, byte g, byte b)
    {
        PlayerManager playerManager = GameObject.FindObjectOfType<PlayerManager>();

        if (playerManager)
        {
            for (int i = 0; i < playerManager.ActivePlayers.Length; i++)
            {
                ChatManager chatManager = playerManager.ActivePlayers[i].GetComponent<ChatManager>();
                if (chatManager)
                {
                    Color32 color = new Color32(r, g, b, 255);
                    chatManager.queueMessage(message, color);
                }
            }
        }
    }

    public void requestMessageToAllUsers(string message, Color32 color)
    {
        // Only r, g and b are sent; sendAnnouncement rebuilds the colour with alpha 255.
        photonView.RPC("sendAnnouncement", PhotonTargets.All, message, color.r, color.g, color.b);
    }

    public void queueMessage(string message)
    {
        // Count() on an array counts every slot, nulls included, so it equals the array length.
        // With the full-size array the shift runs on every call and empties slot 0 for the new
        // entry.
        if (chatBox.Count() >= this.activeMessages)
        {
            deleteOldestEntry();
        }
        // Only the text is written here; the shift leaves chatInfo[0] null, so this line is drawn
        // white.
        chatBox[0] = message;
    }

    public void queueMessage(string message, Color color)
    {
        if (chatBox.Count() >= this.activeMessages)
        {
            deleteOldestEntry();
        }

        this.chatInfo[0] = ScriptableObject.CreateInstance<ChatItem>();
        this.chatInfo[0].sender = string.Empty;
        this.chatInfo[0].message = message;
        chatInfo[0].textColor = color;

        chatBox[0] = message;
    }

    public void queueMessage(string sender, string message, Color color)
    {
        if (chatBox.Count() >= this.activeMessages)
        {
            deleteOldestEntry();
        }

        this.chatInfo[0] = ScriptableObject.CreateInstance<ChatItem>();
        this.chatInfo[0].sender = sender;
        this.chatInfo[0].message = message;
        chatInfo[0].textColor = color;

        chatBox[0] = sender + ": " + message;
    }

    private void deleteOldestEntry()
    {
        // The method rebuilds both arrays one slot down and drops the last entry, e.g. [a,b,c,d]
        // becomes [null,a,b,c]; the caller fills slot 0.
        string[] tempMessageChain = new string[this.activeMessages];
        ChatItem[] tempInfo = new ChatItem[this.activeMessages];

        for (int i = 0; i < (chatBox.Count() - 1); i++)
        {
            tempMessageChain[i + 1] = this.chatBox[i];
            tempInfo[i + 1] = this.chatInfo[i];
        }
        chatBox = tempMessageChain;
        chatInfo = tempInfo;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting && photonView.isMine)
        {
            // The owner sends its text lines; readers replace their text but keep their own
            // chatInfo colours.
            stream.SendNext(this.chatBox);
        }
        else
        {
            this.chatBox = (string[])stream.ReceiveNext();
        }
    }
}
