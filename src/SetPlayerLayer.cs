/*
 * Puts the owning client's player object and all its descendants on layer 10, walking the
 * hierarchy depth-first; other clients' copies keep their layers.
 */
using UnityEngine;

public class SetPlayerLayer : Photon.MonoBehaviour
{

    void Start()
    {
        if (photonView.isMine)
        {
            SetLayerRecursively(gameObject, 10);
        }
    }

    void Update()
    {

    }

    public void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }
        obj.layer = newLayer;
        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }
}
