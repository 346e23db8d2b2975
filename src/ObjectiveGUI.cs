/*
 * Shows the current objective as two stacked icons in the top-right corner, read from the scene's
 * ObjectiveLayout. changeObjective maps an objective type to two resource paths and loads them
 * into the layers list, which OnGUI draws for the owning view only. A change is spread through a
 * buffered RPC, so each client, including ones that join later, rereads the objective from its own
 * ObjectiveLayout instead of receiving it in the message.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectiveGUI : Photon.MonoBehaviour {


    public List<Texture2D> layers;
    public Rect imageRect;
    ObjectiveLayout mapObjectives;
    public string[] currentObjective;
    // activates to change objective GUI
    public int GUISize = 75;
    public int shrinkRate = 40;


	// Use this for initialization
	void Start () {
	
	}

    //initializer for required variables
    void Awake()
    {

        imageRect = new Rect(Screen.width - 75, 25, 100, 100);
        layers = new List<Texture2D>();
        // Two null entries exist so ChangeGUIIcons can assign layers[0] and layers[1] by index;
        // every path array it receives has two items.
        layers.Add(null);
        layers.Add(null);
        mapObjectives = GameObject.FindObjectOfType<ObjectiveLayout>();

        if (mapObjectives)
        {
            // Runs in Awake so the icons for the starting objective are loaded before the first
            // OnGUI.
            this.changeObjective(mapObjectives.getCurrentObjective());
        }
        else
        {

            Debug.LogError("Error ObjectiveGUI.cs: Missing map objectives!  Make sure an ObjectiveLayout component exists in the scene!");
        }

    }

	// Update is called once per frame
	void Update ()
    {
	}

    public void requestObjectiveChange(ObjectiveLayout.ObjectiveType nextObjective)
    {
        // The nextObjective argument is not sent; receivers use whatever their ObjectiveLayout
        // reports.
        photonView.RPC("changeAllObjectives", PhotonTargets.AllBuffered);
    }

    [RPC]
    public void changeAllObjectives()
    {
        ObjectiveLayout.ObjectiveType newObjective = mapObjectives.getCurrentObjective();
        string[] newGUIs = changeObjective(newObjective);
        ChangeGUIIcons(newGUIs);
    }
    


	public string[] changeObjective (ObjectiveLayout.ObjectiveType nextObj)
    {
        string[] filepaths = { "GUIIcons/AtticDoor", "GUIIcons/Lock" };
        
        // Unmatched types fall to default and keep the attic door paths set above.
        switch (nextObj)
        {
            case ObjectiveLayout.ObjectiveType.ATTIC_DOOR:
                filepaths = new string[] { "GUIIcons/AtticDoor", "GUIIcons/Lock" };
                break;

            case ObjectiveLayout.ObjectiveType.ATTIC_KEY:
                filepaths = new string[] { "InventoryIcons/AtticKey", "GUIIcons/MagnifyingGlass" };
                break;

            case ObjectiveLayout.ObjectiveType.BASEMENT_DOOR:
                filepaths = new string[] { "GUIIcons/BasementDoor", "GUIIcons/Lock" };
                break;

            case ObjectiveLayout.ObjectiveType.BASEMENT_KEY:
                filepaths = new string[] { "InventoryIcons/BasementKey", "GUIIcons/MagnifyingGlass" };
                break;

            case ObjectiveLayout.ObjectiveType.EXIT_KEY:
                filepaths = new string[] { "InventoryIcons/ExitKey", "GUIIcons/MagnifyingGlass" };
                break;

            case ObjectiveLayout.ObjectiveType.EXIT_DOOR:
                filepaths = new string[] { "GUIIcons/ExitDoor" , "GUIIcons/Lock"};
                break;

            case ObjectiveLayout.ObjectiveType.ESCAPE:
                filepaths = new string[] { "GUIIcons/Escape", string.Empty };
                break;

            default:
                break;
        }
        ChangeGUIIcons(filepaths);
        return filepaths;
    }

    private void ChangeGUIIcons(string[] filepaths)
    {
        for (int i = 0; i < filepaths.Length; i++)
        {
            // An empty path clears its layer, as ESCAPE does for the lock icon; a path that fails
            // to load leaves the old texture in place.
            if (filepaths[i] == string.Empty)
            {
                layers[i] = null;
                continue;
            }
            Texture2D current = Resources.Load<Texture2D>(filepaths[i]);
            if (current)
            {
                layers[i] = current;
            }
        }
    }

    void OnGUI()
    {
        if (photonView.isMine)
        {
            for (int i = 0; i < layers.Count; i++)
            {
                if (layers[i])
                {
                    // Both layers share the same top-left corner; layer 0 is 75 pixels square and
                    // layer 1 is 75 − 40 = 35, so the second icon sits small over the first one's
                    // corner.
                    GUI.DrawTexture(new Rect(Screen.width - 125, 25, (GUISize - i * shrinkRate), (GUISize - i * shrinkRate)), layers[i]);
                }
            }
        }
    }
}
