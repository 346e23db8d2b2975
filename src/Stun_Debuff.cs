using UnityEngine;
using System.Collections;

/// <summary>
/// Disables the CharacterController for deathTimer seconds, plays a sound and covers the owner's
/// screen.
/// </summary>
public class Stun_Debuff : Debuff {

	CharacterController characterControllerModifier;
	public Texture  stunEffectTexture;
	public AudioClip stunSoundEffect;
	bool displayStunEffect;
    float maxWalkSpeed;
    float maxJumpSpeed;
    float maxRunSpeed;
	// Use this for initialization
	void Start () {
		characterControllerModifier = GetComponent<CharacterController>();
        stunEffectTexture = Resources.Load("Stun_Screen_Texture") as Texture;
        stunSoundEffect = Resources.Load("Stun_Sound") as AudioClip;
       
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void Awake () {
        characterControllerModifier = GetComponent<CharacterController>();
        // Loaded in Awake so ExecuteDebuff, which runs before Start, has the texture and clip.
        stunEffectTexture = Resources.Load("Stun_Screen_Texture") as Texture;
        stunSoundEffect = Resources.Load("Stun_Sound") as AudioClip;
    }

	public override void ExecuteDebuff() {
		displayStunEffect = true; //in case insane is also on
		characterControllerModifier.enabled = false; //disable movement
		GetComponent<AudioSource> ().clip = stunSoundEffect;
		GetComponent<AudioSource>().Play();
		guiItem = ScriptableObject.CreateInstance<DebuffGUIItem>();
		// A finite time makes DebuffManager show a countdown next to the Warning icon.
		guiItem.init("Stunned", deathTimer, (Texture2D)Resources.Load ("DebuffIcons/Warning"));
		GetComponent<DebuffManager>().guiList.Add(guiItem);

		StartCoroutine(OnRemove());
	}
	
	public override System.Collections.IEnumerator OnRemove() {
		
		yield return new WaitForSeconds(deathTimer); //wait before putting it back
		
		//seems to see this as already destroyed on the other clients
		if (characterControllerModifier) { //if we are still here
			characterControllerModifier.enabled = true;
		}
		// The overlay is hidden before the component is destroyed.
		displayStunEffect = false;
		GetComponent<DebuffManager> ().guiList.Remove (guiItem);
		Destroy (this);//remove from the game object


	}



	public void OnGUI(){

		// Only the owner sees the overlay. It is stretched to the full screen with alpha blending.
		if(displayStunEffect && photonView.isMine){
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), stunEffectTexture, ScaleMode.StretchToFill, true);
		}
        
    }


}
