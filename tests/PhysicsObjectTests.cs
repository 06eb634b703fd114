/*
 * Exercises the procedural scene root and what it holds: cached primitives and Flex objects,
 * avatar bodies, composite objects and non-physics objects. Most tests send command lists to an
 * in-process World with ProcGenScene loaded, and with avatar a when Scene is called with true.
 * Commands are written with single quotes, which Scene and Send turn into JSON double quotes. V
 * and Load build vector and load-command fragments. Some checks call ProcGenSceneRoot,
 * cached-object types or physics components directly, then read the state back through Root, which
 * is SimulationManager's scene root.
 */
using System.Linq;
using TDW;
using TDW.NonPhysics;
using UnityEngine;
using Xunit;

public class PhysicsObjectTests
{
    private static ProcGenSceneRoot Root { get { return SimulationManager.Instance.sceneRoot; } }

    private static World Scene(bool avatar = false)
    {
        // Every single quote in the string becomes a double quote, so no name or value inside may
        // contain an apostrophe.
        return new World(("[{'$type': 'load_scene', 'scene_name': 'ProcGenScene'}" +
                          (avatar ? ", {'$type': 'create_avatar', 'type': 'A_Simple_Body', 'id': 'a'}" : "") + "]").Replace('\'', '"'));
    }

    private static void Send(World world, string commands)
    {
        world.Send(("[" + commands + "]").Replace('\'', '"'));
    }

    private static string V(float x, float y, float z)
    {
        // Builds a vector object: V(0, 30, 0) gives {'x': 0, 'y': 30, 'z': 0}.
        return "{'x': " + x + ", 'y': " + y + ", 'z': " + z + "}";
    }

    private static string Load(string type, int id, string more = "")
    {
        // more is appended right after the id, so it must start with a comma. For example,
        // Load("primitive", 1) gives {'$type': 'load_primitive_from_resources', 'id': 1}.
        return "{'$type': 'load_" + type + "_from_resources', 'id': " + id + more + "}";
    }

    private static T Cached<T>(int id) where T : CachedObjectBase
    {
        // The cast throws if the object cached under id isn't a T, and the exists flag is ignored.
        return (T)Root.GetCachedObject(id, out bool exists);
    }

    [Fact]
    public void LoadObjectsFromResources()
    {
        using World world = Scene();
        string[] types = { "Cylinder", "Cube", "Sphere", "Plane" };
        // Four primitives with ids 1 to 4, placed 20 apart on x at height 5, each turned 30° about
        // y.
        Send(world, string.Join(", ", types.Select((t, i) => Load("primitive", i + 1, ", 'primitive_type': '" + t +
            "', 'position': " + V(i * 20, 5, 0) + ", 'orientation': " + V(0, 30, 0)))));
        // The expected RotatedBounds extents, in the order of types.
        Vector3[] sizes = { new Vector3(1, 2, 1), Vector3.one, Vector3.one, new Vector3(10, 0, 10) };
        for (int i = 0; i < 4; i++)
        {
            CachedPrimitive c = Cached<CachedPrimitive>(i + 1);
            Transform t = c.go.transform;
            Assert.Equal((types[i], "PRIMITIVE", i * 20f, 30f), (c.primitiveType.ToString(), c.category, t.position.x, t.eulerAngles.y));
            Assert.True(t.parent == Root.transform && c.rigidbody != null && Root.segmentationColors.Contains(c.color));
            RotatedBounds bounds = new RotatedBounds(c);
            // Extents and centre are checked together: the sum of both distances must stay under
            // 1e-4.
            Assert.True(Vector3.Distance(sizes[i], bounds.Extents) + Vector3.Distance(t.position, bounds.center) < 1e-4f);
        }

        // The test expects the replacement id to be the first Next() of a System.Random seeded
        // with 2, and recomputes it the same way.
        Send(world, Load("primitive", 2, ", 'primitive_type': 'Sphere'"));
        int id = new System.Random(2).Next();
        Assert.Contains("Warning: ProcGenSceneRoot: Object with ID 2 already exists in the cache. This object has been given a new ID: " + id, world.Log);
        Assert.Equal("Sphere", Cached<CachedPrimitive>(id).primitiveType.ToString());
        // Five segmentation colors are expected, matching the five primitives now loaded.
        Assert.Equal(5, Root.segmentationColors.Count);

        Send(world, Load("flex_fluid", 6) + ", " + Load("flex_fluid_source", 7));
        // Name and category are joined into one string, so each Flex object's clone name and its
        // FLEX category are checked in one comparison.
        Assert.Equal(new[] { "FluidPrimitive(Clone)FLEX", "FluidSourceMesh(Clone)FLEX" },
            new[] { 6, 7 }.Select(i => Cached<CachedObject>(i).go.name + Cached<CachedObject>(i).category));
    }

    [Fact]
    public void ForcesMoveAndTurnTheAvatar()
    {
        using World world = Scene(true);
        Rigidbody rb = Root.avatars["a"].GetComponent<Rigidbody>();
        // After one frame, z velocity is expected to equal the magnitude, 3, to 4 places.
        Send(world, "{'$type': 'apply_force_to_avatar', 'direction': " + V(0, 0, 2) + ", 'magnitude': 3}");
        Assert.Equal(3, rb.velocity.z, 4);
        Send(world, "{'$type': 'move_avatar_forward_by', 'magnitude': 2}, {'$type': 'turn_avatar_by', 'torque': 5}");
        // move_avatar_forward_by raises z velocity from 3 to 5, and torque 5 is expected to give a
        // y angular velocity of 0.1 / 1.001.
        Assert.Equal(5, rb.velocity.z, 4);
        Assert.Equal(0.1f / 1.001f, rb.angularVelocity.y, 4);

        Vector3 position = rb.transform.position;
        // The position is sampled after move_avatar_to while simulation is still off, and the next
        // list turns simulation back on.
        Send(world, "{'$type': 'simulate_physics', 'value': false}, {'$type': 'move_avatar_to', 'position': " + V(1, 2, 3) + "}");
        Vector3 still = rb.transform.position;
        Send(world, "{'$type': 'simulate_physics', 'value': true}");
        // With simulation off, the transform still showed the old position after move_avatar_to.
        Assert.Equal(position, still);
        // After one simulated frame, the avatar may be at most its speed times one fixed step away
        // from (1, 2, 3), plus 1e-4.
        Assert.True(Vector3.Distance(new Vector3(1, 2, 3), rb.transform.position) < rb.velocity.magnitude * Time.fixedDeltaTime + 1e-4f);
    }

    [Fact]
    public void AvatarBodySettings()
    {
        using World world = Scene(true);
        AvatarBase a = Root.avatars["a"];
        // A second Rigidbody on the visible body shows which settings reach children. The child is
        // expected to keep mass 1 while the root gets 5.
        Rigidbody rb = a.GetComponent<Rigidbody>(), child = ((SimpleBodyAvatar)a).VisibleBody.AddComponent<Rigidbody>();
        Send(world, "{'$type': 'set_avatar_drag', 'drag': 1, 'angular_drag': 2}, {'$type': 'set_avatar_mass', 'mass': 5}, " +
                    "{'$type': 'set_avatar_kinematic_state', 'is_kinematic': true, 'use_gravity': true}");
        Assert.Equal(new[] { 1f, 2f, 5f, 1f }, new[] { rb.drag, rb.angularDrag, rb.mass, child.mass });
        Vector3 position = a.transform.position;
        // With no mode given, both bodies are expected to get ContinuousDynamic, and the kinematic
        // avatar stays in place.
        Send(world, "{'$type': 'set_avatar_collision_detection_mode'}");
        Assert.Equal(position, a.transform.position);
        Assert.All(new[] { rb, child }, r => Assert.Equal(CollisionDetectionMode.ContinuousDynamic, r.collisionDetectionMode));

        // use_gravity left out (false): a body at rest stays put.
        rb.velocity = Vector3.zero;
        Send(world, "{'$type': 'set_avatar_kinematic_state'}");
        Assert.Equal(position, a.transform.position);

        string material = "{'$type': 'set_avatar_physic_material', 'dynamic_friction': 0.3, 'static_friction': 0.4, 'bounciness': 0.5}";
        Send(world, material);
        PhysicMaterial m = a.colliders[0].sharedMaterial;
        // The given frictions and bounciness are applied, and both combine modes are expected to
        // be Average.
        Assert.Equal((0.3f, 0.4f, 0.5f, PhysicMaterialCombine.Average, PhysicMaterialCombine.Average),
            (m.dynamicFriction, m.staticFriction, m.bounciness, m.frictionCombine, m.bounceCombine));
        Send(world, material);
        // The second identical send is expected to destroy the first PhysicMaterial and assign a
        // new one.
        Assert.True(m == null && a.colliders[0].sharedMaterial != null);
    }

    [Fact]
    public void ApplyForceAndSleepThreshold()
    {
        using World world = Scene();
        // A cube at z = 5 is pushed along +z from a height of 0.2 with magnitude 4, and its z
        // velocity is expected to be 4.
        Send(world, Load("primitive", 1, ", 'primitive_type': 'Cube', 'position': " + V(0, 0, 5)) +
                    ", {'$type': 'apply_force', 'origin': " + V(0, 0.2f, 0) + ", 'target': " + V(0, 0.2f, 5) + ", 'magnitude': 4}");
        CachedPrimitive cube = Cached<CachedPrimitive>(1);
        Assert.Equal(4, cube.velocity.z, 4);
        // The hit point (0, 0.2, 4.5) is above the centre: the cube turns about x.
        Assert.Equal(0.8f, cube.angular_velocity.x, 2);

        cube.go.layer = ProcGenSceneRoot.ROOM_ENVIRONMENT_LAYER;
        // Once the cube is on the room environment layer, two opposite forces with no origin leave
        // its z velocity at 4.
        Send(world, "{'$type': 'apply_force', 'target': " + V(0, 0, 5) + ", 'magnitude': 4}, " +
                    "{'$type': 'apply_force', 'target': " + V(0, 0, -5) + ", 'magnitude': 4}");
        Assert.Equal(4, cube.velocity.z, 4);

        // With gravity off and only 0.2 of x velocity, the cube stays awake at the default
        // threshold but sleeps at 0.05. set_sleep_threshold with no value then brings
        // Physics.sleepThreshold to 0.005.
        cube.rigidbody.useGravity = false;
        (cube.rigidbody.velocity, cube.rigidbody.angularVelocity) = (new Vector3(0.2f, 0, 0), Vector3.zero);
        Send(world, "{'$type': 'do_nothing'}");
        bool awake = !cube.sleeping;
        Send(world, "{'$type': 'set_sleep_threshold', 'sleep_threshold': 0.05}");
        bool asleep = cube.sleeping;
        Send(world, "{'$type': 'set_sleep_threshold'}");
        Assert.True(awake && asleep && Physics.sleepThreshold == 0.005f);
    }

    [Fact]
    public void CompassRoseAndNonPhysicsObjects()
    {
        using World world = Scene();
        // Two roses are added, but only one compass_rose is expected, at the second position and
        // under Root.
        Send(world, "{'$type': 'add_compass_rose', 'position': " + V(1, 0, 2) + "}, {'$type': 'add_compass_rose', 'position': " + V(3, 0, 0) + "}");
        Transform rose = Root.GetComponentsInChildren<Transform>().Single(t => t.name == "compass_rose");
        Assert.True(rose.position == new Vector3(3, 0, 0) && rose.parent == Root.transform);
        // The second destroy finds nothing, and no error may be logged.
        Send(world, "{'$type': 'destroy_compass_rose'}, {'$type': 'destroy_compass_rose'}");
        Assert.True(rose == null);
        Assert.DoesNotContain("Error", world.Log);

        Transform marker = new GameObject().transform;
        LineRenderer line = new GameObject().AddComponent<LineRenderer>();
        MeshRenderer quad = new GameObject().AddComponent<MeshRenderer>();
        quad.sharedMaterial = Resources.Load<Material>("Materials/transparentMaterial");
        // Each non-physics type is registered directly with id 1 and expected to be parented to
        // Root. Id 2 is unknown to PositionMarker.
        PositionMarker.Add(1, marker);
        RenderedLine.Add(1, line);
        TexturedQuad.Add(1, quad);
        // Renderer.material gives the quad its own material instance. That material and its
        // texture are kept to check they go with the quad.
        Material material = quad.material;
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        material.mainTexture = texture;
        Assert.All(new Component[] { marker, line, quad }, c => Assert.True(c.transform.parent == Root.transform));
        Assert.True(RenderedLine.Get(1).component == line && PositionMarker.Get(2) == null);

        // Remove returns true for a known id, and false with a warning for an unknown one.
        Assert.True(TexturedQuad.Remove(1));
        Assert.False(PositionMarker.Remove(2));
        Assert.Contains("Warning: PositionMarker: No non-physics object found with ID: 2", world.Log);
        // The checks wait one frame for Unity's deferred destruction of the quad, its material and
        // its texture.
        EngineLoop.Frame();
        Assert.True(quad == null && material == null && texture == null && TexturedQuad.Get(1) == null);

        // Reloading the scene is expected to destroy the remaining marker and line and empty both
        // registries.
        Send(world, "{'$type': 'load_scene', 'scene_name': 'ProcGenScene'}");
        Assert.True(marker == null && line == null && PositionMarker.Count + RenderedLine.Count == 0);
    }

    [Fact]
    public void CompositeObjectSubObjects()
    {
        using World world = Scene();
        GameObject model = new GameObject();
        model.AddComponent<Rigidbody>();
        // One child per sub-object kind, each with a Rigidbody. Three get a HingeJoint with the
        // motor on, the spring on, or neither, and every motor has freeSpin set.
        foreach (string part in new[] { "motor", "spring", "hinge", "light", "joint", "plain" })
        {
            GameObject go = new GameObject();
            go.transform.parent = model.transform;
            go.AddComponent<Rigidbody>();
            if (part == "light") go.AddComponent<Light>();
            if (part == "joint") go.AddComponent<ConfigurableJoint>();
            if ("motor spring hinge".Contains(part))
            {
                HingeJoint hinge = go.AddComponent<HingeJoint>();
                (hinge.useMotor, hinge.useSpring, hinge.motor) = (part == "motor", part == "spring", new JointMotor { freeSpin = true });
            }
        }
        CachedCompositeObject c = new CachedCompositeObject(model, 7, "model", "box", "", 1);
        Root.CacheModel(c);
        System.Random rng = new System.Random(7);
        // Sub-objects follow child order with one type per kind. A hinge is classed by whether it
        // uses its motor, its spring, or neither.
        Assert.Equal(new[] { typeof(CachedMotor), typeof(CachedSpring), typeof(CachedHinge), typeof(CachedLight),
            typeof(CachedConfigureableJoint), typeof(CachedSubObject) }, c.subObjects.Select(s => s.GetType()));
        // Sub-object ids are expected to be the successive Next() values of a System.Random seeded
        // with 7, the parent's id. Each one has parentID 7 and is cached under its own id.
        Assert.All(c.subObjects, s => Assert.Equal((rng.Next(), 7, s), (s.id, s.parentID, Cached<CachedSubObject>(s.id))));

        ((CachedMotor)c.subObjects[0]).SetMotor(10, 20);
        ((CachedSpring)c.subObjects[1]).SetSpring(30, 1, 2);
        // The hinges are read back after SetMotor(10, 20) and SetSpring(30, 1, 2). The tuple shows
        // each argument's field, and freeSpin is kept.
        JointMotor motor = ((CachedHinge)c.subObjects[0]).hinge.motor;
        JointSpring spring = ((CachedHinge)c.subObjects[1]).hinge.spring;
        Assert.Equal((10f, 20f, true, 30f, 1f, 2f),
            (motor.targetVelocity, motor.force, motor.freeSpin, spring.targetPosition, spring.damper, spring.spring));

        // Destroying the parent by its id empties its sub-object list.
        Root.DestroyInCache(7);
        Assert.Empty(c.subObjects);
    }

    [Fact]
    public void SceneRootCalls()
    {
        using World world = Scene();
        // Three objects are loaded, one of them a Flex fluid. After the cube is re-tagged box, the
        // categories are FLEX, PRIMITIVE and box.
        Send(world, Load("primitive", 1, ", 'primitive_type': 'Cube'") + ", " + Load("primitive", 2) + ", " + Load("flex_fluid", 3));
        GameObject cube = Cached<CachedPrimitive>(1).go, sphere = Cached<CachedPrimitive>(2).go;
        Renderer renderer = cube.GetComponent<Renderer>();
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        Root.UpdateSegmentColor(cube, Color.black, "box");
        Assert.Contains(Color.black, Root.segmentationColors);

        var fbb = new Google.FlatBuffers.FlatBufferBuilder(1);
        Root.SendCategories(fbb);
        // The categories are written into a FlatBuffer and read back from its data buffer.
        FBOutput.Categories categories = FBOutput.Categories.GetRootAsCategories(fbb.DataBuffer);
        var all = Enumerable.Range(0, categories.CategoryDataLength).Select(i => categories.CategoryData(i).Value).ToArray();
        Assert.Equal(new[] { "FLEX", "PRIMITIVE", "box" }, all.Select(k => k.Name).OrderBy(n => n, System.StringComparer.Ordinal));
        // Each category's green byte must equal the green of its name's encoded color, scaled to 0
        // to 255 and truncated.
        Assert.All(all, k => Assert.Equal((int)(ColorEncoding.EncodeTagAsColor(k.Name).g * 255), k.Color.Value.G));

        foreach (bool mask in new[] { false, true })
        {
            Root.SetMask(1, mask);
            renderer.GetPropertyBlock(block);
            // Masking id 1 is expected to set _MaskColor to red, and unmasking it to set black.
            // The category color stays box's either way.
            Assert.Equal(mask ? Color.red : Color.black, block.GetColor("_MaskColor"));
            Assert.Equal(ColorEncoding.EncodeTagAsColor("box"), block.GetColor("_CategoryColor"));
        }
        Root.SetMask(9, true);
        Assert.Contains("Error: ProcGenSceneRoot: Can't set mask color of object with ID 9", world.Log);

        cube.transform.position = new Vector3(1, 0, 0);
        // The cube starts at (1, 0, 0) and is expected to land exactly on (2, 2, 2).
        Root.GetCachedObject(cube, out bool exists).TeleportToCentroid(new Vector3(2, 2, 2));
        Assert.Equal(new Vector3(2, 2, 2), cube.transform.position);

        Root.SetID(Root.GetCachedObject(cube, out exists), 50);
        // After SetID the cube reports 50, while an uncached GameObject gives -1.
        Assert.Equal((50, -1), (Root.GetObjectID(cube, out exists), Root.GetObjectID(new GameObject(), out exists)));
        // Two primitives, and three CachedObjects once the fluid is counted.
        Assert.Equal((2, 3), (Root.GetCachedObjects<CachedPrimitive>().Length, Root.GetCachedObjects<CachedObject>().Length));

        // One object is removed by its new id and one by its GameObject. After a frame both are
        // gone, no cached rigidbody objects remain, and only the fluid's id 3 is left.
        Root.DestroyInCache(50);
        Root.DestroyInCache(sphere);
        EngineLoop.Frame();
        Assert.True(cube == null && sphere == null && Root.numCachedRigidbodyObjects == 0);
        Assert.Equal(new[] { 3 }, Root.GetCachedObjects().Select(o => o.id));
    }

    [Fact]
    public void SemanticMaterialMassFromTheColliderMesh()
    {
        using World world = Scene();
        // A closed tetrahedron of volume 1/6, away from the mesh origin.
        Mesh mesh = new Mesh { vertices = new[] { new Vector3(5, 0, 0), new Vector3(6, 0, 0), new Vector3(5, 1, 0), new Vector3(5, 0, 1) } };
        // Four faces, one for each triple of the four vertices, close the mesh.
        mesh.triangles = new[] { 0, 2, 1, 0, 1, 3, 0, 3, 2, 1, 2, 3 };
        GameObject go = new GameObject("wood");
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        go.AddComponent<MeshCollider>();
        go.AddComponent<MeshRenderer>();
        Rigidbody rb = go.AddComponent<Rigidbody>();
        // Setting Wood is expected to give the Rigidbody a mass derived from the collider mesh.
        go.AddComponent<SemanticMaterial>().SetSemanticMaterial(SemanticMaterialType.Wood);
        // The expected mass is 0.69 / 6 / 1000 / 9.81, about 1.172e-5, checked to 7 places.
        Assert.Equal(0.69f / 6 / 1000 / 9.81f, rb.mass, 7);
    }
}
