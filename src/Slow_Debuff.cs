/*
 * Halves the owner's walk and run speed when executed. After deathTimer seconds, OnRemove doubles
 * whatever speeds are current at that point, removes its on-screen row and destroys the component.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Characters.FirstPerson;

public class Slow_Debuff : Debuff {
	FirstPersonController modifier;
	// Use this for initialization
	void Start () {
		deathTimer = 2.5f;

		modifier = GetComponentInParent<FirstPersonController>();

	}
	
	// Update is called once per frame
	protected void Update () {

	}

	void Awake () {
		modifier = GetComponent<FirstPersonController> ();
		
	}

	public override void ExecuteDebuff() {

		if (modifier == null) {
			Debug.Log("SlowDebuff: no modifier found!");
		}
		Debug.Log ("Movement Speed: " + modifier.GetWalkSpeed ());
		modifier.SetWalkSpeed (modifier.GetWalkSpeed () / 2.0f);
		modifier.SetRunSpeed (modifier.GetRunSpeed () / 2.0f);

		guiItem = ScriptableObject.CreateInstance<DebuffGUIItem>();
        guiItem.init("Slowed", float.PositiveInfinity);
		GetComponent<DebuffManager>().guiList.Add(guiItem);
		StartCoroutine(OnRemove());
	}

	public override System.Collections.IEnumerator OnRemove() {
		yield return new WaitForSeconds(deathTimer);
		// Doubling the current speeds lets each overlapping halving be undone by its own doubling:
		// 8 halved twice gives 2, and two doublings return it to 8.
		modifier.SetWalkSpeed (modifier.GetWalkSpeed () * 2.0f);
		modifier.SetRunSpeed (modifier.GetRunSpeed () * 2.0f);
		
		GetComponent<DebuffManager>().guiList.Remove(guiItem);
		Destroy (this);//remove from the game object

	}
}
