// Stands in for MFPP (a first-person controller store asset): its Player behaviour, with the
// settings and members the scripts use. Moves by the "Horizontal"/"Vertical" axes, looks by the
// "Mouse X"/"Mouse Y" axes (yaw on this body, pitch on the camera child), crouches while C is held.
using UnityEngine;

namespace MFPP
{
    public class Player : MonoBehaviour
    {
        [System.Serializable]
        public class ControlSettings
        {
            public float MouseSensitivityX = 2f;
            public float MouseSensitivityY = 2f;
        }

        [System.Serializable]
        public class MovementSettings
        {
            public bool AllowMovement = true;
            public bool AllowMouseMove = true;
            public float Speed = 5f;
        }

        public ControlSettings Controls = new ControlSettings();
        public MovementSettings Movement = new MovementSettings();
        /// <summary>While true the controller reads no input at all.</summary>
        public bool pauseChar;

        /// <summary>True while the crouch key (C) is held, as of the last unpaused frame.</summary>
        public bool IsCrouching { get; private set; }

        void Update()
        {
            if (pauseChar) return;
            if (Movement.AllowMovement)
                transform.Translate(new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical")) * Movement.Speed * Time.deltaTime, Space.Self);
            if (Movement.AllowMouseMove)
            {
                float yaw = Input.GetAxis("Mouse X") * Controls.MouseSensitivityX;
                float pitch = Input.GetAxis("Mouse Y") * Controls.MouseSensitivityY;
                if (yaw != 0f) transform.Rotate(0f, yaw, 0f);
                Camera cam = LookCamera();
                // Mouse up looks up; the pitch stops short of straight up or down.
                if (pitch != 0f && cam != null)
                    SetPitch(cam, Mathf.Clamp(Mathf.DeltaAngle(0f, cam.transform.localEulerAngles.x) - pitch, -89f, 89f));
            }
            IsCrouching = Input.GetKey(KeyCode.C);
        }

        /// <summary>Sets the look angles: yaw on the body, pitch on the camera.</summary>
        public void DoReset(float pitch, float yaw)
        {
            Vector3 body = transform.localEulerAngles;
            transform.localEulerAngles = new Vector3(body.x, yaw, body.z);
            Camera cam = LookCamera();
            if (cam != null) SetPitch(cam, pitch);
        }

        static void SetPitch(Camera cam, float pitch)
        {
            Vector3 e = cam.transform.localEulerAngles;
            cam.transform.localEulerAngles = new Vector3(pitch, e.y, e.z);
        }

        /// <summary>The first camera in the children, not on the body itself; null if none.</summary>
        Camera LookCamera()
        {
            foreach (Camera c in GetComponentsInChildren<Camera>(true))
                if (c.gameObject != gameObject) return c;
            return null;
        }
    }
}
