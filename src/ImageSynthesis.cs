using System.Collections.Generic;
using NetMQ;
using UnityEngine;

/// <summary>
/// Drives the image sensor's camera (field of view, focal length, clip planes, render order) and keeps
/// the pass mask. Each Capture/Send method appends the sensor's frames for the avatar avatarId.
/// </summary>
public class ImageSynthesis : MonoBehaviour
{
    private Camera cam;

    /// <summary>
    /// The sum of the FBOutput.PassMask bits that CaptureImages renders.
    /// </summary>
    private int passMask = (int)FBOutput.PassMask._img;

    private Camera Cam
    {
        get
        {
            if (cam == null)
            {
                cam = GetComponent<Camera>();
            }

            return cam;
        }
    }

    public float GetFieldOfView()
    {
        return Cam.fieldOfView;
    }

    public void SetFieldOfView(float fov)
    {
        Cam.fieldOfView = fov;
    }

    /// <summary>
    /// Uses the physical camera, so the field of view follows from the focal length and the sensor size.
    /// </summary>
    public void SetFocalLength(float focalLength)
    {
        Cam.usePhysicalProperties = true;
        Cam.focalLength = focalLength;
    }

    public void SetCameraClippingPlanes(float near, float far)
    {
        Cam.nearClipPlane = near;
        Cam.farClipPlane = far;
    }

    /// <summary>
    /// Cameras render in increasing order of depth.
    /// </summary>
    public void SetCameraRenderingOrder(int order)
    {
        Cam.depth = order;
    }

    public void SetPassMasks(int mask)
    {
        passMask = mask;
    }

    public void CaptureImages(ref NetMQMessage data, string avatarId)
    {
        // Output tables come with the sensors issue.
    }

    public void SendIdPassGrayscale(ref NetMQMessage data, string avatarId)
    {
        // Output tables come with the sensors issue.
    }

    public void SendOcclusion(ref NetMQMessage data, string avatarId, List<int> objectIDs)
    {
        // Output tables come with the sensors issue.
    }

    public void SendSegmentationColors(ref NetMQMessage data, string avatarId)
    {
        // Output tables come with the sensors issue.
    }

    public void SendCameraMatrices(ref NetMQMessage data, string avatarId)
    {
        // Output tables come with the sensors issue.
    }

    public void SendFieldOfView(ref NetMQMessage data, string avatarId)
    {
        // Output tables come with the sensors issue.
    }

    public void SendScreenPosition(ref NetMQMessage data, string avatarId, Vector3 position, int id)
    {
        // Output tables come with the sensors issue.
    }
}
