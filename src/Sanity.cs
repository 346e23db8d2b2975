/*
 * Keeps a sanity value between 0 and maxSanity, drives the insanity debuff from it and draws it as
 * a bar for the owning player. Callers such as ViewKiller change it every frame through
 * IncrementSanity and DecrementSanity. Update compares it with the effectStart fraction to either
 * add the debuff or clear the debuff and its camera effects.
 */
using UnityEngine;

public class Sanity : Photon.MonoBehaviour
{
    public float maxSanity;
    float currentSanity;
    public Vector2 barSize = new Vector2(200, 50);
    public float effectStart = 0.25f; //25%
       
    private float barDisplay;
    private Vector2 barPos;
    public Texture2D barEmpty;
    public Texture2D barFilled;

    void Start()
    {
        currentSanity = maxSanity;
        // Centered horizontally using the screen width read at Start.
        barPos.x = (Screen.width / 2) - (barSize.x / 2);
        barPos.y = 50;
    }

    void Update()
    {
        barDisplay = currentSanity / maxSanity;
        // With maxSanity 100 and effectStart 0.25, the debuff is requested every frame while
        // sanity is 25 or less.
        if (currentSanity <= effectStart * maxSanity)
        {
            this.GetComponentInParent<DebuffManager>().AddDebuff("insane", 0.0f);
        }
        else if(currentSanity > effectStart * maxSanity && GetComponentInParent<Insanity_Debuff>() != null)
        {
            RemoveSanity();            
        }     
    }
    private void RemoveSanity()
    {
        GetComponentInParent<Insanity_Debuff>().RemoveInsanity();
        if (GetComponentInChildren<MotionBlur>().enabled)
        {
            GetComponentInChildren<MotionBlur>().enabled = false;
        }
        if (GetComponentInChildren<Vignetting>().enabled)
        {
            GetComponentInChildren<Vignetting>().enabled = false;
        }
        if (GetComponentInChildren<VortexEffect>().enabled)
        {
            GetComponentInChildren<VortexEffect>().enabled = false;
        }
    }
    public void IncrementSanity(float incrementAmount)
    {
        // Scaled by Time.deltaTime, so the amount acts as a rate per second when called every
        // frame.
        currentSanity += incrementAmount * Time.deltaTime;
        if (currentSanity >= maxSanity)
        {
            currentSanity = maxSanity;
        }
    }

    public void DecrementSanity(float decrementAmount)
    {
        currentSanity -= decrementAmount * Time.deltaTime;
        if (currentSanity <= 0)
        {
            currentSanity = 0;
        }
    }

    public float getSanity()
    {
        return currentSanity;
    }

    void OnGUI()
    {
        if (photonView.isMine)
        {
            GUI.BeginGroup(new Rect(barPos.x, barPos.y, barSize.x, barSize.y));
            GUI.Box(new Rect(0, 0, barSize.x, barSize.y), barEmpty);
            // The inner group clips the filled box to barDisplay of the width; at 0.6 with width
            // 200, 120 pixels of it show.
            GUI.BeginGroup(new Rect(0, 0, barSize.x * barDisplay, barSize.y));
            GUI.Box(new Rect(0, 0, barSize.x, barSize.y), barFilled);
            GUI.EndGroup();
            GUI.EndGroup();
            GUI.Label(new Rect(barPos.x, barPos.y - 25, barSize.x, barSize.y), "SANITY");
        }
    }

}
