/*
 * Tests for the audio commands. They cover the environ audio sensor's handling of listeners, the
 * Resonance Audio reverb rooms made by set_reverb_space_simple and set_reverb_space_expert, and
 * initialize_clatter. Each test builds a World with ProcGenScene and avatar "a" through
 * WithAvatar, sends commands and inspects scene objects and static settings. Hooks uses reflection
 * to count how many ClatterManager callbacks are attached to the physics-step delegates.
 * InitializeClatter uses it to check that a repeated initialize adds no duplicates and that a
 * scene load removes them all.
 */
using System.Linq;
using Clatter.Core;
using Clatter.Unity;
using TDW;
using TDWInput;
using UnityEngine;
using Xunit;
using Surface = ResonanceAudioRoomManager.SurfaceMaterial;

public class AudioTests
{
    private static ProcGenSceneRoot Root { get { return SimulationManager.Instance.sceneRoot; } }

    /// <summary>
    /// A world with ProcGenScene loaded, avatar "a" and the given commands sent after them.
    /// </summary>
    private static World WithAvatar(string commands = "")
    {
        // The commands are spliced between load_scene and create_avatar, so each one passed in
        // must end with ", ", as the callers' strings do.
        return new World("[{\"$type\": \"load_scene\", \"scene_name\": \"ProcGenScene\"}, " + commands +
                         "{\"$type\": \"create_avatar\", \"type\": \"A_Img_Caps_Kinematic\", \"id\": \"a\"}]");
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void EnvironAudioSensorIsTheOnlyListener()
    {
        using World world = WithAvatar();
        Transform container = Root.avatars["a"].SensorContainer;
        // One listener sits on the sensor container's own object and one on an unrelated object,
        // to see which ones the sensor removes.
        AudioListener own = container.gameObject.AddComponent<AudioListener>();
        AudioListener stray = new GameObject("Stray").AddComponent<AudioListener>();
        world.Send("[{\"$type\": \"add_environ_audio_sensor\", \"avatar_id\": \"a\"}]");
        EnvironAudioSensor sensor = container.GetComponent<EnvironAudioSensor>();
        Assert.True(sensor.Listener.enabled);
        // The unrelated listener is expected to be destroyed, while the one on the container
        // stays.
        Assert.True(stray == null);
        Assert.True(own != null);

        // A second add, with no avatar_id, must not create a second sensor or a second
        // ResonanceAudioListener.
        world.Send("[{\"$type\": \"add_environ_audio_sensor\"}]");
        Assert.Same(sensor, Root.avatars["a"].GetComponentsInChildren<EnvironAudioSensor>().Single());
        Assert.Single(Root.avatars["a"].GetComponentsInChildren<ResonanceAudioListener>());
    }

    private static ResonanceAudioRoom[] Rooms()
    {
        // Every reverb room is expected to be named ReverbRoom and to sit directly under the scene
        // root.
        ResonanceAudioRoom[] rooms = Root.GetComponentsInChildren<ResonanceAudioRoom>();
        Assert.All(rooms, r => Assert.Equal("ReverbRoom", r.name));
        Assert.All(rooms, r => Assert.True(r.transform.parent == Root.transform));
        return rooms;
    }

    /// <summary>
    /// A cached model: a 1 x 2 x 3 box (volume 6), turned, which the volume measures unturned.
    /// </summary>
    private static void AddModel()
    {
        GameObject box = new GameObject("box");
        box.AddComponent<BoxCollider>().size = new Vector3(1, 2, 3);
        box.transform.rotation = Quaternion.Euler(0, 30, 0);
        // Caching the model puts it into the volume the simple reverb compares against: 1 x 2 x 3
        // = 6 m^3.
        Root.CacheModel(new CachedModel(box, 1, "box", "box", "", 1));
    }

    /// <summary>
    /// The object is left open, so callers must add either more fields or the closing "}".
    /// </summary>
    private const string Expert = "{\"$type\": \"set_reverb_space_expert\", \"reflectivity\": 0.3, \"reverb_gain\": -2, " +
                                  "\"reverb_time\": 1.5, \"reverb_brightness\": 0.2";

    [Fact]
    public void ReverbSpaceOfOneRegion()
    {
        using World world = WithAvatar("{\"$type\": \"create_empty_environment\"}, ");
        AddModel();
        // The root is moved first. The rooms' expected (1, 7, 3) lies 5 above the root's new (1,
        // 2, 3).
        Root.transform.position = new Vector3(1, 2, 3);
        // Both requests target region 0 in one batch, giving two rooms: rooms[0] is the simple one
        // and rooms[1] the expert one.
        world.Send("[{\"$type\": \"set_reverb_space_simple\", \"region_id\": 0}, " + Expert + ", \"region_id\": 0, " +
                   "\"reverb_floor_material\": \"marble\", \"reverb_left_wall_material\": \"wood\"}]");
        ResonanceAudioRoom[] rooms = Rooms();
        Assert.Equal(2, rooms.Length);
        Assert.All(rooms, r => Near(new Vector3(10, 10, 10), r.size));
        Assert.All(rooms, r => Near(new Vector3(1, 7, 3), r.transform.position));
        // Simple: a 1000 m^3 room is the most reflective; the model fills 6 of it.
        Assert.Equal(2, rooms[0].reflectivity, 4);
        // With the model filling 6 of 1000 m^3: 2 * (1 - 0.006) - 1 = 0.988.
        Assert.Equal(2 * (1 - 6 / 1000f) - 1, rooms[0].reverbBrightness, 4);
        // The simple room gets a fixed set: parquet floor, acoustic tile ceiling and smooth
        // plaster on all four walls.
        Assert.Equal(new[] { Surface.Parquet, Surface.AcousticTile, Surface.SmoothPlaster, Surface.SmoothPlaster,
                             Surface.SmoothPlaster, Surface.SmoothPlaster },
                     new[] { rooms[0].floor, rooms[0].ceiling, rooms[0].frontWall, rooms[0].backWall, rooms[0].leftWall,
                             rooms[0].rightWall });
        // The expert room takes the given values as they are, and only the two named surfaces are
        // checked.
        Assert.Equal((0.3f, -2f, 1.5f, 0.2f), (rooms[1].reflectivity, rooms[1].reverbGainDb, rooms[1].reverbTime,
                                              rooms[1].reverbBrightness));
        Assert.Equal((Surface.Marble, Surface.Wood), (rooms[1].floor, rooms[1].leftWall));
    }

    [Fact]
    public void ReverbSpaceOverTwoRegions()
    {
        using World world = WithAvatar("{\"$type\": \"create_empty_environment\", \"center\": {\"x\": 0, \"y\": 1, \"z\": 0}, " +
                                       "\"bounds\": {\"x\": 4, \"y\": 3, \"z\": 4}}, " +
                                       "{\"$type\": \"create_empty_environment\", \"center\": {\"x\": 5, \"y\": 1, \"z\": 0}, " +
                                       "\"bounds\": {\"x\": 4, \"y\": 3, \"z\": 4}}, ");
        AddModel();
        world.Send("[{\"$type\": \"set_reverb_space_simple\"}, " + Expert + "}]");
        ResonanceAudioRoom[] rooms = Rooms();
        // x spans -2..7, y 1..4, z -2..2: 9 x 3 x 4 = 108 m^3 around (2.5, 2.5, 0).
        Assert.All(rooms, r => Near(new Vector3(9, 3, 4), r.size));
        Assert.All(rooms, r => Near(new Vector3(2.5f, 2.5f, 0), r.transform.position));
        // Reflectivity rises linearly from 27 m^3 (0) to 1000 m^3 (2): (108 - 27) / 973 * 2 =
        // 0.166.
        Assert.Equal((108 - 27) / 973f * 2, rooms[0].reflectivity, 4);
        // 2 * (1 - 6/108) - 1 = 0.889.
        Assert.Equal(2 * (1 - 6 / 108f) - 1, rooms[0].reverbBrightness, 4);
        // The expert room keeps the given 0.3 regardless of volume.
        Assert.Equal(0.3f, rooms[1].reflectivity);
    }

    private static int Hooks()
    {
        // onStep is a private static field, hence the NonPublic | Static flags and GetValue(null).
        System.Delegate onStep = (System.Delegate)typeof(StepPhysics).GetField("onStep",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        // Unset delegates are skipped. Each invocation entry whose target is a ClatterManager is
        // counted, so one manager registered twice counts twice.
        return new[] { NetworkManager.onSimulatePhysics, onStep }.Where(d => d != null)
            .SelectMany(d => d.GetInvocationList()).Count(d => d.Target is ClatterManager);
    }

    [Fact]
    public void InitializeClatter()
    {
        using World world = WithAvatar();
        world.Send("[{\"$type\": \"initialize_clatter\", \"generate_random_seed\": false, \"random_seed\": 5, " +
                   "\"resonance_audio\": true, \"simulation_amp\": 0.7, \"max_num_events\": 50, \"scrape_angle\": 60, " +
                   "\"environment_impact_material\": \"metal\", \"environment_size\": 2, \"environment_mass\": 30, " +
                   "\"sound_timeout\": 0.2}]");
        // Each sent setting is read back from the static field it is expected to set.
        Assert.Equal((0.7f, 50, 60f, 0.2f, true), ((float)AudioEvent.simulationAmp, AudioGenerator.maxNumAudioEvents,
                                                   ClatterObject.scrapeAngle, Sound.timeout, Sound.spatialize));
        Assert.Equal((ImpactMaterialUnsized.metal, 2, 30.0), (ClatterObject.defaultObjectData.impactMaterial.material,
            ClatterObject.defaultObjectData.impactMaterial.size, ClatterObject.defaultObjectData.mass));
        ClatterManager manager = Object.FindObjectsOfType<ClatterManager>().Single();
        Assert.Equal("ClatterManager", manager.name);
        Assert.True(manager.transform.parent == Root.transform);
        Assert.Equal(5, manager.seed);
        Assert.Equal(4, Hooks());

        // Each reply steps physics once; step_physics steps once more.
        int steps = manager.fixedFrame;
        world.Send("[{\"$type\": \"step_physics\"}]");
        // One reply plus the extra step: both counters are expected to be 2 past their start.
        Assert.Equal((steps + 2, steps + 2), (manager.fixedFrame, manager.frame));

        // Resonance Audio: new sounds play through the mixer's Master group, fully 3D.
        AudioSource source = new Sound().audioSource;
        Assert.Equal("Master", source.outputAudioMixerGroup.name);
        Assert.Equal(1, source.spatialBlend);
        Assert.True(source.GetComponent<ResonanceAudioSource>().occlusionEnabled);

        // A second initialize keeps the same manager. The test expects fixedFrame to read 1, the
        // seed to stay 5 and simulationAmp to stay 0.7 even though 0.9 was sent.
        world.Send("[{\"$type\": \"initialize_clatter\", \"simulation_amp\": 0.9}]");
        Assert.Same(manager, Object.FindObjectsOfType<ClatterManager>().Single());
        Assert.Equal((1, 5, 0.7f), (manager.fixedFrame, manager.seed, (float)AudioEvent.simulationAmp));
        // Still 4: the repeated initialize registers no extra callbacks.
        Assert.Equal(4, Hooks());

        // Loading a scene is expected to destroy the manager, clear the instance, remove every
        // callback and stop adding ResonanceAudioSource to new sounds.
        world.Send("[{\"$type\": \"load_scene\", \"scene_name\": \"ProcGenScene\"}]");
        Assert.True(manager == null);
        Assert.Null(ClatterManager.instance);
        Assert.Equal(0, Hooks());
        Assert.Null(new Sound().audioSource.GetComponent<ResonanceAudioSource>());
    }
}
