/*
 * Tracks a sprint stamina pool alongside the first-person controller and draws it as a fading bar
 * for the owning player. Each frame the pool drains while the controller reports running and
 * refills otherwise. It turns the controller's canSpring off at empty and back on only once the
 * pool is full again.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class SprintManager : Photon.MonoBehaviour
{

    public float maxSprint = 1000f;
    public float currentSprint;
    public float sprintDecrementAmount = 1f;
    public float sprintIncrementAmount = 1f;
    public float barWidth = 200f;
    public float barHeight = 50f;
    private float barDisplay;        //fraction of the max sprint to display
    public Texture sprintBarEmpty;
    public Texture sprintBarFull;
    public bool canSprint = true;
    public bool isLeftShiftBeingHeld;

    private Color guiColor;

    private FirstPersonController modifier;


    private Vector2 barPos;
    // Use this for initialization
    void Start()
    {

        modifier = GetComponent<FirstPersonController>();

        currentSprint = maxSprint;
        // Anchors the bar to the bottom-right corner, using the screen size read at Start.
        barPos = new Vector2(Screen.width - barWidth, Screen.height - barHeight);
        guiColor = Color.white;
        // The bar starts fully transparent and fades in only while running.
        guiColor.a = 0f;

    }

    // Update is called once per frame
    void Update()
    {
        barDisplay = currentSprint / maxSprint;

        canSprint = modifier.canSpring;

        if (modifier.m_IsRunning)
        {
            // Drained per frame rather than per second; with the defaults, 1000 frames of running
            // empty the pool.
            currentSprint -= sprintDecrementAmount;
            isLeftShiftBeingHeld = true;
            //Handling opacity of the sprint bar
            guiColor.a += .04f;
            // At 0.04 per frame, fading fully in or out takes 25 frames.
            if (guiColor.a >= 1f)
            {
                guiColor.a = 1f;
            }

            if (currentSprint <= 0)
            {
                currentSprint = 0;
                modifier.canSpring = false;
            }
        }
        else
        {
            isLeftShiftBeingHeld = false;
            
            //Handling opacity of the sprint bar
            guiColor.a -= .04f;
            if (guiColor.a <= 0f)
            {
                guiColor.a = 0f;
            }

            currentSprint += sprintIncrementAmount;
            if (currentSprint >= maxSprint)
            {
                currentSprint = maxSprint;
                // Sprinting comes back only at a full pool, so after emptying it the player waits
                // for a complete refill.
                modifier.canSpring = true;
            }
        }

    }

    void OnGUI()
    {
        if (photonView.isMine)
        {
            GUI.color = guiColor;
            GUI.BeginGroup(new Rect(barPos.x, barPos.y, barWidth, barHeight));
            GUI.Box(new Rect(0, 0, barWidth, barHeight), sprintBarEmpty);
            GUI.BeginGroup(new Rect(0, 0, barWidth * barDisplay, barHeight));
            GUI.Box(new Rect(0, 0, barWidth, barHeight), sprintBarFull);
            GUI.EndGroup();
            GUI.EndGroup();
            // Reset so later GUI drawing is not tinted by the bar's fade.
            GUI.color = Color.white;
        }

    }

}
