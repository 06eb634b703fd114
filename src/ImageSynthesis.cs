using System;
using System.Collections.Generic;
using System.Linq;
using Google.FlatBuffers;
using NetMQ;
using TDW;
using TDWInput;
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

    /// <summary>
    /// One image a pass in the mask, in one frame: PNG, or JPG for the _img pass while SetImgPassEncoding is off.
    /// </summary>
    public void CaptureImages(ref NetMQMessage data, string avatarId)
    {
        FlatBufferBuilder b = new FlatBufferBuilder(1);
        List<Offset<FBOutput.ImageData>> images = new List<Offset<FBOutput.ImageData>>();
        foreach (FBOutput.PassMask pass in Enum.GetValues(typeof(FBOutput.PassMask)))
        {
            if ((passMask & (int)pass) == 0)
            {
                continue;
            }

            Texture2D render = Render(TextureFormat.RGB24);
            byte[] image = pass == FBOutput.PassMask._img && !SetImgPassEncoding.Instance.value
                ? render.EncodeToJPG()
                : render.EncodeToPNG();
            images.Add(FBOutput.ImageData.CreateImageData(b, pass, FBOutput.ImageData.CreateImageVector(b, image)));
        }

        VectorOffset imagesOffset = FBOutput.Images.CreatePassesVector(b, images.ToArray());
        FBOutput.Images.FinishImagesBuffer(b,
            FBOutput.Images.CreateImages(b, b.CreateString(avatarId), b.CreateString(name), imagesOffset));
        data.Append(b.SizedByteArray());
    }

    /// <summary>
    /// The mean grayscale value (0-255) of the id pass's pixels.
    /// </summary>
    public void SendIdPassGrayscale(ref NetMQMessage data, string avatarId)
    {
        byte[] p = Render(TextureFormat.RGBA32).GetRawTextureData();
        double sum = 0;
        for (int i = 0; i < p.Length; i += 4)
        {
            sum += 0.299f * p[i] + 0.587f * p[i + 1] + 0.114f * p[i + 2];
        }

        FlatBufferBuilder b = new FlatBufferBuilder(1);
        FBOutput.IdPassGrayscale.FinishIdPassGrayscaleBuffer(b, FBOutput.IdPassGrayscale.CreateIdPassGrayscale(b,
            b.CreateString(avatarId), b.CreateString(name), (float)(sum * 4 / p.Length)));
        data.Append(b.SizedByteArray());
    }

    /// <summary>
    /// The fraction of the objects whose segmentation color the id pass doesn't show (1: all hidden).
    /// </summary>
    public void SendOcclusion(ref NetMQMessage data, string avatarId, List<int> objectIDs)
    {
        HashSet<int> colors = IdPassColors();
        int hidden = objectIDs.Count(id =>
        {
            Color? color = SimulationManager.Instance.sceneRoot.GetCachedObject(id, out bool exists) switch
            {
                CachedObject o => o.color,
                CachedSingleBodyAvatar a => a.color,
                _ => null
            };
            return color == null || !colors.Contains(Rgb(color.Value));
        });

        FlatBufferBuilder b = new FlatBufferBuilder(1);
        FBOutput.Occlusion.FinishOcclusionBuffer(b, FBOutput.Occlusion.CreateOcclusion(b,
            b.CreateString(avatarId), b.CreateString(name), (float)hidden / objectIDs.Count));
        data.Append(b.SizedByteArray());
    }

    public void SendSegmentationColors(ref NetMQMessage data, string avatarId)
    {
        int[] colors = IdPassColors().ToArray();
        FlatBufferBuilder b = new FlatBufferBuilder(1);
        StringOffset idOffset = b.CreateString(avatarId);
        StringOffset nameOffset = b.CreateString(name);
        FBOutput.IdPassSegmentationColors.StartSegmentationColorsVector(b, colors.Length);
        for (int i = colors.Length - 1; i >= 0; i--)
        {
            FBOutput.Color.CreateColor(b, colors[i] >> 16, (colors[i] >> 8) & 255, colors[i] & 255);
        }

        FBOutput.IdPassSegmentationColors.FinishIdPassSegmentationColorsBuffer(b,
            FBOutput.IdPassSegmentationColors.CreateIdPassSegmentationColors(b, idOffset, nameOffset, b.EndVector()));
        data.Append(b.SizedByteArray());
    }

    public void SendCameraMatrices(ref NetMQMessage data, string avatarId)
    {
        FlatBufferBuilder b = new FlatBufferBuilder(1);
        FBOutput.CameraMatrices.FinishCameraMatricesBuffer(b, FBOutput.CameraMatrices.CreateCameraMatrices(b,
            b.CreateString(avatarId), b.CreateString(name),
            FBOutput.CameraMatrices.CreateProjectionMatrixVector(b, Elements(Cam.projectionMatrix)),
            FBOutput.CameraMatrices.CreateCameraMatrixVector(b, Elements(Cam.worldToCameraMatrix))));
        data.Append(b.SizedByteArray());
    }

    public void SendFieldOfView(ref NetMQMessage data, string avatarId)
    {
        FlatBufferBuilder b = new FlatBufferBuilder(1);
        FBOutput.FieldOfView.FinishFieldOfViewBuffer(b, FBOutput.FieldOfView.CreateFieldOfView(b,
            b.CreateString(avatarId), b.CreateString(name), Cam.fieldOfView));
        data.Append(b.SizedByteArray());
    }

    /// <summary>
    /// The world position in the camera's screen space; id is the caller's, passed back.
    /// </summary>
    public void SendScreenPosition(ref NetMQMessage data, string avatarId, Vector3 position, int id)
    {
        Vector3 p = Cam.WorldToScreenPoint(position);
        FlatBufferBuilder b = new FlatBufferBuilder(1);
        StringOffset idOffset = b.CreateString(avatarId);
        StringOffset nameOffset = b.CreateString(name);
        FBOutput.ScreenPosition.StartScreenPosition(b);
        FBOutput.ScreenPosition.AddId(b, id);
        FBOutput.ScreenPosition.AddAvatarId(b, idOffset);
        FBOutput.ScreenPosition.AddSensorName(b, nameOffset);
        FBOutput.ScreenPosition.AddPosition(b, FBOutput.Vector3.CreateVector3(b, p.x, p.y, p.z));
        FBOutput.ScreenPosition.FinishScreenPositionBuffer(b, FBOutput.ScreenPosition.EndScreenPosition(b));
        data.Append(b.SizedByteArray());
    }

    /// <summary>
    /// A render of one pass. Nothing is drawn, so it is the cleared image (transparent black) of the camera's size.
    /// </summary>
    private Texture2D Render(TextureFormat format)
    {
        Cam.Render();
        return new Texture2D(Cam.pixelWidth, Cam.pixelHeight, format, false);
    }

    /// <summary>
    /// The colors (0xRRGGBB) of the drawn pixels of the id pass; the cleared background has no alpha.
    /// </summary>
    private HashSet<int> IdPassColors()
    {
        byte[] p = Render(TextureFormat.RGBA32).GetRawTextureData();
        HashSet<int> colors = new HashSet<int>();
        for (int i = 0; i < p.Length; i += 4)
        {
            if (p[i + 3] > 0)
            {
                colors.Add(p[i] << 16 | p[i + 1] << 8 | p[i + 2]);
            }
        }

        return colors;
    }

    private static int Rgb(Color c)
    {
        return Mathf.RoundToInt(c.r * 255) << 16 | Mathf.RoundToInt(c.g * 255) << 8 | Mathf.RoundToInt(c.b * 255);
    }

    /// <summary>
    /// The 16 elements, column by column.
    /// </summary>
    private static float[] Elements(Matrix4x4 m)
    {
        return Enumerable.Range(0, 16).Select(i => m[i]).ToArray();
    }
}
