using UnityEngine;

public class Rotate : MonoBehaviour
{

    public float X;
    public float Y;
    public float Z;
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Angles are degrees per physics step. With a 0.02 s fixed step, Y = 1 turns 50 degrees per
    /// second.
    /// </summary>
    void FixedUpdate()
    {
        // This is our  clean, constant rotate.
        transform.Rotate(X, Y, Z);
    }
}
