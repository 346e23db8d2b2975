/*
 * Changes how this object is rendered: updateColor tints the renderer's second material (index 1),
 * and updateMaterial replaces its main material.
 */
using UnityEngine;

public class ColorChange : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void updateColor(Color newColor)
    {
        this.GetComponent<Renderer>().materials[1].color = newColor;
        if (this.GetComponent<Renderer>() != null)
        {
            Debug.Log("FOUND THE RENDERER");
        }
    }
    
    public void updateMaterial( Material mat )
    {
        this.GetComponent<Renderer>().material = mat;
    }
}
