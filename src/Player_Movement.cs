/*
 * Drives a rigidbody player from keyboard and mouse input and bobs its camera while it moves. Each
 * physics step first picks the active speed from the sprint state. It then applies forces and look
 * rotation at that speed. Last, it advances a looping phase that places the camera on three curves
 * and spawns footstep sounds.
 */
using UnityEngine;

public class Player_Movement : MonoBehaviour
{    

    
    public float lookSpeed;
    public float activeSpeed;
    public float moveSpeed;
    public float turnSpeed;
    public bool isSprinting;
    public float sprintSpeed;
    public float sprintEnergy;
    public float sprintEnergyMax;
    public GameObject playerCamera;
    public float cameraBaseHeight;
    /// <summary>
    /// These three variables are used to move the camera around depending on speed
    /// </summary>
    public AnimationCurve camX;
    public AnimationCurve camY;
    public AnimationCurve camZ;

    /// <summary>
    /// Phase kept in [0, 1) and sampled on camX, camY and camZ; it wraps, so the curves repeat once
    /// per cycle.
    /// </summary>
    public float moveTime;
    public bool isMoving;
    public float cameraBuffer;
    

    public GameObject footStepSound1;
    public float stepTime;
    

	void Start ()
    {

	}
	
	void FixedUpdate ()
    {

        SprintManage();
        
        MovementManage();
        CameraMovement();
    }

  
    void CameraMovement()
    {
        if(transform.GetComponent<Rigidbody>().velocity.magnitude >= .2f)
        {
            isMoving = true;
        }
        else
        {
            isMoving = false;
        }

        if (isMoving)
        {
            // Both accumulators grow with speed, so bobbing and footsteps quicken when running.
            // Inside FixedUpdate, Time.deltaTime is the fixed step: at speed 4, a step of 0.02 and
            // cameraBuffer 1, each grows by 0.08, so a footstep comes on the seventh step (0.56).
            moveTime += transform.GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime *cameraBuffer;
            stepTime += transform.GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime * cameraBuffer;
            if (stepTime >= .5)
            {
                Instantiate(footStepSound1, new Vector3(transform.localPosition.x, transform.localPosition.y - .5f, transform.localPosition.z), transform.rotation);
                // Subtracting 0.5 instead of resetting keeps the overshoot, so the spacing between
                // steps stays even.
                stepTime -= .5f;
            }

            if (moveTime >= 1)
            {
                moveTime -= 1;
            }



            playerCamera.transform.localPosition = new Vector3(camX.Evaluate(moveTime), camY.Evaluate(moveTime)+cameraBaseHeight, camZ.Evaluate(moveTime));
             
        }
    }

    void SprintManage()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            isSprinting = true;
        }
        else
        {
            isSprinting = false;
        }

        if (isSprinting)
        {
            // Energy is counted in seconds. It drains 1 per second while Shift is held, down to 0
            // where the walk speed comes back, and refills 1 per second, capped at sprintEnergyMax.
            sprintEnergy -= Time.deltaTime;
            activeSpeed = sprintSpeed;
            if (sprintEnergy <= 0)
            {
                isSprinting = false;
                activeSpeed = moveSpeed;
                sprintEnergy = 0;
            }
        }
        else
        {
            activeSpeed = moveSpeed;
             sprintEnergy += Time.deltaTime;
            if( sprintEnergy > sprintEnergyMax)
            {
                sprintEnergy = sprintEnergyMax;
            }
        }
    }

    void MovementManage()
    {
        
        if (Input.GetKey(KeyCode.A))
        {

            // Forces are relative to the body, so A, D, S and W push along its own axes and can
            // combine into diagonals.
            GetComponent<Rigidbody>().AddRelativeForce(Vector3.left * activeSpeed);
        }
        if (Input.GetKey(KeyCode.D))
        {
            GetComponent<Rigidbody>().AddRelativeForce(Vector3.right * activeSpeed);
        }
        if (Input.GetKey(KeyCode.S))
        {
            GetComponent<Rigidbody>().AddRelativeForce(Vector3.back * activeSpeed);

            if(isMoving)
            {
                // Removes twice what CameraMovement adds later in the same step, so walking
                // backwards runs the bob phase in reverse at the normal rate. isMoving here still
                // holds the previous step's value.
                moveTime -= transform.GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime * cameraBuffer*2;
                if(moveTime <= 0)
                {
                    moveTime += 1;
                }
            }            
        }
        if (Input.GetKey(KeyCode.W))
        {
            GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * activeSpeed);
        }

        // Only the sign of each mouse axis is used, so look speed does not depend on mouse speed.
        // Pitch rotates the camera; yaw applies torque to the body.
        if (Input.GetAxis("Mouse Y") > 0)
        {
            playerCamera.transform.Rotate(Vector3.left * Time.deltaTime * lookSpeed);
        }
        if (Input.GetAxis("Mouse Y") < 0)
        {
            playerCamera.transform.Rotate(Vector3.right * Time.deltaTime * lookSpeed);

        }
        if (Input.GetAxis("Mouse X") > 0)
        {
           // Torque scales with activeSpeed, so turning is stronger while sprinting.
           GetComponent<Rigidbody>().AddRelativeTorque(Vector3.up * activeSpeed * turnSpeed);
        }
        if (Input.GetAxis("Mouse X") < 0)
        {
            GetComponent<Rigidbody>().AddRelativeTorque(Vector3.down * activeSpeed * turnSpeed);

        }

    }
}
