using UnityEngine;
using System.Linq;

/// <summary>
/// Drains the local player's sanity when alone and restores it near other players. Also reports
/// when a player holding an enabled Attack is looked at.
/// </summary>
public class ViewKiller : Photon.MonoBehaviour
{
    public float sanityReductionRange = 30;					// make range bigger to protect player better from killer.
    public float killerSightRange = Mathf.Infinity;
    public float decrementAmount = 10;
    public float incrementAmount = 10;
    public float viewForKillerAngle = 45;
    public Transform playerTransform;
    private bool isCloseToPlayer = false;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Reset each frame so closeness is rebuilt from the current scan.
        isCloseToPlayer = false;
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Player"))
        {
            CheckIfKillerIsInSight(obj);
            CheckForNearbyPlayers(obj);
        }
        HandleSanity();
    }
    void CheckIfKillerIsInSight(GameObject obj)
    {

        // Skips this player's own object by comparing positions. Runs only while this object's own
        // Attack is disabled.
        if (playerTransform.position != obj.GetComponentInChildren<Camera>().transform.position && !gameObject.GetComponentInChildren<Attack>().enabled)
        {
            /*
             *	Visibility of the killer is affected by 2 things: (1) A straight line from
             *	the player and the killer. If there is an object blocking their path, then
             *	player shouldn't feel insane, if killer is within sanity reduction range though.
             *	(2) The player's camera verticalRotation. 
             *
             *  In order to calculate visibility of the killer, we were to use an angle between the
             *	killer's point of view and the player's camera angle. If killer is outside
             *	that angle and still in effects area, player will slowly loose their sanity.
             */
            RaycastHit hit;
            // The ray's first hit, within sanityReductionRange, must carry an enabled Attack.
            // Anything in between blocks sight.
            Vector3 killerDirection = obj.transform.position - playerTransform.position;
            // check visibility of reduction range
            if (Physics.Raycast(playerTransform.position, killerDirection, out hit, sanityReductionRange) && photonView.isMine)
            {
                Attack attack = hit.transform.gameObject.GetComponent<Attack>();
                if (attack && attack.GetEnabled())
                {
                    // Vector3.Angle returns 0 to 180 degrees, so a value within viewForKillerAngle
                    // means facing the target.
                    float angle = Vector3.Angle(killerDirection, playerTransform.forward);
                    if (Mathf.Abs(angle) <= viewForKillerAngle && photonView.isMine && gameObject.GetComponent<Insanity_Debuff>() != null)
                    {
                        int viewID = obj.GetPhotonView().viewID;
                        // Sent to all clients every frame while the condition holds.
                        photonView.RPC("SetLookAt", PhotonTargets.All, true, viewID);    // keep an eye on the killer
                    }
                    else if(Mathf.Abs(angle) > viewForKillerAngle && photonView.isMine)    // outside of the killer's view. 
                    {
                        int viewID = obj.GetPhotonView().viewID;
                        photonView.RPC("SetLookAt", PhotonTargets.All, false, viewID);    // Set to false, since player isn't within the view angle.
                    }
                }
            }/*not in reduction range*/
        }/*same object*/
    }

    [RPC]
    void SetLookAt(bool isBeingLookedAt, int killerID)
    {
        // Looks the target up by view ID, so every client resolves the same object.
        PhotonView killerView = PhotonView.Find(killerID);
        GameObject killer = killerView != null ? killerView.gameObject : null;
        if (killer != null)
        {
            killer.GetComponentInChildren<Attack>().IsBeingLookedAt(isBeingLookedAt);
        }
    }

    void CheckForNearbyPlayers(GameObject obj)
    {
        // Any other player within sanityReductionRange counts as nearby.
        if(playerTransform.position != obj.GetComponentInChildren<Camera>().transform.position && photonView.isMine)
        {
            float dist = Vector3.Distance(playerTransform.position, obj.transform.position);
            //player is close by
            if (dist <= sanityReductionRange)
            {
                isCloseToPlayer = true;
            }
        }
    }

    void HandleSanity()
    {
        //if the player is close to a player, then increment by some amount. If no players are close, then decrement.
        if (isCloseToPlayer && photonView.isMine)
        {
            // With the default amounts and a maxSanity of 100, ten seconds alone empties sanity.
            // Ten seconds in company fills it again.
            GetComponentInChildren<Sanity>().IncrementSanity(incrementAmount);
        }
        else if (!isCloseToPlayer && photonView.isMine)
        {
            GetComponentInChildren<Sanity>().DecrementSanity(decrementAmount);
        }
    }
}
