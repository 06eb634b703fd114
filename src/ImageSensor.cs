/*
 * An image sensor built on a camera with an ImageSynthesis component. Enable and Disable switch
 * both components together, and AvatarBase.CaptureImages skips sensors whose enabled flag is off.
 */
using System;
using TDW;
using NetMQ;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Camera), typeof(ImageSynthesis), typeof(PostProcessLayer))]
public class ImageSensor : SensorBase
{
    private ImageSynthesis imageSynthesis;

    public ImageSynthesis ImageSynthesis
    {
        get
        {
            if (imageSynthesis == null)
            {
                imageSynthesis = GetComponent<ImageSynthesis>();
            }

            return imageSynthesis;
        }
    }

    public void Enable()
    {
        ImageSynthesis.enabled = true;
        enabled = true;
    }

    public void Disable()
    {
        ImageSynthesis.enabled = false;
        enabled = false;
    }
}
