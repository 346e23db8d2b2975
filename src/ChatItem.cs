using UnityEngine;

/// <summary>
/// Holds one chat line: its text, sender and display colour.
/// </summary>
public class ChatItem : ScriptableObject
{
    // Classes MUST extend monobehavior or scriptable obj
    public string message;
    public string sender;
    public Color textColor;

}
