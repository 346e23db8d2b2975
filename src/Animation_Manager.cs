/*
 * Picks which legacy Animation clip a player model shows. Update compares the position with last
 * frame's: any change crossfades to run, while standing still with no key held and no attack
 * playing crossfades to idle. Other scripts call the Play methods directly, and requestAttackAnim
 * sends an RPC so every client, the sender included, crossfades to attack. Each Play method first
 * checks IsPlaying, so repeated calls do not restart a clip that is already running.
 */
using UnityEngine;

public class Animation_Manager : Photon.MonoBehaviour
{
    private Animation anim;
    public AnimationClip idleClip;
    public AnimationClip runClip;
    public AnimationClip attackClip;
    public AnimationClip stunClip;
    public AnimationClip throwClip;
    private Vector3 currPos;
    private Vector3 lastPos;

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animation>();
        // Once makes the attack stop after a single pass, so IsPlaying turns false and Update can
        // fall back to idle.
        attackClip.wrapMode = WrapMode.Once;
    }

    // Update is called once per frame
    void Update()
    {
        currPos = transform.position;
        if (currPos != lastPos)
        {
            PlayRunAnimation();
        }
        // Idle plays only when it has not moved, no key is held and no attack is playing, so an
        // attack is never cut short by idle.
        else if (!Input.anyKey)
        {
            if (!anim.IsPlaying(attackClip.name))
            {
                PlayIdleAnimation();
            }
        }

        lastPos = currPos;
    }

    public void PlayIdleAnimation()
    {
        if (!anim.IsPlaying(idleClip.name))
        {
            anim.CrossFade(idleClip.name);
        }
    }


    public void PlayRunAnimation()
    {
        if (!anim.IsPlaying(runClip.name))
        {
            anim.CrossFade(runClip.name);
        }
    }

    public void PlayThrowAnimation()
    {
        if (!anim.IsPlaying(throwClip.name))
        {
            // Play switches straight to throw, without the blend the other clips get.
            anim.Play(throwClip.name);
        }
    }

    public void requestAttackAnim()
    {
        photonView.RPC("NetworkedPlayAttackedAnimation", PhotonTargets.All);
    }

    public void PlayAttackAnimation()
    {
        if (!anim.IsPlaying(attackClip.name))
        {
            anim.CrossFade(attackClip.name);
        }
    }

    public bool IsAttackPlaying()
    {
        return anim.IsPlaying(attackClip.name);
    }

    [RPC]
    private void NetworkedPlayAttackedAnimation()
    {
        if (!anim.IsPlaying(attackClip.name))
            anim.CrossFade(attackClip.name);
    }

    public void PlayStunAnimation()
    {
        if (!anim.IsPlaying(stunClip.name))
        {
            anim.CrossFade(stunClip.name);
        }
    }
}
