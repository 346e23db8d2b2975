using UnityEngine;
using System.Collections;

/// <summary>
/// Base for timed effects. Subclasses set their effect in ExecuteDebuff, undo it in OnRemove or
/// RemoveInsanity, and list themselves in DebuffManager.
/// </summary>
public class Debuff : Photon.MonoBehaviour {

	//Debuff's should take the player stat modifiers and then call debuff manager to assign that debuff
	//Debuff Manager will handle the rest

	public float deathTimer = 1.0f;
	public DebuffGUIItem guiItem;

	public void Start () {
	}

	protected void Update () {
		deathTimer -= Time.deltaTime;

		//Make this bitch go away
		if (deathTimer <= 0.0f) {
			StartCoroutine(OnRemove());
		}
	}

	public virtual void ExecuteDebuff(){

	}

	public virtual System.Collections.IEnumerator OnRemove() {
		return null;
	}

	//important to let inheriting classes know base function ends so we call remove insanity, and it is there if not overriden
	public virtual void RemoveInsanity() {

	}

	/// <summary>
	/// Call this before ExecuteDebuff, because subclasses read deathTimer there to size their wait.
	/// </summary>
	public void SetDuration(float newTime) {
		deathTimer = newTime;

	}


}
