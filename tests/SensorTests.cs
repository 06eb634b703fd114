/*
 * Tests for an avatar's image sensor: steering its sensor container, camera and depth-of-field
 * settings, enabling and post-processing, and the FlatBuffers frames an avatar appends to a NetMQ
 * message. Setup loads ProcGenScene with avatar "a" and avatar "b" and adds a hand-built cube
 * cached as object 1 at known geometry, so expected angles, distances and screen positions can be
 * worked out from Target. Sensor, Cam and Dof are read fresh on each use. Frames are decoded with
 * the GetRootAs accessors matching the call that wrote them.
 */
using System.Collections.Generic;
using System.Linq;
using Google.FlatBuffers;
using NetMQ;
using TDW;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class SensorTests
{
    private static ProcGenSceneRoot Root { get { return SimulationManager.Instance.sceneRoot; } }

    /// <summary>
    /// The sensor belongs to avatar "a", which Setup creates without an explicit id.
    /// </summary>
    private static ImageSensor Sensor { get { return Root.avatars["a"].ImageSensor; } }

    private static Camera Cam { get { return Sensor.GetComponent<Camera>(); } }

    private static DepthOfField Dof
    {
        // Single throws unless the post-process profile holds exactly one DepthOfField setting.
        get { return SimulationManager.Instance.postProcessVolume.profile.settings.OfType<DepthOfField>().Single(); }
    }

    /// <summary>
    /// 5 m from the sensor of "a" (at 0, 0.75, 0), 10° to its right.
    /// </summary>
    private static readonly Vector3 Target = Quaternion.Euler(0, 10, 0) * new Vector3(0, 0, 5) + new Vector3(0, 0.75f, 0);

    /// <summary>
    /// ProcGenScene, avatars "a" (A_Img_Caps_Kinematic) and "b" (A_Simple_Body), cached cube 1 with its
    /// centroid at Target and its pivot 0.5 below.
    /// </summary>
    private static World Setup()
    {
        // The first create_avatar gives no id, and the rest of the class reaches it as "a".
        World world = new World("""[{"$type": "load_scene", "scene_name": "ProcGenScene"}, {"$type": "create_avatar", "type": "A_Img_Caps_Kinematic"}, """ +
                                """{"$type": "create_avatar", "type": "A_Simple_Body", "id": "b"}]""");
        GameObject cube = new GameObject("cube");
        // The collider centre sits 0.5 above the pivot, and the pivot is placed 0.5 below Target,
        // so with the default unit box the bounds centroid lands exactly on Target.
        cube.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        cube.transform.position = Target + Vector3.down * 0.5f;
        cube.transform.parent = Root.transform;
        // The cube is parented under the root first and then cached with ID 1, the ID every
        // command here uses. The caller owns the returned World and disposes it.
        Root.CachePrimitive(cube, 1, TDWInput.LoadPrimitiveFromResources.PrimitiveType.Cube);
        return world;
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + ", got " + actual);
    }

    private static void LooksAt(Vector3 target)
    {
        // Compares the unit direction from the sensor to the target with the sensor's forward
        // vector.
        Near((target - Sensor.transform.position).normalized, Sensor.transform.forward);
    }

    [Fact]
    public void SensorContainerTurnsAndMoves()
    {
        using World world = Setup();
        Transform s = Sensor.transform;
        // A pitch of 30 shows up as 30° on the container's local x angle.
        world.Send("""[{"$type": "rotate_sensor_container_by", "axis": "pitch", "angle": 30}]""");
        Assert.Equal(30, s.localEulerAngles.x, 3);
        world.Send("""[{"$type": "rotate_sensor_container_to", "rotation": {"x": 0, "y": 0.7071068, "z": 0, "w": 0.7071068}}]""");
        Near(Vector3.right, s.forward);

        // Speed 3 toward a target 10° away: 3, 3, 3, then the last 1.
        foreach (string towards in new[] { "rotation\", \"rotation\": {\"y\": 0.0871557, \"w\": 0.9961947}",
                     "position\", \"position\": {\"x\": " + Target.x + ", \"y\": 0.75, \"z\": " + Target.z + "}", "object\", \"object_id\": 1" })
        {
            // Resetting to identity makes each variant start the full 10° from its goal.
            world.Send("""[{"$type": "reset_sensor_container_rotation"}]""");
            Assert.Equal(Quaternion.identity, s.localRotation);
            float[] left = Enumerable.Range(0, 4).Select(i =>
            {
                world.Send("[{\"$type\": \"rotate_sensor_container_towards_" + towards + "}]");
                // The remaining angle to the 10° yaw is rounded to 0.1° so float noise doesn't
                // break the exact comparison.
                return Mathf.Round(Quaternion.Angle(s.rotation, Quaternion.Euler(0, 10, 0)) * 10) / 10;
            }).ToArray();
            Assert.Equal(new[] { 7f, 4f, 1f, 0f }, left);
        }

        // An unknown sensor name only warns. LooksAt(Target) then still passes, because the last
        // variant left the container facing object 1's centroid.
        world.Send("""[{"$type": "rotate_sensor_container_by", "sensor_name": "nope", "angle": 30}]""");
        Assert.Contains("Warning: RotateSensorContainerBy: Avatar a does not have a sensor named nope", world.Log);
        LooksAt(Target);

        Root.avatars["a"].transform.rotation = Quaternion.Euler(0, 90, 0);
        // After the avatar is yawed 90°, a local move of +z comes out along world +x, so the
        // sensor goes from (0, 0.75, 0) to (1, 0.75, 0).
        world.Send("""[{"$type": "translate_sensor_container_by", "move_by": {"x": 0, "y": 0, "z": 1}}]""");
        Near(new Vector3(1, 0.75f, 0), s.position);
    }

    [Fact]
    public void SensorContainerLooksAt()
    {
        using World world = Setup();
        // Without use_centroid, look_at aims at the object's pivot, 0.5 below Target.
        world.Send("""[{"$type": "look_at", "object_id": 1}]""");
        LooksAt(Target + Vector3.down * 0.5f);
        // The failed look_at for ID 9 logs an error and leaves the aim from the centroid look_at
        // before it.
        world.Send("""[{"$type": "look_at", "object_id": 1, "use_centroid": true}, {"$type": "look_at", "object_id": 9}]""");
        Assert.Contains("Error: LookAt: Could not find object of ID 9", world.Log);
        LooksAt(Target);
        world.Send("""[{"$type": "look_at_position", "position": {"x": -3, "y": 2, "z": 1}}]""");
        LooksAt(new Vector3(-3, 2, 1));

        Transform b = Root.avatars["b"].transform;
        // Making b kinematic keeps physics from moving it between the manual placement and the
        // commands.
        b.GetComponent<Rigidbody>().isKinematic = true;
        b.position = new Vector3(0, 0, -4);
        // Raising b's child "cube" by 1 separates the centroid, (0, 1, -4), from the pivot, (0, 0,
        // -4).
        b.Find("cube").localPosition = Vector3.up;
        world.Send("""[{"$type": "look_at_avatar", "target_avatar_id": "b"}]""");
        LooksAt(new Vector3(0, 0, -4));
        world.Send("""[{"$type": "look_at_avatar", "target_avatar_id": "b", "use_centroid": true}]""");
        LooksAt(new Vector3(0, 1, -4));
    }

    [Fact]
    public void EnableImageSensor()
    {
        using World world = Setup();
        // Disabling turns off both the sensor and its ImageSynthesis.
        world.Send("""[{"$type": "enable_image_sensor", "enable": false}]""");
        Assert.False(Sensor.enabled || Sensor.ImageSynthesis.enabled);
        NetMQMessage m = new NetMQMessage();
        Root.avatars["a"].CaptureImages(ref m);
        // A disabled sensor adds no frames to the message.
        Assert.Equal(0, m.FrameCount);
        // With "enable" omitted, the sensor is switched back on.
        world.Send("""[{"$type": "enable_image_sensor"}]""");
        Assert.True(Sensor.enabled && Sensor.ImageSynthesis.enabled);
    }

    private static FBOutput.Images Capture()
    {
        NetMQMessage m = new NetMQMessage();
        Root.avatars["a"].CaptureImages(ref m);
        // Single throws unless the capture produced exactly one frame; that frame is parsed as an
        // Images table.
        return FBOutput.Images.GetRootAsImages(new ByteBuffer(m.Single().Buffer));
    }

    [Fact]
    public void CameraSettings()
    {
        using World world = Setup();
        world.Send("""[{"$type": "set_field_of_view", "field_of_view": 40}]""");
        Assert.Equal(40, Cam.fieldOfView);
        // The focal length follows 12 / tan(fov / 2), so a 40° field of view gives 12 / tan 20° ≈
        // 32.97.
        Assert.Equal(12 / Mathf.Tan(20 * Mathf.Deg2Rad), Dof.focalLength.value, 3);
        world.Send("""[{"$type": "set_focal_length", "focal_length": 50}]""");
        // The inverse also holds: a focal length of 50 gives 2·atan(12 / 50) ≈ 26.99°.
        Assert.Equal(2 * Mathf.Atan(12 / 50f) * Mathf.Rad2Deg, Cam.fieldOfView, 3);
        Assert.Equal(50, Dof.focalLength.value, 3);

        world.Send("""[{"$type": "set_camera_clipping_planes", "near": 0.5, "far": 50}, {"$type": "set_render_order", "render_order": 3}, """ +
                   """{"$type": "set_anti_aliasing", "mode": "fast"}, {"$type": "set_pass_masks", "pass_masks": ["_img", "_id"]}, """ +
                   """{"$type": "add_visual_camera_mesh", "position": {"x": 0, "y": 0.1, "z": -0.2}, "scale": {"x": 2, "y": 2, "z": 2}}]""");
        // The render order is applied as the camera depth.
        Assert.Equal((0.5f, 50f, 3f), (Cam.nearClipPlane, Cam.farClipPlane, Cam.depth));
        Assert.Equal(PostProcessLayer.Antialiasing.FastApproximateAntialiasing, Sensor.GetComponent<PostProcessLayer>().antialiasingMode);
        FBOutput.Images images = Capture();
        // The passes come back in the order the pass masks were listed.
        Assert.Equal((FBOutput.PassMask._img, FBOutput.PassMask._id), (images.Passes(0).Value.Pass, images.Passes(1).Value.Pass));
        // The mesh is instantiated as a child of the sensor with the position and scale that were
        // sent.
        Transform mesh = Sensor.transform.Find("visual_camera_mesh(Clone)");
        Near(new Vector3(0, 0.1f, -0.2f), mesh.localPosition);
        Near(new Vector3(2, 2, 2), mesh.localScale);
    }

    [Fact]
    public void FocusOnObject()
    {
        using World world = Setup();
        world.Send("""[{"$type": "focus_on_object", "object_id": 1, "use_centroid": true}]""");
        // Focusing on the centroid gives Target's distance of 5.
        Assert.Equal(5, Dof.focusDistance.value, 4);
        world.Send("""[{"$type": "focus_on_object", "object_id": 1}]""");
        // The pivot lies 0.5 lower, so the distance becomes √(5² + 0.5²) = √25.25 ≈ 5.025.
        Assert.Equal(Mathf.Sqrt(25.25f), Dof.focusDistance.value, 4);

        Root.GetCachedObject(1, out bool exists).go.transform.position = Sensor.transform.position;
        Dof.focusDistance.value = 10;
        // With the object moved onto the sensor, focus_towards_object moves the focus only part
        // way from 10, ending at 7.84.
        world.Send("""[{"$type": "focus_towards_object", "object_id": 1}]""");
        Assert.Equal(7.84f, Dof.focusDistance.value, 4);
        Dof.focusDistance.value = 0.0005f;
        world.Send("""[{"$type": "focus_towards_object", "object_id": 1}, {"$type": "focus_on_object", "object_id": 9}]""");
        // From a tiny starting value the next step lands exactly on 0. The missing object 9 only
        // warns.
        Assert.Equal(0, Dof.focusDistance.value);
        Assert.Contains("Warning: FocusOnObject: Object of ID 9 not found.", world.Log);
    }

    [Fact]
    public void PostProcessAndImageEncoding()
    {
        using World world = Setup();
        world.Send("""[{"$type": "set_post_process", "value": false}]""");
        // Avatar "c" is created while post-processing is off, and the check after it expects c's
        // layer disabled too.
        world.Send("""[{"$type": "create_avatar", "type": "A_Img_Caps_Kinematic", "id": "c"}]""");
        Assert.False(SimulationManager.Instance.postProcessVolume.enabled);
        Assert.All(Root.avatars.Values, a => Assert.False(a.PostProcessLayers.Single().enabled));
        world.Send("""[{"$type": "set_post_process", "value": true}]""");
        Assert.True(SimulationManager.Instance.postProcessVolume.enabled);
        Assert.All(Root.avatars.Values, a => Assert.True(a.PostProcessLayers.Single().enabled));

        world.Send("""[{"$type": "set_img_pass_encoding", "value": false}]""");
        // The first bytes of the img pass change with the encoding flag.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, Capture().Passes(0).Value.GetImageArray().Take(2));
        world.Send("""[{"$type": "set_img_pass_encoding", "value": true}]""");
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, Capture().Passes(0).Value.GetImageArray().Take(4));
    }

    [Fact]
    public void AvatarOutputFrames()
    {
        using World world = Setup();
        AvatarBase a = Root.avatars["a"];
        // The avatar is placed at (1, 0, 2) and yawed 90°.
        a.transform.position = new Vector3(1, 0, 2);
        a.transform.rotation = Quaternion.Euler(0, 90, 0);
        FBOutput.AvatarKinematic avatar = FBOutput.AvatarKinematic.GetRootAsAvatarKinematic(new ByteBuffer(a.GetOutputData()));
        Assert.Equal(("a", 1f, 2f), (avatar.Id, avatar.Position.Value.X, avatar.Position.Value.Z));
        // For a 90° yaw, the quaternion's y component is sin 45° ≈ 0.7071068, and forward becomes
        // +x.
        Assert.Equal(0.7071068f, avatar.Rotation.Value.Y, 5);
        Assert.Equal(1, avatar.Forward.Value.X, 5);
        FBOutput.ImageSensors sensors = FBOutput.ImageSensors.GetRootAsImageSensors(new ByteBuffer(a.GetImageSensorOutputData()));
        FBOutput.ImageSensor sensor = sensors.Sensors(0).Value;
        // The single sensor is named "SensorContainer", is on, and has the default 60° field of
        // view.
        Assert.Equal(("a", 1, "SensorContainer", true, 60f), (sensors.Id, sensors.SensorsLength, sensor.Name, sensor.IsOn, sensor.FieldOfView));
        Assert.Equal(1, sensor.Forward.Value.X, 5);

        NetMQMessage m = new NetMQMessage();
        a.CaptureImages(ref m);
        a.SendIdPassGrayscale(ref m);
        a.SendOcclusion(ref m, new List<int> { 1 });
        a.SendIdPassSegmentationColors(ref m);
        a.SendCameraMatrices(ref m);
        a.SendFieldOfView(ref m);
        // Each Send call appends one frame, so the seven frames are decoded by position in call
        // order. The point sent is 5 m straight ahead of the camera, with 7 as its ID.
        a.SendScreenPosition(ref m, Cam.transform.position + Cam.transform.forward * 5, 7);
        ByteBuffer[] f = m.Select(frame => new ByteBuffer(frame.Buffer)).ToArray();
        Assert.Equal(7, f.Length);

        FBOutput.Images images = FBOutput.Images.GetRootAsImages(f[0]);
        Assert.True(FBOutput.Images.ImagesBufferHasIdentifier(f[0]));
        Assert.Equal(("a", "SensorContainer", 1), (images.Id, images.SensorName, images.PassesLength));
        Texture2D image = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        // LoadImage decodes the pass bytes and resizes the 1×1 texture to the rendered 1024×768.
        image.LoadImage(images.Passes(0).Value.GetImageArray());
        Assert.Equal((1024, 768), (image.width, image.height));

        // The render is blank: nothing drawn, so no colours and the object hidden.
        Assert.Equal(0, FBOutput.IdPassGrayscale.GetRootAsIdPassGrayscale(f[1]).Grayscale);
        Assert.Equal(1, FBOutput.Occlusion.GetRootAsOcclusion(f[2]).Occluded);
        Assert.Equal(0, FBOutput.IdPassSegmentationColors.GetRootAsIdPassSegmentationColors(f[3]).SegmentationColorsLength);

        FBOutput.CameraMatrices matrices = FBOutput.CameraMatrices.GetRootAsCameraMatrices(f[4]);
        // Projection element 5 is 1 / tan(fov / 2), so 60° gives 1 / tan 30° ≈ 1.732.
        Assert.Equal(1 / Mathf.Tan(30 * Mathf.Deg2Rad), matrices.ProjectionMatrix(5), 5);
        // The camera matrix array follows the order of Matrix4x4's single-index indexer.
        Assert.Equal(Enumerable.Range(0, 16).Select(i => Cam.worldToCameraMatrix[i]), matrices.GetCameraMatrixArray());
        Assert.Equal(60, FBOutput.FieldOfView.GetRootAsFieldOfView(f[5]).Degrees);

        FBOutput.ScreenPosition screen = FBOutput.ScreenPosition.GetRootAsScreenPosition(f[6]);
        Assert.Equal((7, "a", "SensorContainer"), (screen.Id, screen.AvatarId, screen.SensorName));
        // A point on the view axis projects to the centre of the 1024×768 image, (512, 384), with
        // its depth of 5 as z.
        Near(new Vector3(512, 384, 5), new Vector3(screen.Position.Value.X, screen.Position.Value.Y, screen.Position.Value.Z));
    }
}
