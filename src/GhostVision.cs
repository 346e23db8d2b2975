/*
 * Sets up what a dead player's ghost sees, only on the client that owns it. Start outlines each
 * key's desk and drawer in the key's own colour, gives flashlight pickups the Standard shader and
 * paints the killer with KillerMaterial. It also outlines exit doors, dims the ambient light,
 * turns on camera effects and gives ghost walls GhostMaterial. Update then keeps each remaining
 * key's mesh on keyMaterial. All of this runs only on the owning client, so other players' views
 * are unchanged.
 */
using UnityEngine;

public class GhostVision : Photon.MonoBehaviour {
    public Material GhostMaterial;
    public Material KillerMaterial;
    public Material keyMaterial;
    private int numKeys;
    /// <summary>
    /// Filled only in the owner's Start; Update reads it only under the same isMine check, so on
    /// other clients it stays null and unread.
    /// </summary>
    Key[] keys;
    void Start() {
        
         if (photonView.isMine) {
            GameObject[] ghostWalls = GameObject.FindGameObjectsWithTag("Ghost Wall");
            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            keys = FindObjectsOfType<Key>();
            //Handles key shaders/ materials
            for (int i=0; i < keys.Length; i++) {
                Color keyPartColor;
                // The colour comes from the key's own renderer or, if it has none, from the first
                // renderer among its children.
                if(keys[i].GetComponent<Renderer>() != null) {
                    keyPartColor = keys[i].GetComponent<Renderer>().material.GetColor("_Color");
                }
                else {
                    keyPartColor = keys[i].GetComponentInChildren<Renderer>().material.GetColor("_Color");
                }
                
                Shader outlineShader = Shader.Find("Outlined/Silhouetted Diffuse");
                
                //Desk and drawer, for a key that still lies in its desk (not a dropped or carried one)

                if(keys[i].gameObject.transform.parent != null && keys[i].gameObject.transform.parent.parent != null && keys[i].gameObject.transform.parent.parent.FindChild("obj_desk") != null) {
                // Reached only when the key's grandparent has a child named obj_desk; the drawer
                // below is looked up under the key's parent instead. A key moved out of that
                // hierarchy, such as a dropped or carried one, gets no outline.
                keys[i].gameObject.transform.parent.parent.FindChild("obj_desk").GetComponent<Renderer>().material.shader = outlineShader;
                keys[i].gameObject.transform.parent.parent.FindChild("obj_desk").GetComponent<Renderer>().material.SetColor("_Color", keyPartColor);
                keys[i].gameObject.transform.parent.parent.FindChild("obj_desk").GetComponent<Renderer>().material.SetColor("_OutlineColor", keyPartColor);
                // Outline width for the silhouette shader; drawers and doors use the same 0.005.
                keys[i].gameObject.transform.parent.parent.FindChild("obj_desk").GetComponent<Renderer>().material.SetFloat("_Outline", 0.005f);
                }
                

                if(keys[i].gameObject.transform.parent != null && keys[i].gameObject.transform.parent.FindChild("obj_desk_drawer") != null) {
                keys[i].gameObject.transform.parent.FindChild("obj_desk_drawer").GetComponent<Renderer>().material.shader = outlineShader;
                keys[i].gameObject.transform.parent.FindChild("obj_desk_drawer").GetComponent<Renderer>().material.SetColor("_Color", keyPartColor);
                keys[i].gameObject.transform.parent.FindChild("obj_desk_drawer").GetComponent<Renderer>().material.SetColor("_OutlineColor", keyPartColor);
                keys[i].gameObject.transform.parent.FindChild("obj_desk_drawer").GetComponent<Renderer>().material.SetFloat("_Outline", 0.005f);
                }
            } 


           
            // Flashlight pickups share the Interactable tag with exit doors, so each object is
            // checked for a Flashlight_Pickup component.
            GameObject[] flashlight = GameObject.FindGameObjectsWithTag("Interactable");

            foreach ( GameObject currFlashlight in flashlight) {
                if( currFlashlight.GetComponent<Flashlight_Pickup>() != null) {
                    currFlashlight.GetComponentInChildren<Renderer>().material.shader = Shader.Find("Standard");
                }
            }
            
            foreach ( GameObject player in players) {
                Debug.Log("PlayerID: " + player.GetPhotonView().viewID);
                // GetEnabled is true on the player whose Attack ran OnEnable; because that
                // SetEnabled RPC is buffered, it reaches this ghost even though the ghost spawns
                // mid-game.
                if(player.GetComponentInChildren<Attack>().GetEnabled()) {
                    setKillerMaterial(KillerMaterial, player); 
                }
            }
            
            int numExits = 0;
            GameObject[] exitDoor = GameObject.FindGameObjectsWithTag("Interactable");
            foreach (GameObject currDoor in exitDoor) {
                if(currDoor.GetComponent<ExitDoor>() != null) {
                    numExits++;
                    
                    Color doorColor = currDoor.GetComponent<Renderer>().material.GetColor("_Color");
                    Shader outlineShader = Shader.Find("Outlined/Silhouetted Diffuse");
                        if (outlineShader != null) {
                        Debug.Log("This should display something: " + outlineShader);
                        }
                    currDoor.GetComponent<Renderer>().material.shader = outlineShader;
                    currDoor.GetComponent<Renderer>().material.SetColor("_Color", doorColor);
                    currDoor.GetComponent<Renderer>().material.SetColor("_OutlineColor", doorColor);
                    currDoor.GetComponent<Renderer>().material.SetFloat("_Outline", 0.005f);
                }
            }

            // Dims the scene to a 0.15 grey for this client.
            RenderSettings.ambientLight = new Color(0.15f, 0.15f, 0.15f, 1);

            Camera camera = this.GetComponentInChildren<Camera>();
            // The camera and each effect are optional; any that are missing are skipped.
            if (camera) {
                Vignetting vis = camera.GetComponent<Vignetting>();
                if (vis) {
                    vis.enabled = true;
                }
                EdgeDetectEffectNormals edect = camera.GetComponent<EdgeDetectEffectNormals>();
                if(edect) {
                    edect.enabled = true;
                }
            }
            for (int i = 0; i < ghostWalls.Length; i++) {
                setTransparency(ghostWalls[i]);
            }
        }
    }

    void Update()
    {
        if(photonView.isMine) {
            for (int i = 0; i < keys.Length; i++) {
                // Comparing sharedMaterial first means the material is reassigned only when it
                // differs, and destroyed keys are skipped by the null test.
                if(keys[i] != null && keys[i].gameObject.transform.FindChild("obj_key") != null && keys[i].gameObject.transform.FindChild("obj_key").GetComponent<Renderer>().sharedMaterial != keyMaterial) {
                    keys[i].gameObject.transform.FindChild("obj_key").GetComponent<Renderer>().material = keyMaterial;
                }
            }
        }
    }

    void setKillerMaterial(Material killerMat, GameObject obj) {
        if (obj != null) {

            // The killer gets killerMat on its own renderer and through the ColorChange in its
            // children, so both must exist on every player.
            obj.GetComponent<Renderer>().material = killerMat;
            obj.GetComponentInChildren<ColorChange>().updateMaterial(killerMat);
        }
        
    }
    /// <summary>
    /// Tints the material red for colour and outline, then swaps in an outline shader looked up by
    /// name.
    /// </summary>
    void setKillerShader(GameObject obj) {
        obj.GetComponent<Renderer>().material.SetColor("_Color", Color.red);
        obj.GetComponent<Renderer>().material.SetColor("_OutlineColor", Color.red);
        obj.GetComponent<Renderer>().material.shader = Shader.Find("Outlined/Silhoutted Diffuse");
    }
    /// <summary>
    /// Gives the same red outline as setKillerShader, but swaps the shader before setting the
    /// colours.
    /// </summary>
    void SetKeyShader(GameObject obj) {
        Debug.Log("SURPIRSE BITS");
        obj.GetComponent<Renderer>().material.shader = Shader.Find("Outlined/Silhoutted Diffuse");
        obj.GetComponent<Renderer>().material.SetColor("_Color", Color.red);
        obj.GetComponent<Renderer>().material.SetColor("_OutlineColor", Color.red);

    }

    /// <summary>
    /// Replaces the wall's material outright with GhostMaterial.
    /// </summary>
    void setTransparency(GameObject obj) {
        obj.GetComponent<Renderer>().material = GhostMaterial;
    }

}
