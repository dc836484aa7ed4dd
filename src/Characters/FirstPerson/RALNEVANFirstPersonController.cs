/*
 * Each frame turns the camera and moves the character along its own right and forward axes, using
 * the input axes, the joystick or automatic forward input. It then starts a jump when allowed and
 * settles the height through UpdateFalling. Vertical motion is kept in verticalSpeed, and
 * isGrounded and isJumping carry from one UpdateFalling call to the next jump check. The camera
 * transform is found in Start, so look input does nothing before Start or without a
 * FirstPersonCamera descendant.
 */
using UnityEngine;
using RALNEVAN.Basics;
using RALNEVAN.SpecialInput;

namespace RALNEVAN.Characters.FirstPerson
{
    /// <summary>
    /// Walks, jumps and falls the character and turns its camera. It sits on the MainCharacter
    /// object, which pushes the input flags to it every frame.
    /// </summary>
    public class RALNEVANFirstPersonController : MonoBehaviour
    {
        public bool enableManualJoystickToMoveCamera = true;
        public bool enableGyroscopeToMoveCamera = false;
        public bool enableManualJoystickToMoveCharacter = true;
        public bool automaticForwardMovement = false;
        public bool automaticShootOnEnemies = false;
        public bool m_UseFovKick = false;

        public float m_WalkSpeed = 5.0f;
        public float m_JumpSpeed = 6.0f;
        public float m_Gravity = 9.81f;
        /// <summary>
        /// Height of this object above the ground it stands on.
        /// </summary>
        public float m_StandingHeight = 1.0f;

        private MouseLook m_MouseLook = new MouseLook();
        private Transform m_Camera;
        private Vector2 lastMovementVector = Vector2.zero;
        private float verticalSpeed = 0.0f;
        private bool isGrounded = false;
        private bool isJumping = false;

        public Vector2 LastMovementVector
        {
            get { return lastMovementVector; }
        }

        public bool IsGrounded
        {
            get { return isGrounded; }
        }

        public bool IsJumping
        {
            get { return isJumping; }
        }

        public MouseLook GetMouseLook()
        {
            return m_MouseLook;
        }

        private void Start()
        {
            m_Camera = BasicFunctions.GetTransformInChildsByName(transform, "FirstPersonCamera");
            RestartRotations();
        }

        /// <summary>
        /// The look starts again from the character's present yaw, with the camera level.
        /// </summary>
        public void RestartRotations()
        {
            m_MouseLook.CameraRotation = new Vector2(0.0f, transform.localRotation.eulerAngles.y);
        }

        private void Update()
        {
            RotateView();

            Vector2 input = Vector2.zero;
            if (enableManualJoystickToMoveCharacter)
            {
                input = new Vector2(RALNEVANCrossPlatformInputManager.GetAxis("Horizontal"), RALNEVANCrossPlatformInputManager.GetAxis("Vertical"));
                // A nonzero joystick replaces the axes entirely, and automatic forward then
                // overrides only y, keeping any sideways input.
                if (RALNEVANNewJoystick.Singleton && RALNEVANNewJoystick.Singleton.JoystickInput != Vector2.zero)
                {
                    input = RALNEVANNewJoystick.Singleton.JoystickInput;
                }
            }
            if (automaticForwardMovement)
            {
                input.y = 1.0f;
            }
            lastMovementVector = input;

            // Speed is per second, e.g. a walk speed of 5 over a 0.02 s frame moves 0.1 units. y
            // is zeroed so walking never changes height; only UpdateFalling does.
            Vector3 move = m_WalkSpeed * Time.deltaTime * (input.x * transform.right + input.y * transform.forward);
            move.y = 0.0f;
            transform.position = transform.position + move;

            // isGrounded is the value from the previous frame's UpdateFalling. A positive
            // verticalSpeed makes the UpdateFalling call just below treat the character as
            // airborne even with ground beneath it.
            if (isGrounded && !isJumping && RALNEVANCrossPlatformInputManager.GetButton("Jump"))
            {
                verticalSpeed = m_JumpSpeed;
                isJumping = true;
            }
            UpdateFalling();
        }

        private void RotateView()
        {
            if (!m_Camera)
            {
                return;
            }
            if (enableGyroscopeToMoveCamera && Input.gyro.enabled)
            {
                Vector3 attitude = Input.gyro.attitude.eulerAngles;
                // Gyroscope angles run from 0 to 360, so values above 180 are shifted to negative
                // pitch before the clamp, e.g. 350 becomes -10.
                float pitch = attitude.x > 180.0f ? attitude.x - 360.0f : attitude.x;
                m_MouseLook.CameraRotation = new Vector2(Mathf.Clamp(pitch, m_MouseLook.MinimumX, m_MouseLook.MaximumX), attitude.y);
                m_MouseLook.ApplyRotation(transform, m_Camera);
            }
            else if (enableManualJoystickToMoveCamera)
            {
                m_MouseLook.LookRotation(transform, m_Camera, RALNEVANCrossPlatformInputManager.GetAxis("Mouse X"), RALNEVANCrossPlatformInputManager.GetAxis("Mouse Y"));
            }
        }

        /// <summary>
        /// Ground is what a ray straight down meets within the standing height; off the ground the
        /// character falls, and a jump lasts until it lands.
        /// </summary>
        private void UpdateFalling()
        {
            // The ray is lengthened by this frame's fall so a fast fall cannot step past the
            // ground. For example, a speed of -10 over 0.02 s adds 0.2, giving a ray of 1.3 with
            // the default height.
            float fall = Mathf.Max(0.0f, -verticalSpeed * Time.deltaTime);
            RaycastHit hit;
            bool groundBelow = Physics.Raycast(new Ray(transform.position, -Vector3.up), out hit, m_StandingHeight + 0.1f + fall);
            isGrounded = groundBelow && verticalSpeed <= 0.0f;
            if (isGrounded)
            {
                // Snaps the character to exactly m_StandingHeight above the hit point and ends any
                // jump.
                transform.position = new Vector3(transform.position.x, hit.point.y + m_StandingHeight, transform.position.z);
                verticalSpeed = 0.0f;
                isJumping = false;
            }
            else
            {
                // The move uses the speed before gravity is taken off. For example, a jump speed
                // of 6 over 0.02 s rises 0.12 and leaves a speed of about 5.80.
                transform.position = transform.position + verticalSpeed * Time.deltaTime * Vector3.up;
                verticalSpeed -= m_Gravity * Time.deltaTime;
            }
        }
    }
}
