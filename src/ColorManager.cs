/*
 * Holds a pool of eight shirt colours and hands out random ones without reuse. getRandomColor
 * picks an index and broadcasts a buffered removeColor, so every client, including late joiners
 * replaying the buffer, deletes the same index from an identically ordered list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorManager : MonoBehaviour {
    public List<Color> availableColors;

    // Use this for initialization
    void Start () {
        availableColors = new List<Color>();
        initColors();
    }

    private void initColors()
    {
        availableColors.Add(Color.blue);
        availableColors.Add(Color.red);
        availableColors.Add(Color.green);
        availableColors.Add(Color.yellow);
        availableColors.Add(new Color32(148, 0, 211, 255));
        availableColors.Add(new Color32(255, 102, 0, 255));
        availableColors.Add(Color.cyan);
        availableColors.Add(Color.magenta);
    }

    // Update is called once per frame
    void Update () {
	
	}

    public Color getRandomColor()
    {
        // The integer upper bound is exclusive, so the index runs from 0 to Count-1. Once every
        // colour is taken, Count is 0 and the lookup below throws.
        int index = Random.Range(0, availableColors.Count);
        Color color = availableColors[index];
        GetComponent<PhotonView>().RPC("removeColor", PhotonTargets.AllBuffered, index);
        Debug.Log("COLOR INDEX " + index);
        return color;
    }

    [RPC]
    public void removeColor(int index)
    {
        availableColors.RemoveAt(index);
    }
}
