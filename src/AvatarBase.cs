/*
 * Gathers an avatar's colliders, sensors and image sensors in Awake and works from them. It
 * serializes the avatar's transform and its image sensors' state into FlatBuffers byte arrays. It
 * also passes camera settings and capture requests to each ImageSensor's ImageSynthesis, tagging
 * every call with the avatar id. The sensor methods read the lists filled in Awake, so they depend
 * on Awake having run. Output, segmentation data, caching and the enable hooks are virtual for
 * subclasses.
 */
using System.Collections.Generic;
using System.Linq;
using FBOutput;
using Google.FlatBuffers;
using TDW;
using UnityEngine;
using NetMQ;
using UnityEngine.Rendering.PostProcessing;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;

[RequireComponent(typeof(Rigidbody))]
public class AvatarBase : MonoBehaviour
{
    /// <summary>
    /// Written into each FlatBuffers output and passed to every ImageSynthesis call made by this
    /// avatar.
    /// </summary>
    public string id;
    [SerializeField] public Camera observerCamera;
    [HideInInspector] public Collider[] colliders;

    private Rigidbody rb;
    /// <summary>
    /// Both lists are filled once in Awake, so sensors added or removed afterward are not reflected
    /// in them.
    /// </summary>
    private List<ImageSensor> imageSensors;
    private List<SensorBase> sensors;
    [SerializeField] private Transform sensorContainer;

    public Transform SensorContainer
    {
        get { return sensorContainer; }
    }

    public ImageSensor ImageSensor
    {
        // Returns the first image sensor found in Awake; with none, the list index throws
        // ArgumentOutOfRangeException.
        get { return imageSensors[0]; }
    }

    private PostProcessLayer[] postProcessLayers;

    public PostProcessLayer[] PostProcessLayers
    {
        get
        {
            // Looked up on first access and then cached, so layers added later are not picked up.
            if (postProcessLayers == null)
            {
                postProcessLayers = GetComponentsInChildren<PostProcessLayer>();
            }

            return postProcessLayers;
        }
    }

    protected Rigidbody Rigidbody
    {
        get
        {
            if (rb == null)
            {
                rb = GetComponent<Rigidbody>();
            }

            return rb;
        }
    }

    /// <summary>
    /// A base avatar has no segmentation colors and returns an empty array; the method is virtual
    /// so subclasses can supply data.
    /// </summary>
    public virtual byte[] GetSegmentationColorData()
    {
        return new byte[0];
    }

    public virtual byte[] GetOutputData()
    {
        // The builder grows as needed from size 1. The id string is created before
        // StartAvatarKinematic because FlatBuffers forbids creating strings while a table is open.
        FlatBufferBuilder builder = new FlatBufferBuilder(1);

        StringOffset idOffset = builder.CreateString(id);

        // Vector3 and Quaternion are FlatBuffers structs written inline, so they can be created
        // between the table's Start and End calls.
        AvatarKinematic.StartAvatarKinematic(builder);
        AvatarKinematic.AddPosition(builder,
            FBOutput.Vector3.CreateVector3(builder, transform.position.x, transform.position.y, transform.position.z));
        AvatarKinematic.AddForward(builder,
            FBOutput.Vector3.CreateVector3(builder, transform.forward.x, transform.forward.y, transform.forward.z));
        AvatarKinematic.AddRotation(builder,
            FBOutput.Quaternion.CreateQuaternion(builder, transform.rotation.x, transform.rotation.y, transform.rotation.z,
                transform.rotation.w));
        AvatarKinematic.AddId(builder, idOffset);

        AvatarKinematic.FinishAvatarKinematicBuffer(builder, AvatarKinematic.EndAvatarKinematic(builder));

        return builder.SizedByteArray();
    }

    public byte[] GetImageSensorOutputData()
    {
        FlatBufferBuilder builder = new FlatBufferBuilder(1);

        StringOffset idOffset = builder.CreateString(id);

        // Re-queries child ImageSensors at call time rather than using the list cached in Awake.
        // It reports disabled components too, with IsOn taken from each one's enabled flag.
        ImageSensor[] sensors = GetComponentsInChildren<ImageSensor>();

        FBOutput.ImageSensors.StartSensorsVector(builder, sensors.Length);
        Offset<FBOutput.ImageSensor>[] sensorOffsets = new Offset<FBOutput.ImageSensor>[sensors.Length];

        for (int i = 0; i < sensors.Length; i++)
        {
            // Each name string is created before its table starts, since nothing nested can be
            // built while a table is open. The table offsets are collected and written as one
            // vector after the loop.
            StringOffset nameOffset = builder.CreateString(sensors[i].name);
            FBOutput.ImageSensor.StartImageSensor(builder);
            FBOutput.ImageSensor.AddName(builder, nameOffset);
            FBOutput.ImageSensor.AddForward(builder,
                FBOutput.Vector3.CreateVector3(builder, sensors[i].transform.forward.x, sensors[i].transform.forward.y,
                    sensors[i].transform.forward.z));
            FBOutput.ImageSensor.AddRotation(builder,
                FBOutput.Quaternion.CreateQuaternion(builder, sensors[i].transform.rotation.x, sensors[i].transform.rotation.y,
                    sensors[i].transform.rotation.z, sensors[i].transform.rotation.w));
            FBOutput.ImageSensor.AddIsOn(builder, sensors[i].enabled);
            FBOutput.ImageSensor.AddFieldOfView(builder, sensors[i].ImageSynthesis.GetFieldOfView());
            sensorOffsets[i] = FBOutput.ImageSensor.EndImageSensor(builder);
        }

        VectorOffset vOffset = FBOutput.ImageSensors.CreateSensorsVector(builder, sensorOffsets);

        FBOutput.ImageSensors.FinishImageSensorsBuffer(builder,
            FBOutput.ImageSensors.CreateImageSensors(builder, idOffset, vOffset));

        return builder.SizedByteArray();
    }

    public void SetDrag(float drag, float angularDrag)
    {
        Rigidbody.drag = drag;
        Rigidbody.angularDrag = angularDrag;
    }

    /// <summary>
    /// transform.rotation returns a copy, so the angles are set on the copy and it is assigned
    /// back. Setting eulerAngles replaces the whole rotation.
    /// </summary>
    public void SetRotationEuler(Vector3 newEulerAngles)
    {
        Quaternion rotation = transform.rotation;
        rotation.eulerAngles = newEulerAngles;
        transform.rotation = rotation;
    }

    /// <summary>
    /// Linear search by GameObject name over the sensors cached in Awake. It returns the first
    /// match, or null with exists set to false.
    /// </summary>
    public SensorBase GetSensor(string name, out bool exists)
    {
        foreach (SensorBase sensor in sensors)
        {
            if (sensor.name == name)
            {
                exists = true;
                return sensor;
            }
        }

        exists = false;
        return null;
    }

    public void SetCameraClippingPlanes(float near, float far)
    {
        // Applies to every cached image sensor, enabled or not.
        foreach (ImageSensor sensor in imageSensors)
        {
            sensor.ImageSynthesis.SetCameraClippingPlanes(near, far);
        }
    }

    public void SetFieldOfView(float fov)
    {
        foreach (ImageSensor sensor in imageSensors)
        {
            sensor.ImageSynthesis.SetFieldOfView(fov);
        }
    }

    public void SetFocalLength(float focalLength)
    {
        foreach (ImageSensor sensor in imageSensors)
        {
            sensor.ImageSynthesis.SetFocalLength(focalLength);
        }
    }

    public void SetPassMasks(int passMasks)
    {
        foreach (ImageSensor sensor in imageSensors)
        {
            sensor.ImageSynthesis.SetPassMasks(passMasks);
        }
    }

    /// <summary>
    /// Only enabled sensors append images, in list order, into the same message under this avatar's
    /// id.
    /// </summary>
    public void CaptureImages(ref NetMQMessage data)
    {
        foreach (ImageSensor sensor in imageSensors)
        {
            if (!sensor.enabled) continue;
            sensor.ImageSynthesis.CaptureImages(ref data, id);
        }
    }

    public void SendIdPassGrayscale(ref NetMQMessage data)
    {
        // Unlike CaptureImages, this method and the Send methods below call every image sensor,
        // including disabled ones.
        foreach (ImageSensor sensor in imageSensors)
        {
            sensor.ImageSynthesis.SendIdPassGrayscale(ref data, id);
        }
    }

    public void SendOcclusion(ref NetMQMessage data, List<int> objectIDs)
    {
        foreach (ImageSensor sensor in imageSensors)
        {
            sensor.ImageSynthesis.SendOcclusion(ref data, id, objectIDs);
        }
    }

    public void SendIdPassSegmentationColors(ref NetMQMessage data)
    {
        foreach (ImageSensor sensor in imageSensors)
        {
            sensor.ImageSynthesis.SendSegmentationColors(ref data, id);
        }
    }

    public void SendCameraMatrices(ref NetMQMessage data)
    {
        foreach (ImageSensor sensor in imageSensors)
        {
            sensor.ImageSynthesis.SendCameraMatrices(ref data, id);
        }
    }

    public void SendFieldOfView(ref NetMQMessage data)
    {
        foreach (ImageSensor sensor in imageSensors)
        {
            sensor.ImageSynthesis.SendFieldOfView(ref data, id);
        }
    }

    /// <summary>
    /// The parameter id hides the field: this.id is the avatar id, and id is the caller's value,
    /// passed as the last argument.
    /// </summary>
    public void SendScreenPosition(ref NetMQMessage data, Vector3 position, int id)
    {
        foreach (ImageSensor sensor in imageSensors)
        {
            sensor.ImageSynthesis.SendScreenPosition(ref data, this.id, position, id);
        }
    }

    protected virtual void Awake()
    {
        colliders = GetComponentsInChildren<Collider>();
        // ImageSensor derives from SensorBase, so image sensors appear in both lists.
        sensors = GetComponentsInChildren<SensorBase>().ToList();
        imageSensors = GetComponentsInChildren<ImageSensor>().ToList();
    }

    public virtual void Cache()
    {
        // Registers this avatar with the scene root under its id as a CachedAvatar.
        SimulationManager.Instance.sceneRoot.CacheAvatar<AvatarBase, CachedAvatar>(this, id);
    }

    protected virtual void OnEnable()
    {
        // Each time the avatar is enabled, every post-process layer is set to match the global
        // SetPostProcess value.
        for (int i = 0; i < PostProcessLayers.Length; i++)
        {
            PostProcessLayers[i].enabled = TDWInput.SetPostProcess.Instance.value;
        }
    }

    protected virtual void OnDisable()
    {
    }
}
