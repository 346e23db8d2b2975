/*
 * Runs the killer's charged melee swing on the owning client. Each frame Update first schedules
 * the end of a landed swing, then reads the mouse to build charge. Once charge reaches
 * maxChargingTime, meleeAttack switches on the damage volume and adds a slow debuff to the
 * attacker. A swing stays live for attackTime seconds, except while isLookedAt holds it open.
 * OnEnable broadcasts a buffered SetEnabled RPC, so every client, late joiners included, can use
 * GetEnabled to tell which player is the killer.
 */
using UnityEngine;

public class Attack : Photon.MonoBehaviour {

    public float Cooldown = 2f;
    private float attackTime = 0.6f;
    public float currentCooldown;
    public bool hasAttacked;
    public GameObject attackDamageVolume;

    public float chargingTime;
    public float maxChargingTime = 1;
    public float slowDebuffTime = 2.5f;

    public bool isLookedAt;

    public Vector2 barSize = new Vector2(60, 20);
    private float barDisplay = 0;
    private Vector2 barPos = new Vector2();
    public Texture2D barEmpty;
    public Texture2D barFilled;
    
    private bool isEnabled;

    private bool shouldAttackPlay;
    private bool animPlaying;

    private PlayerCounter pc;
    public int numberOfKills;
    private int numPlayersConnected;
    private int maxNumPlayersAlive;



    void Start () {
        // Centres the bar horizontally and places it 40 pixels plus half its height below
        // mid-screen; on a 1920x1080 screen with the default 60x20 size that gives x 930, y 590.
        barPos.x = Screen.width / 2 - barSize.x/2;
        barPos.y = Screen.height / 2+ barSize.y/2 + 40;
        initDamageVolume();
        pc = FindObjectOfType<PlayerCounter>();
        numPlayersConnected = pc.getNumConnected();
        maxNumPlayersAlive = pc.getLivingPlayers();

    }
    void Update () {
        
        if (photonView.isMine) {
                HandleAttackCooldowns();
                UpdateInput();
        }

    }


    private void UpdateInput()
    {
        if (Input.GetMouseButton(0) && currentCooldown >= 0) 
        {
            // The attack animation is requested only on the first frame of a press, while no
            // charge has built yet, and only if one is not still playing.
            if (chargingTime <= 0 && !(GetComponentInParent<Animation_Manager>().IsAttackPlaying())) 
            {
                GetComponentInParent<Animation_Manager>().requestAttackAnim();
            }
            
            if (!hasAttacked)
            {
                chargingTime += Time.deltaTime;
            }
            
            // A swing fires only after charge has built for maxChargingTime seconds and while no
            // stun or just-killed debuff component sits on the parent; charge stops growing once
            // hasAttacked is set and until disableVolume clears it.
            if (!hasAttacked && chargingTime >= maxChargingTime && GetComponentInParent<Stun_Debuff>() == null && 
									GetComponentInParent<Just_Killed_Debuff>() == null)
            {
                meleeAttack();
            }
        } 
        else 
        {
            chargingTime = 0f;
        }

        barDisplay = chargingTime;

        if (!isLookedAt && hasAttacked) {
            currentCooldown -= Time.deltaTime;
        }
    }


    private void meleeAttack()
    {
        attackDamageVolume.SetActive(true);
        GetComponentInParent<DebuffManager>().AddDebuff("slow", slowDebuffTime);
        hasAttacked = true;
        shouldAttackPlay = true;
    }


    [RPC]
    private void PlayAttackAnim(int id){
        GameObject go = PhotonView.Find(id).gameObject;
        go.GetComponent<Animation_Manager>().PlayAttackAnimation();
    }

    private void HandleAttackCooldowns()
    {
        // IsInvoking keeps the timer from being restarted every frame; while isLookedAt is true no
        // timer starts, so the volume stays active.
        if (hasAttacked && !isLookedAt && !IsInvoking("disableVolume"))
        {
            Invoke("disableVolume", attackTime);
        }
    }

    void disableVolume()
    {
        attackDamageVolume.SetActive(false);
        hasAttacked = false;
        currentCooldown = attackTime;
    }

    void initDamageVolume() {
        attackDamageVolume.SetActive(false);
    }

    //Used to display charging bar.
    void OnGUI ()
    {
        
        if ( photonView.isMine ) {
            GUI.TextField(new Rect(Screen.width/2-75, 10, 150, 30), "YOU ARE THE KILLER");

            GUI.BeginGroup (new Rect (barPos.x, barPos.y, barSize.x, barSize.y));
            GUI.Box (new Rect (0,0, barSize.x, barSize.y), barEmpty);

            // The inner group is clipped to barSize.x times the charge, so with maxChargingTime 1,
            // half a second of charge fills 30 of the default 60 pixels.
            GUI.BeginGroup (new Rect (0, 0, barSize.x * barDisplay, barSize.y)); 
            GUI.Box (new Rect(0,0, barSize.x, barSize.y), barFilled);
            GUI.EndGroup ();
            GUI.EndGroup ();
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        if (stream.isWriting) {
        }
    }

    public void IsBeingLookedAt(bool amIBeingLookedAt)
    {
        
        isLookedAt = amIBeingLookedAt;
    }

    void OnEnable() {
        photonView.RPC("SetEnabled", PhotonTargets.AllBuffered);
                   
               
    }
    
    [RPC]    
    private void SetEnabled() {
        
       isEnabled = true;
                   
               }
    

    public bool GetEnabled(){
        return isEnabled;
    }
    
    
}
