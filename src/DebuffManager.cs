using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One on-screen row. time counts down in DebuffManager.Update, and PositiveInfinity means untimed,
/// shown by name only.
/// </summary>
public class DebuffGUIItem : ScriptableObject {
	public string name;
	public float time;
	public Texture2D icon;

	void Start() {
	}

	void Update() {

	}

	public void init(string debuffName, float activeTime){
		name = debuffName;
		time = activeTime;
	}

	public void init(string debuffName, float activeTime, Texture2D debuffIcon){
		name = debuffName;
		time = activeTime;
		icon = debuffIcon;
	}

}

/// <summary>
/// Holds at most one slow, stun or insanity component at a time. "just killed" stacks a new
/// component on every call.
/// </summary>
public class DebuffManager : MonoBehaviour {


	public List<DebuffGUIItem> guiList;

	// Use this for initialization
	void Start () {
		// Debuffs add themselves to this list, so AddDebuff must not run before this Start.
		guiList = new List<DebuffGUIItem> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Row timers tick here, once a frame; OnGUI can run several times a frame.
		for(int i = 0; i < guiList.Count; ++i) {
			guiList[i].time -= Time.deltaTime;
		}
	}


	public void AddDebuff(string debuffName, float duration) {
		// Unknown names do nothing.
		switch (debuffName) {
		case "slow":
			if (gameObject.GetComponent<Slow_Debuff> () == null) {
				Slow_Debuff slow;
				slow = gameObject.AddComponent<Slow_Debuff> ();
				slow.SetDuration(duration);
				slow.ExecuteDebuff ();			
			}
			
			break;

		case "stun":
			if (gameObject.GetComponent<Stun_Debuff> () == null) {
				Stun_Debuff stun;
				stun = gameObject.AddComponent<Stun_Debuff> ();
				stun.SetDuration(duration);
				stun.ExecuteDebuff ();		

			}
			break;

		case "insane":
			if (gameObject.GetComponent<Insanity_Debuff> () == null) {
				Insanity_Debuff insane;
				insane = gameObject.AddComponent<Insanity_Debuff> ();
				// Insanity takes no duration and lasts until RemoveInsanity.
				insane.ExecuteDebuff ();		
				
			}
			break;

		case "just killed":
			Just_Killed_Debuff justKilled;
			justKilled = gameObject.AddComponent<Just_Killed_Debuff>();
			justKilled.SetDuration(duration);
			justKilled.ExecuteDebuff();
			break;
			
		}
	}

	void OnGUI() {

		if (GetComponent<PhotonView>().isMine) {
			for(int i = 0; i < guiList.Count; ++i) {
				
				//Only draw items with a time greater than zero
				if (guiList[i].time > 0) {
					float x = 10;
					// Rows are 30 px apart, starting 30 px above the middle. At 1080 px the rows
					// are at 510, 540 and so on.
					float y = Screen.height/2f - 30 + (i*30); 
					Texture2D icon = guiList[i].icon;
					
					
					if (icon){
						GUI.DrawTexture(new Rect(x, y, icon.width, icon.height), icon);
						x+=icon.width + 5;
					}
					
					if (guiList[i].time == float.PositiveInfinity) {
						GUI.Label(new Rect(x, y, 200, 30), guiList[i].name);

					}else {
						GUI.Label(new Rect(x, y, 200, 30), guiList[i].name + " " + guiList[i].time.ToString("F2"));
					}
				}
				// Expired rows keep their index, so later rows do not move up.
			}
		}
	}



}
