using UnityEngine;
using System.Collections;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// Halves walk and run speed, then after deathTimer seconds doubles the speeds current then, as
/// Slow_Debuff does, so each halving is undone by one doubling in either order.
/// </summary>
public class Just_Killed_Debuff : Debuff {
	FirstPersonController modifier; //modifier = caller 

	float storeRunSpeed;
    float storeWalkSpeed;
    float originalWalkSpeed;
    float originalRunSpeed;
	
	// Use this for initialization
	void Start () {

		modifier = GetComponentInParent<FirstPersonController> ();

	}

	void Awake () {
		// ExecuteDebuff runs after Awake and before Start, so only a FirstPersonController on this
		// same object lets it act.
		modifier = GetComponent<FirstPersonController> ();
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void ExecuteDebuff(){
        if (modifier != null)
        {
            storeWalkSpeed = modifier.GetWalkSpeed();
            storeRunSpeed = modifier.GetRunSpeed();

            // Each stacked instance halves the speeds current when it starts.
            modifier.SetWalkSpeed(storeWalkSpeed / 2);
            modifier.SetRunSpeed(storeRunSpeed / 2);

            guiItem = ScriptableObject.CreateInstance<DebuffGUIItem>();
            guiItem.init("Tainted", float.PositiveInfinity);
            GetComponent<DebuffManager>().guiList.Add(guiItem);
            StartCoroutine(OnRemove());
        }
	}

	public override System.Collections.IEnumerator OnRemove() {
		// The wait is fixed to deathTimer at the moment ExecuteDebuff starts the coroutine.
		yield return new WaitForSeconds(deathTimer); //wait before putting it back
        Debug.Log("pre walk - run:" + storeWalkSpeed + " " + storeRunSpeed); 
		modifier.SetWalkSpeed(modifier.GetWalkSpeed() * 2);
		modifier.SetRunSpeed(modifier.GetRunSpeed() * 2);
        Debug.Log("post walk - run:" + modifier.GetWalkSpeed() + " " + modifier.GetRunSpeed());
		GetComponent<DebuffManager> ().guiList.Remove (guiItem);
		Destroy (this);//remove from the game object
	}

	/// <summary>
	/// Counts the instances on this object, 0 when there are none.
	/// </summary>
	int getNumberOfDebuffs() {
		Just_Killed_Debuff[] list = GetComponents<Just_Killed_Debuff> ();
		if (list != null && list.Length > 0) {
			return list.Length;
		}

		return 0;
	}
}
