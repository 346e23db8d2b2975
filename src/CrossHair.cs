using UnityEngine;

/// <summary>
/// Swaps to interactTexture while looking at an Interactable or Holdable in reach. For a Holdable
/// it also shows its holdDuration under the centre.
/// </summary>
public class CrossHair : Photon.MonoBehaviour {

	public Texture crossHairTexture;
	public Texture interactTexture;
	Texture currentCrosshair;
	PhotonView myPV;
	string holdDuration = string.Empty;
	// Use this for initialization
	void Start () {
		currentCrosshair = crossHairTexture; // Set default to base cross hair
		myPV = GetComponentInParent <PhotonView>();

	}
	
	// Update is called once per frame
	void Update () {
		UpdateInteraction();
	}

	void UpdateInteraction() {
		Vector3 rayOrigin = transform.forward;
		RaycastHit hit;
	
		// Uses the same 0.5 offset and 3.5 reach as Controller's interaction rays, taken from this
		// transform.
		if (Physics.Raycast((transform.position + rayOrigin * 0.5f ), (rayOrigin), out hit, 3.5f)) {
			if (hit.transform.tag == "Interactable") {
				currentCrosshair = interactTexture; // Set cross hair to to interact when target interactable
				holdDuration = string.Empty;
				
			}
			else if(hit.transform.tag == "Holdable") {
				currentCrosshair = interactTexture;//this crosshair is actually interactable just too lazy to add held crosshair animation change
				// Holdable-tagged objects must carry a Holdable component.
				holdDuration = hit.transform.gameObject.GetComponent<Holdable>().holdDuration.ToString(); //this needs to have a collider otherwise shit wont work on another layer not default
			}
			else {
				currentCrosshair = crossHairTexture;  // back to default after not targeting interactable
				holdDuration = string.Empty; // Back to nothing
			}
		}
		else {
			currentCrosshair = crossHairTexture;
			holdDuration = string.Empty;
		}
	}
	
	
	//Draws the Crosshair
	void OnGUI() {
		
		// Every copy raycasts, but only the owning client draws.
		if(myPV.isMine) {
			// Centred on screen. A 32 px texture on a 1920 px wide screen starts at x = 944.
			GUI.DrawTexture(new Rect(Screen.width / 2 - currentCrosshair.width / 2, Screen.height / 2 - currentCrosshair.height / 2,
			                         currentCrosshair.width, currentCrosshair.height), currentCrosshair);

			if (holdDuration != null && holdDuration != string.Empty) {
				GUI.Label(new Rect(Screen.width /2 + currentCrosshair.width/4 , Screen.height / 2 + currentCrosshair.height/2,
				                   currentCrosshair.width, currentCrosshair.height), holdDuration);
			}

		}
	}
	
}
