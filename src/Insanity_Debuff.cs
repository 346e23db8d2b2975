/*
 * Applies screen effects that grow as the player's sanity falls, and cuts movement speed once
 * sanity reaches zero. Awake caches the parent controller, the Sanity component and the camera
 * effects with their base values. ExecuteDebuff, called right after AddComponent, saves default
 * speeds, adds an untimed "Insane" row and enables the effects. Start then zeroes the effects
 * until Update rescales them each frame. RemoveInsanity restores speeds and base values, disables
 * the effects, drops the row and destroys the component.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class Insanity_Debuff : Debuff {
	FirstPersonController modifier; //modifier = caller 
	float runSpeedHolder;
	MotionBlur blur;
	Vignetting vignette;
	VortexEffect vortex;
	public float blurIntensity;
	float vignetteIntensity;
	Vector2 vortexRadius;
	public float effectAmount = 1.0f;
	Sanity playerSanity;
    float defaultWalkSpeed;
    float defaultRunSpeed;
	
	// Use this for initialization
	void Start () {
		modifier = GetComponentInParent<FirstPersonController> ();
		runSpeedHolder = modifier.GetRunSpeed ();
		blur = GetComponentInChildren<MotionBlur> ();
		blurIntensity = blur.blurAmount;

		vignette = GetComponentInChildren<Vignetting> ();
		vignetteIntensity = vignette.intensity;

		vortex = GetComponentInChildren<VortexEffect> ();
		vortexRadius = vortex.radius;

		vignette.intensity = 0.0f;
		vortex.radius = Vector2.zero;
		blur.blurAmount = 0;
        
	}

	void Awake () {
		modifier = GetComponentInParent<FirstPersonController> ();
		playerSanity = GetComponentInParent<Sanity> ();
		blur = GetComponentInChildren<MotionBlur> ();
		blurIntensity = blur.blurAmount;
		
		vignette = GetComponentInChildren<Vignetting> ();
		vignetteIntensity = vignette.intensity;
		
		vortex = GetComponentInChildren<VortexEffect> ();
		vortexRadius = vortex.radius;
	}
	
	// Update is called once per frame
	void Update () {
		// Scales from 1 at zero sanity down toward 0. For example, sanity equal to maxSanity *
		// effectStart gives 0.1 / 1.1, about 0.09.
		effectAmount = 0.1f / (0.1f + (playerSanity.getSanity() / (playerSanity.maxSanity * playerSanity.effectStart)));

		Debug.Log ("EFFECT AMOUNT: " + effectAmount);

		// Multiplies the base values saved in Awake, so repeated frames do not compound.
		blur.blurAmount = blurIntensity * (effectAmount);
		vignette.intensity = vignetteIntensity * (effectAmount);
		vortex.radius = vortexRadius * (effectAmount);

		if (playerSanity.getSanity () <= 0.0f) {
            
			// At zero sanity, walking is cut to half the saved walk speed, and running is capped
			// at the full saved walk speed.
			modifier.SetWalkSpeed(defaultWalkSpeed / 2.0f); 
			modifier.SetRunSpeed(defaultWalkSpeed);
		}
	}

	public override void ExecuteDebuff(){
		if (modifier == null) {
			Debug.Log("Insanity_Debuff: no modifier found!");
			return;
		}

        defaultWalkSpeed = modifier.GetWalkSpeed();
        defaultRunSpeed = modifier.GetRunSpeed();
        guiItem = ScriptableObject.CreateInstance<DebuffGUIItem>();
		guiItem.init ("Insane", float.PositiveInfinity);
		GetComponent<DebuffManager> ().guiList.Add (guiItem);
		
		
        if (vortex && !vortex.enabled)
        {
            vortex.enabled = true; 
        }
        
        if (vignette && !vignette.enabled)
        {
            vignette.enabled = true;
        }
        
        if (blur && !blur.enabled)
        {
            blur.enabled = true;
        }
        
	}

	public override void RemoveInsanity(){
        modifier.SetWalkSpeed(defaultWalkSpeed);
        modifier.SetRunSpeed(defaultRunSpeed);

        vignette.intensity = vignetteIntensity; 
		blur.blurAmount = blurIntensity;
		vortex.radius = vortexRadius;

		// Effects are both reset to their base values and switched off, so a later ExecuteDebuff
		// starts from the base values.
		vignette.enabled = false; //necessary or will glitch
		vortex.enabled = false;
		blur.enabled = false;

		GetComponent<DebuffManager> ().guiList.Remove (guiItem);
		Destroy (this); //remove it
		
		

	}

	void OnGUI() {
		if (this.photonView.isMine) {
			int labelHeight = 100;
			int labelWidth = 200;
			GUI.Label(new Rect(Screen.width/2 - 50, labelHeight, labelWidth, labelHeight), "FIND A TEAMMATE");
		}

	}

}
