/*
 * Tests the VR rig commands. Each test builds a World whose setup commands load ProcGenScene,
 * cache cube id 1 and create a rig, and then reads the active rig from the VRManager singleton.
 * The tests cover creating, moving, replacing and destroying rigs, and grasp lists filled from the
 * Leap physics provider. They also cover the loading screen, the resolution scale, attaching an
 * avatar and a canvas, the Leap button UI, and the error every VR command logs when there is no
 * rig.
 */
using System.Linq;
using Leap.Unity.Interaction.PhysicsHands;
using TDW;
using TDW.VR;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

public class VrTests
{
    /// <summary>
    /// Read fresh on each use, so it is null once the rig has been destroyed.
    /// </summary>
    private static VRRig Rig { get { return Singleton<VRManager>.Instance.activeVRRig; } }

    /// <summary>
    /// A world with ProcGenScene loaded, a cached cube (id 1) and a rig of this type.
    /// </summary>
    private static World WithRig(string type, bool sync = false)
    {
        // The sync flag is written as a JSON literal.
        return new World("[{\"$type\": \"load_scene\", \"scene_name\": \"ProcGenScene\"}, " +
                         "{\"$type\": \"load_primitive_from_resources\", \"primitive_type\": \"Cube\", \"id\": 1}, " +
                         "{\"$type\": \"create_vr_rig\", \"rig_type\": \"" + type + "\", \"sync_timestep_with_vr\": " +
                         (sync ? "true" : "false") + "}]");
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // Compares by distance within 1e-4, because rotated transforms carry float rounding.
        Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + ", got " + actual);
    }

    [Theory]
    [InlineData("OculusLeapMotionRig")]
    [InlineData("OculusLeapMotionRigPhysHands")]
    public void CreateMoveAndDestroyEachRig(string type)
    {
        using World world = WithRig(type, true);
        VRRig rig = Rig;
        Assert.Equal(type, rig.GetType().Name);
        Assert.Equal(type + "(Clone)", rig.name);
        Assert.Equal(rig, Object.FindObjectsOfType<VRRig>().Single());
        // sync_timestep_with_vr sets the fixed step to 1/90 s.
        Assert.Equal(1f / 90f, Time.fixedDeltaTime);
        // Time is global and outlives the World. Restoring 0.02 keeps
        // LeapRigFillsGraspListsOnEveryPhysicsStep, which expects that value, independent of test
        // order.
        Time.fixedDeltaTime = 0.02f;

        world.Send("[{\"$type\": \"teleport_vr_rig\", \"position\": {\"x\": 1, \"y\": 0, \"z\": 2}}, " +
                   "{\"$type\": \"rotate_vr_rig_by\", \"angle\": 90}]");
        Near(new Vector3(1, 0, 2), rig.transform.position);
        Assert.Equal(90, rig.transform.eulerAngles.y, 3);
        // The head sits 1.6 above the rig origin, so a 90° turn about y leaves it at (1, 1.6, 2).
        Near(new Vector3(1, 1.6f, 2), rig.head.position);

        world.Send("[{\"$type\": \"destroy_vr_rig\"}]");
        // Unity's overloaded == reports the destroyed rig as null.
        Assert.True(rig == null);
        Assert.Null(Rig);
        Assert.Empty(Object.FindObjectsOfType<VRRig>());
        Assert.DoesNotContain("Exception", world.Log);
    }

    [Fact]
    public void ANewRigEndsTheOldOne()
    {
        using World world = WithRig("OculusLeapMotionRig");
        VRRig old = Rig;
        world.Send("[{\"$type\": \"create_vr_rig\", \"rig_type\": \"OculusLeapMotionRigPhysHands\"}]");
        // Creating a second rig destroys the first, and only one rig remains.
        Assert.True(old == null);
        Assert.Equal(Rig, Object.FindObjectsOfType<VRRig>().Single());
        world.Send("[{\"$type\": \"destroy_vr_rig\"}]");
        Assert.Empty(Object.FindObjectsOfType<VRRig>());
    }

    [Fact]
    public void LoadingASceneEndsTheRig()
    {
        using World world = WithRig("OculusLeapMotionRig");
        VRRig rig = Rig;
        world.Send("[{\"$type\": \"load_scene\", \"scene_name\": \"ProcGenScene\"}]");
        // A scene load also destroys the rig.
        Assert.True(rig == null);
        Assert.Empty(Object.FindObjectsOfType<VRRig>());
    }

    [Fact]
    public void LeapRigFillsGraspListsOnEveryPhysicsStep()
    {
        using World world = WithRig("OculusLeapMotionRig");
        Assert.Equal(0.02f, Time.fixedDeltaTime);
        PhysicsProvider provider = Rig.GetComponentInChildren<PhysicsProvider>();
        PhysicsHand[] hands = Rig.GetComponentsInChildren<PhysicsHand>();
        // The cube's id 1 comes from the World's setup commands.
        Rigidbody cube = ((CachedRigidbodyObject)SimulationManager.Instance.sceneRoot.GetCachedObject(1, out bool cached)).rigidbody;

        // NetworkManager.onSimulatePhysics: every frame.
        provider.grasps[cube] = hands[0];
        // Even an empty command list runs a frame with its physics step. hands[0] grasping the
        // cube puts id 1 on the left list only.
        world.Send("[]");
        Assert.Equal(new[] { 1 }, Rig.graspedByLeftHand);
        Assert.Empty(Rig.graspedByRightHand);

        // StepPhysics.onStep alone, while the frame's own physics step is off.
        provider.grasps[cube] = hands[1];
        // With simulation off, only step_physics fills the lists. Both lists are rebuilt, so the
        // cube moves from the left list to the right one.
        world.Send("[{\"$type\": \"simulate_physics\", \"value\": false}, {\"$type\": \"step_physics\"}]");
        // Turns physics back on before the lists are read.
        world.Send("[{\"$type\": \"simulate_physics\", \"value\": true}]");
        Assert.Empty(Rig.graspedByLeftHand);
        Assert.Equal(new[] { 1 }, Rig.graspedByRightHand);

        // Unsubscribed: the lists keep the last step's grasps.
        VRRig rig = Rig;
        provider.grasps.Clear();
        world.Send("[{\"$type\": \"destroy_vr_rig\"}]");
        world.Send("[{\"$type\": \"step_physics\"}]");
        // Read through the reference taken before destroy_vr_rig, because Rig is null by now. The
        // managed fields stay readable after Unity destroys the object.
        Assert.Equal(new[] { 1 }, rig.graspedByRightHand);
    }

    [Fact]
    public void LoadingScreenResolutionAvatarAndCanvas()
    {
        using World world = WithRig("OculusLeapMotionRig");
        world.Send("[{\"$type\": \"set_vr_loading_screen\", \"show\": true}]");
        Assert.True(Rig.loadingScreen.activeSelf);
        // With the loading screen shown, the head camera draws only layer 5 (1 << 5). Hidden, it
        // draws every layer (-1).
        Assert.Equal(32, Rig.headCamera.cullingMask);
        world.Send("[{\"$type\": \"set_vr_loading_screen\", \"show\": false}]");
        Assert.False(Rig.loadingScreen.activeSelf);
        Assert.Equal(-1, Rig.headCamera.cullingMask);

        // The scale is clamped to [0.5, 1.75]: 3 becomes 1.75, 0.1 becomes 0.5, and 1.2 is kept.
        foreach ((float scale, float expected) in new[] { (3f, 1.75f), (0.1f, 0.5f), (1.2f, 1.2f) })
        {
            world.Send("[{\"$type\": \"set_vr_resolution_scale\", \"resolution_scale_factor\": " + scale + "}]");
            Assert.Equal(expected, XRSettings.eyeTextureResolutionScale);
        }

        world.Send("[{\"$type\": \"teleport_vr_rig\", \"position\": {\"x\": 3, \"y\": 0, \"z\": 0}}, " +
                   "{\"$type\": \"attach_avatar_to_vr_rig\", \"id\": \"v\"}]");
        world.Send("[]");
        AvatarBase avatar = SimulationManager.Instance.sceneRoot.avatars["v"];
        // The avatar's name is its prefab clone name followed by "_" and the id.
        Assert.Equal("A_Img_Caps_Kinematic(Clone)_v", avatar.name);
        Assert.True(avatar.transform.parent == Rig.head);
        // Parented to the head, the avatar follows the teleport to (3, 1.6, 0).
        Near(new Vector3(3, 1.6f, 0), avatar.transform.position);
        Camera camera = avatar.GetComponentInChildren<Camera>();
        // The avatar's camera targets no eye, and it sits at the avatar's position.
        Assert.Equal(StereoTargetEyeMask.None, camera.stereoTargetEye);
        Near(avatar.transform.position, camera.transform.position);

        world.Send("[{\"$type\": \"add_ui_canvas\", \"canvas_id\": 90}, " +
                   "{\"$type\": \"attach_ui_canvas_to_vr_rig\", \"canvas_id\": 90, \"plane_distance\": 0.5}]");
        Canvas canvas = Object.FindObjectsOfType<Canvas>().Single();
        // Attaching switches the canvas from overlay to camera space, with the head camera and the
        // given plane distance.
        Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
        Assert.Equal(Rig.headCamera, canvas.worldCamera);
        Assert.Equal(0.5f, canvas.planeDistance);
        Assert.DoesNotContain("Exception", world.Log);
    }

    [Fact]
    public void LeapMotionUIButtonsPressAndShow()
    {
        using World world = WithRig("OculusLeapMotionRig");
        OculusLeapMotionRig rig = (OculusLeapMotionRig)Rig;
        LeapMotionUI ui = rig.GetComponentInChildren<LeapMotionUI>();
        string[] names = { "Top", "Bottom", "Left", "Right" };
        // The four buttons are found by child name under the UI object.
        LeapMotionUIButton[] buttons = names.Select(n => ui.transform.Find(n).GetComponent<LeapMotionUIButton>()).ToArray();
        Assert.All(buttons, b => Assert.True(b.GetComponent<BoxCollider>().isTrigger));
        Assert.Equal(new Color(0.2f, 0.4f, 0.8f, 1), buttons[0].GetComponent<MeshRenderer>().material.color);

        for (int i = 0; i < 4; i++)
        {
            buttons[i].onPress();
            // Pressing button i sets its flag, and earlier flags stay set. After i = 1, the list
            // is true, true, false, false.
            Assert.Equal(Enumerable.Range(0, 4).Select(j => j <= i), rig.buttonPresses);
        }

        // Hiding and showing toggles each button's active flag.
        ui.HideButtons();
        Assert.All(buttons, b => Assert.False(b.gameObject.activeSelf));
        ui.ShowButtons();
        Assert.All(buttons, b => Assert.True(b.gameObject.activeSelf));
    }

    [Fact]
    public void VrCommandsWithoutARigLogAndComplete()
    {
        using World world = new World();
        string[] commands =
        {
            "destroy_vr_rig", "teleport_vr_rig", "rotate_vr_rig_by", "set_vr_loading_screen", "set_vr_resolution_scale",
            "attach_avatar_to_vr_rig", "create_vr_obi_colliders", "set_vr_obi_collision_material"
        };
        world.Send("[" + string.Join(", ", commands.Select(c => "{\"$type\": \"" + c + "\"}")) + "]");
        // Each command is sent with no fields and must log the message once. Eight commands split
        // the log into nine pieces.
        Assert.Equal(commands.Length, world.Log.Split("There's no VR rig in the scene!").Length - 1);
        Assert.DoesNotContain("Exception", world.Log);
    }
}
