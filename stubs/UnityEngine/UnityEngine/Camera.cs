// Plain stand-in of the Unity engine: Camera (its maths; nothing is rendered).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// The vertical field of view in degrees.
        /// </summary>
        public float fieldOfView { get; set; } = 60f;

        public bool usePhysicalProperties { get; set; }

        /// <summary>
        /// The physical sensor size in millimetres.
        /// </summary>
        public Vector2 sensorSize { get; set; } = new Vector2(36f, 24f);

        /// <summary>
        /// The focal length in millimetres, derived from the vertical field of view and the sensor height;
        /// setting it changes the field of view.
        /// </summary>
        public float focalLength
        {
            get { return sensorSize.y * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
            set { fieldOfView = 2f * Mathf.Atan(sensorSize.y * 0.5f / value) * Mathf.Rad2Deg; }
        }

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public float depth { get; set; }

        public int cullingMask { get; set; } = -1;

        public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;

        /// <summary>
        /// The camera renders to the screen, so its size in pixels is the screen's.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }

        public int pixelHeight { get { return Screen.height; } }

        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        public Matrix4x4 projectionMatrix
        {
            get { return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
        }

        /// <summary>
        /// World to camera space, where the camera looks down -Z (the transform's scale is ignored).
        /// </summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 cameraToWorld = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
                return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * cameraToWorld.inverse;
            }
        }

        /// <summary>
        /// x and y in pixels from the bottom left; z is the distance in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
            return new Vector3((clip.x / clip.w + 1f) * 0.5f * pixelWidth, (clip.y / clip.w + 1f) * 0.5f * pixelHeight,
                -v.z);
        }

        /// <summary>
        /// Nothing is drawn: a render is the cleared (blank) image, e.g. a new Texture2D of pixelWidth x pixelHeight.
        /// </summary>
        public void Render()
        {
        }
    }

    public enum StereoTargetEyeMask
    {
        None = 0,
        Both = 3
    }
}
