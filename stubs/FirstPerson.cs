// Stand-in for the engine's first-person controller
// (UnityStandardAssets.Characters.FirstPerson.FirstPersonController) with this game's speed
// accessors, and for the engine's camera image effects, which here only hold their values.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    [RequireComponent(typeof(CharacterController))]
    public class FirstPersonController : MonoBehaviour
    {
        public bool m_IsRunning;
        public bool canSpring = true;
        public float m_WalkSpeed = 5f;
        public float m_RunSpeed = 10f;
        public float mouseSensitivity = 2f;
        CharacterController controller;
        Camera cam;
        float pitch;

        public float GetWalkSpeed() => m_WalkSpeed;
        public void SetWalkSpeed(float speed) => m_WalkSpeed = speed;
        public float GetRunSpeed() => m_RunSpeed;
        public void SetRunSpeed(float speed) => m_RunSpeed = speed;

        void Start()
        {
            controller = GetComponent<CharacterController>();
            cam = GetComponentInChildren<Camera>();
        }

        /// <summary>
        /// Moves only in the ground plane, with no gravity, jumping, head bob or footstep sounds,
        /// unlike the Standard Assets controller, which applies gravity and jumps on the Jump
        /// button.
        /// </summary>
        void Update()
        {
            transform.localRotation = transform.localRotation * Quaternion.Euler(0, Input.GetAxis("Mouse X") * mouseSensitivity, 0);
            if (cam != null && cam.transform != transform)
            {
                pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * mouseSensitivity, -90, 90);
                cam.transform.localRotation = Quaternion.Euler(pitch, 0, 0);
            }
            m_IsRunning = Input.GetKey(KeyCode.LeftShift) && canSpring;
            float speed = m_IsRunning ? m_RunSpeed : m_WalkSpeed;
            Vector3 input = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            if (input.sqrMagnitude > 1) input = input.normalized;
            if (controller != null) controller.Move(transform.rotation * input * speed * Time.deltaTime);
        }
    }
}

public class MotionBlur : ImageEffect
{
    public float blurAmount = 0.8f;
    internal override string Describe() => blurAmount.ToString("0.##");
}

public class Vignetting : ImageEffect
{
    public float intensity = 0.375f;
    internal override string Describe() => intensity.ToString("0.##");
}

public class VortexEffect : ImageEffect
{
    public Vector2 radius = new Vector2(0.4f, 0.4f);
    internal override string Describe() => radius.ToString();
}

public class GrayscaleEffect : ImageEffect
{
    public float effectAmount;
    internal override string Describe() => effectAmount.ToString("0.##");
}

public class EdgeDetectEffectNormals : ImageEffect
{
    internal override string Describe() => "on";
}
