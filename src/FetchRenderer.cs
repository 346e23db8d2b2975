/*
 * Exposes a Renderer and a Material as public, serialized fields.
 */
using UnityEngine;

public class FetchRenderer : MonoBehaviour
{
    public Renderer renderer;
    public Material mat;
    // Use this for initialization
    void Start()
    {

    }

    void Awake()
    {
    }

    void Update()
    {
    }

}
