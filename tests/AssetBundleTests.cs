using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using PA_DronePack;
using TDW;
using TDW.Robotics;
using TDWInput;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The bundle caches are static and shared by all tests: each test uses asset names of its own.
/// </summary>
public class AssetBundleTests : IDisposable
{
    /// <summary>
    /// One bundle entry that is meant to follow a key such as "drone1": and holds a
    /// PA_DroneController plus a child "lamp" with a Light. The object name "drone" appears exactly
    /// once, which the Replace at the end of BundlesAreCachedUntilUnloaded relies on to rename it.
    /// </summary>
    private const string Drone = """{"name": "drone", "components": [{"type": "PA_DroneController"}], """ +
                                 """ "children": [{"name": "lamp", "components": [{"type": "Light"}]}]}""";

    /// <summary>
    /// xUnit makes a new instance of the class for each test, so each test gets its own folder;
    /// Dispose deletes it together with every bundle written into it.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("bundles-").FullName;

    /// <summary>
    /// A getter, so every use reads the scene root that SimulationManager holds at that moment
    /// instead of keeping one from an earlier load.
    /// </summary>
    private static ProcGenSceneRoot Root { get { return SimulationManager.Instance.sceneRoot; } }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    /// <summary>A bundle file holding the assets ("name": {...}, ...), given by its file:// URL.</summary>
    private string Bundle(string assets)
    {
        // The 32-digit GUID name lets one test write several bundles without one overwriting
        // another.
        string path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".json");
        // For example, Bundle("\"a\": {...}") writes {"assets": {"a": {...}}}, so several entries
        // can be passed in one string separated by commas.
        File.WriteAllText(path, "{\"assets\": {" + assets + "}}");
        return new Uri(path).AbsoluteUri;
    }

    private static World InScene(string scene = "ProcGenScene")
    {
        // The scene name is pasted into the JSON without escaping, so it must not contain quotes.
        return new World("[{\"$type\": \"load_scene\", \"scene_name\": \"" + scene + "\"}]");
    }

    private static void Add(World world, string type, string name, string url, string more = "")
    {
        // In this $$ raw string, {{...}} is interpolation and single braces are literal JSON. The
        // optional text is spliced in right after the url field, so it must begin with a comma, as
        // in ", \"id\": 1".
        world.Send($$"""[{"$type": "{{type}}", "name": "{{name}}", "url": "{{url}}"{{more}}}]""");
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void AddDrone()
    {
        using World world = InScene();
        // The asset key "drone1" differs from the object's own name "drone", which the next
        // assertions check.
        string url = Bundle("\"drone1\": " + Drone);
        // The ten speed settings are given the values 1 to 10 in the same order as the fields
        // listed at the array below, with drop_speed going to lowerSpeed.
        Add(world, "add_drone", "drone1", url, """, "id": 5, "position": {"x": 1, "y": 2, "z": 3}, "rotation": {"x": 0, "y": 90, "z": 0}, """ +
            """ "forward_speed": 1, "backward_speed": 2, "right_speed": 3, "left_speed": 4, "rise_speed": 5, "drop_speed": 6, """ +
            """ "acceleration": 7, "deceleration": 8, "stability": 9, "turn_sensitivity": 10, "motor_on": false""");
        // IsType both checks and casts the object cached under id 5, the id sent in the command.
        CachedDrone drone = Assert.IsType<CachedDrone>(Root.GetCachedObject(5, out bool cached));
        Assert.Equal("drone", drone.go.name);
        Assert.True(drone.go.transform.parent == Root.transform);
        Near(new Vector3(1, 2, 3), drone.go.transform.position);
        Assert.Equal(90, drone.go.transform.eulerAngles.y, 3);
        PA_DroneController c = drone.drone;
        // Range(1, 10) gives 1f through 10f, compared in order against the ten controller fields.
        Assert.Equal(Enumerable.Range(1, 10).Select(i => (float)i), new[] { c.forwardSpeed, c.backwardSpeed, c.rightSpeed,
            c.leftSpeed, c.riseSpeed, c.lowerSpeed, c.acceleration, c.deceleration, c.stability, c.turnSensitivty });
        Near(new Vector3(1, 2, 3), c.startPosition);
        Assert.False(c.motorOn);
        // With motor_on false, the only Light under the drone, the lamp's, is expected to be
        // disabled.
        Assert.False(Assert.Single(drone.go.GetComponentsInChildren<Light>()).enabled);

        // No such asset in the bundle, and no bundle at all: logged, and the command completes.
        Add(world, "add_drone", "nothing", url);
        Assert.Contains("Error: AddDrone: Tried to create null object.", world.Log);
        Add(world, "add_drone", "lost", new Uri(Path.Combine(folder, "none.json")).AbsoluteUri);
        Assert.Contains("Unable to open archive file", world.Log);
        // After a failed load, nothing is cached under the asset name.
        Assert.False(AssetBundleCommand<GameObject>.cache.ContainsKey("lost"));
    }

    [Fact]
    public void FailedDownloadIsLoggedAndTheCommandCompletes()
    {
        using World world = InScene();
        // Starting and then stopping a listener on port 0 leaves a port number with nothing
        // listening, so the request is refused at once instead of timing out.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        closed.Stop();
        Add(world, "add_drone", "refused", "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/missing.json");
        Assert.Contains("Error: AddDrone: Connection refused", world.Log);
        Assert.Contains("Error: AddDrone: Tried to create null object.", world.Log);
    }

    [Fact]
    public void DataThatIsNotABundleIsLoggedAndTheCommandCompletes()
    {
        using World world = InScene();
        string path = Path.Combine(folder, "not.json");
        // The file exists but its contents are not valid JSON, so loading reaches the read step
        // and fails there.
        File.WriteAllText(path, "UnityFS not json");
        Add(world, "add_drone", "not", new Uri(path).AbsoluteUri);
        Assert.Contains("Error: Failed to read the data of the asset bundle", world.Log);
        Assert.Contains("Error: AddDrone: Tried to create null object.", world.Log);
    }

    [Fact]
    public void AddHdriSkyboxThenRotateAndExpose()
    {
        using World world = InScene();
        string url = Bundle(""" "sky2": {"type": "Material", "name": "sky2"}""");
        // A rotation of -30 is stored as 0, and 400 later as 360: the test expects the rotation to
        // be kept within 0 to 360.
        Add(world, "add_hdri_skybox", "sky2", url, """, "exposure": 1.5, "initial_skybox_rotation": -30, "sun_elevation": 40, """ +
            """ "sun_initial_angle": 100, "sun_intensity": 2""");
        Material sky = RenderSettings.skybox;
        // Same checks that the skybox is the cached material object itself, not a copy.
        Assert.Same(AssetBundleCommand<Material>.cache["sky2"].obj, sky);
        Assert.Equal("Skybox/Cubemap", sky.shader.name);
        Assert.Equal(1.5f, sky.GetFloat("_Exposure"));
        Assert.Equal(0, sky.GetFloat("_Rotation"));
        Assert.Equal(2, RenderSettings.sun.intensity);
        // sun_elevation becomes the sun's x angle (40) and sun_initial_angle its y angle (100).
        Near(new Vector3(40, 100, 0), RenderSettings.sun.transform.eulerAngles);

        Add(world, "add_hdri_skybox", "sky2", url, """, "initial_skybox_rotation": 400""");
        Assert.Equal(360, sky.GetFloat("_Rotation"));
        Add(world, "add_hdri_skybox", "sky2", url, """, "initial_skybox_rotation": 350, "sun_initial_angle": 100""");
        // Both commands go in one batch: the rotation and the exposure change are applied in
        // order.
        world.Send("[{\"$type\": \"rotate_hdri_skybox_by\", \"angle\": 20}, {\"$type\": \"set_hdri_skybox_exposure\", \"exposure\": 0.5}]");
        // 350 + 20 = 370, which is expected to wrap to 10, while the sun's y angle goes the other
        // way, from 100 to 80.
        Assert.Equal(10, sky.GetFloat("_Rotation"), 3);
        Assert.Equal(80, RenderSettings.sun.transform.eulerAngles.y, 3);
        Assert.Equal(0.5f, sky.GetFloat("_Exposure"));
    }

    [Fact]
    public void AddHumanoidAnimationAndReplicant()
    {
        using World world = InScene();
        // Eleven extra children named part00 to part10, each with a BoxCollider. Every one starts
        // with a comma, so they can be appended after hand_l.
        string parts = string.Concat(Enumerable.Range(0, 11).Select(i => $$""", {"name": "part{{i:00}}", "components": [{"type": "BoxCollider"}]}"""));
        // One bundle holds three assets: a humanoid, a clip of length 2 and a replicant. The
        // replicant's children are a mesh, head, hand_r, hand_l at local (-0.5, 1, 0) and the
        // parts.
        string url = Bundle(""" "man3": {"name": "man", "components": [{"type": "Animator"}]}, """ +
            """ "walk3": {"type": "AnimationClip", "name": "walk", "length": 2}, """ +
            """ "rep3": {"name": "rep", "components": [{"type": "Animator"}, {"type": "FullBodyBipedIK"}], "children": [""" +
            """{"name": "mesh", "components": [{"type": "SkinnedMeshRenderer"}, {"type": "LookAtIK"}]}, """ +
            """{"name": "head"}, {"name": "hand_r"}, {"name": "hand_l", "position": [-0.5, 1, 0]}""" + parts + "]}");
        Add(world, "add_humanoid", "man3", url, """, "id": 3, "position": {"x": 0, "y": 0, "z": 2}""");
        CachedHumanoid man = Assert.IsType<CachedHumanoid>(Root.GetCachedObject(3, out bool cached));
        Assert.Equal("man", man.go.name);
        Assert.NotNull(man.go.GetComponent<Animator>());
        Near(new Vector3(0, 0, 2), man.go.transform.position);

        Add(world, "add_humanoid_animation", "walk3", url);
        Assert.Equal(2, AssetBundleCommand<AnimationClip>.cache["walk3"].obj.length);
        // Loading an animation adds no cached object: the humanoid stays the only one.
        Assert.Single(Root.GetCachedObjects());

        Add(world, "add_replicant", "rep3", url, """, "id": 4, "position": {"x": 2, "y": 0, "z": 0}""");
        CachedReplicant rep = Assert.IsType<CachedReplicant>(Root.GetCachedObject(4, out cached));
        Assert.True(rep.go.transform.parent == Root.transform);
        // The expected order is hand_l, hand_r, head, then the parts. This is not the child order
        // (hand_r comes before hand_l there), and "mesh" is not among the body parts.
        Assert.Equal(new[] { "hand_l", "hand_r", "head" }.Concat(Enumerable.Range(0, 11).Select(i => $"part{i:00}")),
            rep.bodyParts.Select(p => p.go.name));
        // positions is a flat x, y, z list. The first triple equals the replicant's position (2,
        // 0, 0). The second is hand_l at (2 - 0.5, 0 + 1, 0) = (1.5, 1, 0).
        Assert.Equal(new[] { 2f, 0, 0, 1.5f, 1, 0 }, rep.positions.Take(6));
    }

    [Fact]
    public void AddMagnebot()
    {
        using World world = InScene();
        // No url here: the command adds a magnebot without loading a bundle.
        world.Send("""[{"$type": "add_magnebot", "id": 9, "position": {"x": 1, "y": 0, "z": 2}, "rotation": {"x": 0, "y": 90, "z": 0}}]""");
        CachedMagnebot magnebot = Root.magnebots[9];
        // The same object is expected in both the magnebots and the robots dictionaries under id
        // 9.
        Assert.Same(magnebot, Root.robots[9]);
        Near(new Vector3(1, 0, 2), magnebot.go.transform.position);
        Assert.Equal(90, magnebot.go.transform.eulerAngles.y, 3);
        // It belongs to the loaded scene: unloading that scene destroys it.
        SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(1).name, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
        // Unloading is asynchronous; one frame lets it finish before the check.
        EngineLoop.Frame();
        // == null rather than Assert.Null, because Unity's overloaded equality reports a destroyed
        // object as null even though the reference itself is not null.
        Assert.True(magnebot.go == null);
    }

    [Fact]
    public void BundlesAreCachedUntilUnloaded()
    {
        using World world = InScene();
        string url = Bundle("\"drone5\": " + Drone + """, "sky5": {"type": "Material", "name": "sky5"}, """ +
            """ "walk5": {"type": "AnimationClip", "name": "walk5"}""");
        Add(world, "add_drone", "drone5", url, ", \"id\": 1");
        Add(world, "add_hdri_skybox", "sky5", url);
        Add(world, "add_humanoid_animation", "walk5", url);
        // The bundle is kept so the test can later check that unloading destroyed it.
        AssetBundle bundle = AssetBundleCommand<GameObject>.cache["drone5"].bundle;
        // With the file gone, the second add at id 2 can only succeed if it is served from the
        // cache.
        File.Delete(new Uri(url).LocalPath);
        Add(world, "add_drone", "drone5", url, ", \"id\": 2");
        Assert.IsType<CachedDrone>(Root.GetCachedObject(2, out bool cached));
        Assert.DoesNotContain("Error", world.Log);

        // Models and humanoids share a cache, as do materials and skyboxes: the last two find them empty.
        string[] types = { "humanoids", "skyboxes", "humanoid_animations", "scenes", "models", "materials" };
        // There are four caches for six bundle types: i % 4 maps "scenes" at index 3 to the string
        // cache, "models" at 4 back to the GameObject cache and "materials" at 5 to the Material
        // cache.
        ICollection[] caches = { AssetBundleCommand<GameObject>.cache, AssetBundleCommand<Material>.cache,
            AssetBundleCommand<AnimationClip>.cache, AssetBundleCommand<string>.cache };
        for (int i = 0; i < types.Length; i++)
        {
            world.Send("[{\"$type\": \"unload_asset_bundles\", \"bundle_type\": \"" + types[i] + "\"}]");
            Assert.Empty(caches[i % 4]);
        }
        Assert.True(bundle == null);

        // The file is rewritten with the object renamed to "new". Getting "new" back at id 3 shows
        // the unload really cleared the cache and the file was read again.
        File.WriteAllText(new Uri(url).LocalPath, "{\"assets\": {\"drone5\": " + Drone.Replace("\"drone\"", "\"new\"") + "}}");
        Add(world, "add_drone", "drone5", url, ", \"id\": 3");
        Assert.Equal("new", Root.GetCachedObject(3, out cached).go.name);
    }

    [Fact]
    public void SetFloorMaterial()
    {
        using World world = InScene("PointLightScene");
        // Single throws unless the scene has exactly one object tagged floor.
        Renderer floor = GameObject.FindGameObjectsWithTag("floor").Single().GetComponent<Renderer>();
        Material before = floor.sharedMaterial;
        world.Send("[{\"$type\": \"set_floor_material\", \"name\": \"never6\"}]");
        // An unknown material name is only logged, and the floor keeps the material it had.
        Assert.Contains("Error: SetFloorMaterial: Material hasn't been loaded: never6", world.Log);
        Assert.Same(before, floor.sharedMaterial);

        // The material is loaded with add_hdri_skybox; since materials and skyboxes share a cache,
        // set_floor_material then finds it.
        Add(world, "add_hdri_skybox", "floor6", Bundle("\"floor6\": {\"type\": \"Material\", \"name\": \"floor6\"}"));
        world.Send("[{\"$type\": \"set_floor_material\", \"name\": \"floor6\"}]");
        Assert.Same(AssetBundleCommand<Material>.cache["floor6"].obj, floor.sharedMaterial);
    }

    [Fact]
    public void HumanoidAnimation()
    {
        using World world = InScene();
        string url = Bundle(""" "man7": {"name": "man", "components": [{"type": "Animator"}]}, """ +
            """ "clip7": {"type": "AnimationClip", "name": "clip7", "frameRate": 4, "length": 0.5}""");
        Add(world, "add_humanoid", "man7", url, ", \"id\": 7");
        CachedHumanoid man = (CachedHumanoid)Root.GetCachedObject(7, out bool cached);
        // Stopping with no animation set is expected to log a warning.
        man.StopAnimation();
        Assert.Contains("Warning: CachedHumanoid:", world.Log);

        int ends = 0;
        man.onEndAnimation = () => ends++;
        // The clip is not loaded yet: this logs an error, and advancing a frame must not report an
        // end.
        man.SetAnimation("clip7", 0, true);
        Assert.Contains("Error: CachedHumanoid: Animation clip hasn't been loaded: clip7", world.Log);
        man.AdvanceOneFrame();
        Assert.Equal(0, ends);

        // 4 frames a second for 0.5 s: frames 0, 1 and 2, then the end.
        Add(world, "add_humanoid_animation", "clip7", url);
        man.SetAnimation("clip7", 0, true);
        // Select runs lazily while Assert.Equal enumerates it, so each element advances one frame
        // and then reads the counter. The count reaches 1 on the third advance and stays 1 on the
        // fourth, so the end is reported once.
        Assert.Equal(new[] { 0, 0, 1, 1 }, Enumerable.Range(0, 4).Select(i =>
        {
            man.AdvanceOneFrame();
            return ends;
        }));
    }
}
