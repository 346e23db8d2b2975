/*
 * When the killer's player object wakes on its owning client, turns the ambient light grey and
 * enables vignetting and edge detection on its child camera, which must exist.
 */
using UnityEngine;

public class KillerVision : MonoBehaviour {
    
    public Color killerColor;
    // Use this for initialization
    void Start () {
        
    }

    void Awake() {
        if (GetComponent<PhotonView>().isMine) {
    
            killerColor = Color.gray;

            RenderSettings.ambientLight = killerColor;

            Camera camera = this.GetComponentInChildren<Camera>();

            Vignetting vis = camera.GetComponent<Vignetting>();
            if (vis) {
                vis.enabled = true;
            }

            EdgeDetectEffectNormals edect = camera.GetComponent<EdgeDetectEffectNormals>();
            if (edect) {
                edect.enabled = true;
            }

        } 
    }

    // Update is called once per frame
    void Update () {
    }



}
