/*
 * Destroys its game object once timer, counted down in seconds each frame, reaches zero.
 */
using UnityEngine;

public class SD_T : MonoBehaviour
{

    public float timer;
    void Start()
    {
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            Destroy(this.gameObject);
        }
    }
    void OnDrawGizmos()
    { }
}
