/*
 * Turns this object's camera and Rotate on and shows message below the screen center. One overload
 * also turns a given player camera off.
 */
using UnityEngine;

public class SpawnCamera : MonoBehaviour
{
    public string message = string.Empty;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void SwitchCameras(Camera playerCam)
    {
        playerCam.enabled = false;
        this.GetComponent<Camera>().enabled = true;
        this.GetComponent<Rotate>().enabled = true;
    }

    public void SwitchCameras()
    {
        this.GetComponent<Camera>().enabled = true;
        this.GetComponent<Rotate>().enabled = true;
    }

    void OnGUI()
    {
        // The label is 300 wide, centered horizontally and starting 100 pixels below the middle of
        // the screen.
        GUI.Label(new Rect(Screen.width / 2 - 150, Screen.height / 2 + 100, 300, 300), message);
    }

}
