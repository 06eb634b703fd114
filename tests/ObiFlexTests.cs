/*
 * Drives the Obi and Flex commands through an in-process World and inspects the components they
 * leave behind. It covers floor and VR-rig ObiColliders with their collision materials, Flex
 * container settings and ids, and Obi actors held in the scene root's cache. Material is a shared
 * JSON fragment of stickiness settings. Materials asserts that every ObiCollider under an object
 * carries those settings plus the given frictions, and returns the materials so a test can later
 * check that they were destroyed. Most tests start from WithFloor, since the floor commands look
 * for an object tagged floor.
 */
using System;
using System.Linq;
using NVIDIA.Flex;
using Obi;
using TDW;
using TDW.Obi;
using TDW.VR;
using UnityEngine;
using Xunit;

public class ObiFlexTests
{
    private static ProcGenSceneRoot Root { get { return SimulationManager.Instance.sceneRoot; } }

    /// <summary>
    /// A fragment without braces, spliced into a command after its other fields. When the friction
    /// fields are left out, the tests expect 0.3 for both.
    /// </summary>
    private const string Material = "\"stickiness\": 0.5, \"stick_distance\": 0.02, \"friction_combine\": \"multiply\", \"stickiness_combine\": \"maximum\"";

    /// <summary>
    /// A world with PointLightScene (a floor) loaded.
    /// </summary>
    private static World WithFloor()
    {
        return new World("[{\"$type\": \"load_scene\", \"scene_name\": \"PointLightScene\"}]");
    }

    /// <summary>
    /// Every ObiCollider under go has a material of the values that Material and the frictions give.
    /// </summary>
    private static ObiCollisionMaterial[] Materials(GameObject go, float dynamicFriction, float staticFriction)
    {
        // Gathers the material of every ObiCollider under go, children included. An empty result
        // fails, so an object without colliders can't pass the check.
        ObiCollisionMaterial[] materials = go.GetComponentsInChildren<ObiCollider>().Select(c => c.CollisionMaterial).ToArray();
        Assert.NotEmpty(materials);
        Assert.All(materials, m =>
        {
            // Both frictions, stickiness and stick distance are compared as one array, so a
            // mismatch shows all four values at once.
            Assert.Equal(new[] { dynamicFriction, staticFriction, 0.5f, 0.02f }, new[] { m.dynamicFriction, m.staticFriction, m.stickiness, m.stickDistance });
            Assert.Equal(Oni.MaterialCombineMode.Multiply, m.frictionCombine);
            Assert.Equal(Oni.MaterialCombineMode.Maximum, m.stickinessCombine);
        });
        // Returned so a caller can hold the material objects and later see them compare equal to
        // null once destroyed.
        return materials;
    }

    [Fact]
    public void FloorObiColliders()
    {
        using World world = new World();
        world.Send("[{\"$type\": \"create_floor_obi_colliders\"}]");
        // Before any scene is loaded there is no floor, and the command only warns.
        Assert.Contains("Warning: CreateFloorObiColliders: There is no object in the scene tagged floor.", world.Log);

        world.Send("[{\"$type\": \"load_scene\", \"scene_name\": \"PointLightScene\"}]");
        GameObject floor = GameObject.FindGameObjectsWithTag("floor").Single();
        // A child tile with its own BoxCollider. The command is expected to give the floor and the
        // tile one ObiCollider each, even when it runs twice in the same list.
        GameObject tile = new GameObject("tile");
        tile.AddComponent<BoxCollider>();
        tile.transform.parent = floor.transform;
        world.Send("[{\"$type\": \"create_floor_obi_colliders\"}, {\"$type\": \"create_floor_obi_colliders\"}]");
        Assert.Equal(new[] { floor, tile }, floor.GetComponentsInChildren<ObiCollider>().Select(c => c.gameObject));
    }

    [Fact]
    public void FloorObiCollisionMaterial()
    {
        using World world = WithFloor();
        GameObject floor = GameObject.FindGameObjectsWithTag("floor").Single();
        world.Send("[{\"$type\": \"create_floor_obi_colliders\"}, {\"$type\": \"set_floor_obi_collision_material\", " +
                   "\"dynamic_friction\": 0.1, \"static_friction\": 0.2, " + Material + "}]");
        Materials(floor, 0.1f, 0.2f);
        world.Send("[{\"$type\": \"set_floor_obi_collision_material\", " + Material + "}]");
        // This command leaves out both frictions, and both are expected to become 0.3.
        Materials(floor, 0.3f, 0.3f);

        // A cached object's Obi materials go with it.
        world.Send("[{\"$type\": \"load_primitive_from_resources\", \"primitive_type\": \"Cube\", \"id\": 5}]");
        GameObject cube = Root.GetCachedObject(5, out bool cached).go;
        // The cube's colliders and material are set through ObiManager directly, not by command. A
        // friction of 0.4 keeps them distinct from the floor's.
        Singleton<ObiManager>.Instance.CreateObiColliders(cube);
        Singleton<ObiManager>.Instance.SetCollisionMaterial(cube, 0.4f, 0.4f, 0.5f, 0.02f, MaterialCombineMode.multiply, MaterialCombineMode.maximum);
        ObiCollisionMaterial[] materials = Materials(cube, 0.4f, 0.4f);
        // destroy_all_objects is expected to destroy the cube and its Obi materials but keep the
        // floor's material, without logging an exception.
        world.Send("[{\"$type\": \"destroy_all_objects\"}]");
        Assert.True(cube == null);
        Assert.All(materials, m => Assert.True(m == null));
        Assert.NotNull(floor.GetComponent<ObiCollider>().CollisionMaterial);
        Assert.DoesNotContain("Exception", world.Log);
    }

    [Fact]
    public void VrRigObiCollidersAndMaterial()
    {
        using World world = WithFloor();
        // Both VR commands are sent before any rig exists, and each is expected to log its own
        // error.
        world.Send("[{\"$type\": \"create_vr_obi_colliders\"}, {\"$type\": \"set_vr_obi_collision_material\"}]");
        Assert.Contains("Error: CreateVrObiColliders: There's no VR rig in the scene!", world.Log);
        Assert.Contains("Error: SetVrObiCollisionMaterial: There's no VR rig in the scene!", world.Log);

        // In one list: create the rig, add colliders twice, then set the material with both
        // frictions left at their default.
        world.Send("[{\"$type\": \"create_vr_rig\", \"rig_type\": \"OculusLeapMotionRig\", \"sync_timestep_with_vr\": false}, " +
                   "{\"$type\": \"create_vr_obi_colliders\"}, {\"$type\": \"create_vr_obi_colliders\"}, " +
                   "{\"$type\": \"set_vr_obi_collision_material\", " + Material + "}]");
        GameObject rig = Singleton<VRManager>.Instance.activeVRRig.gameObject;
        Assert.NotEmpty(rig.GetComponentsInChildren<Collider>());
        // Every Collider under the rig gets exactly one ObiCollider, in the same order, despite
        // the repeated command.
        Assert.Equal(rig.GetComponentsInChildren<Collider>().Select(c => c.gameObject), rig.GetComponentsInChildren<ObiCollider>().Select(c => c.gameObject));
        Materials(rig, 0.3f, 0.3f);
        world.Send("[{\"$type\": \"set_vr_obi_collision_material\", \"dynamic_friction\": 0.1, \"static_friction\": 0.2, " + Material + "}]");
        Materials(rig, 0.1f, 0.2f);
        // The VR commands leave the floor without an ObiCollider.
        Assert.Null(GameObject.FindGameObjectsWithTag("floor").Single().GetComponent<ObiCollider>());
    }

    /// <summary>
    /// Each entry pairs a command field with the FlexContainer field it sets, separated by a space.
    /// The two names can differ, as with vorticity and vorticityConfinement.
    /// </summary>
    private static readonly string[] FlexFields =
    {
        "radius radius", "solid_rest solidRest", "fluid_rest fluidRest", "static_friction staticFriction",
        "dynamic_friction dynamicFriction", "particle_friction particleFriction", "collision_distance collisionDistance",
        "substep_count substepCount", "iteration_count iterationCount", "damping damping", "drag drag",
        "cohesion cohesion", "surface_tension surfaceTension", "viscocity viscosity", "vorticity vorticityConfinement",
        "buoyancy buoyancy", "adhesion adhesion", "shape_collision_margin shapeCollisionMargin",
        "anisotropy_scale anisotropyScale", "sleep_threshold sleepThreshold", "restitution restitution",
        "max_particles maxParticles", "max_neighbors maxNeighbors"
    };

    [Fact]
    public void CreateAndDestroyFlexContainers()
    {
        using World world = WithFloor();
        // Field i gets the value i + 2, so all 23 differ: radius is 2, solid_rest is 3, and so on
        // up to max_neighbors at 24.
        string fields = string.Concat(FlexFields.Select((f, i) => ", \"" + f.Split(' ')[0] + "\": " + (i + 2)));
        world.Send("[{\"$type\": \"create_flex_container\"}, {\"$type\": \"create_flex_container\", " +
                   "\"planes\": [{\"x\": 0, \"y\": 1, \"z\": 0, \"w\": 2}]" + fields + "}]");
        FlexContainer first = Singleton<FlexManager>.Instance.containers[0];
        FlexContainer second = Singleton<FlexManager>.Instance.containers[1];
        // The first container, created with no fields, is expected to hold these defaults and no
        // planes.
        Assert.Equal(new[] { 0.1875f, 0.001f, 2f }, new[] { first.radius, first.viscosity, first.anisotropyScale });
        Assert.Equal(new[] { 3, 8, 10000, 100 }, new[] { first.substepCount, first.iterationCount, first.maxParticles, first.maxNeighbors });
        Assert.Empty(first.planes);
        for (int i = 0; i < FlexFields.Length; i++)
        {
            // The value is fetched by its FlexContainer field name and converted to float, so int
            // fields such as substepCount compare against the same i + 2.
            object value = typeof(FlexContainer).GetField(FlexFields[i].Split(' ')[1]).GetValue(second);
            Assert.Equal(i + 2, Convert.ToSingle(value));
        }
        Assert.Equal(new Vector4(0, 1, 0, 2), second.planes.Single());
        Assert.False(first.autoSimulation || second.autoSimulation);

        // Container 0 exists and is destroyed. Id 7 never existed, so that command only warns.
        world.Send("[{\"$type\": \"destroy_flex_container\", \"id\": 0}, {\"$type\": \"destroy_flex_container\", \"id\": 7}]");
        Assert.Equal(new[] { 1 }, Singleton<FlexManager>.Instance.containers.Keys);
        Assert.Contains("Warning: DestroyFlexContainer: Container with ID 7 not found.", world.Log);
        // A new container doesn't take the id of a live one.
        world.Send("[{\"$type\": \"create_flex_container\"}]");
        // The keys are sorted before comparing. The new container gets 2, although 0 is free
        // again, and container 1 stays the same object.
        Assert.Equal(new[] { 1, 2 }, Singleton<FlexManager>.Instance.containers.Keys.OrderBy(k => k));
        Assert.Same(second, Singleton<FlexManager>.Instance.containers[1]);
    }

    [Fact]
    public void CachedObiActorsAreDestroyed()
    {
        using World world = WithFloor();
        // The cloth and the emitter are cached directly under ids 1 and 2, not through a command.
        ObiCloth cloth = new GameObject("cloth").AddComponent<ObiCloth>();
        ObiEmitter emitter = new GameObject("fluid").AddComponent<ObiEmitter>();
        emitter.activeParticleCount = 100;
        CachedObiCloth cachedCloth = Root.CacheObiActor<CachedObiCloth, ObiCloth>(cloth, 1);
        CachedObiFluid cachedFluid = Root.CacheObiActor<CachedObiFluid, ObiEmitter>(emitter, 2);
        Assert.Same(cloth, cachedCloth.actor);
        // Looking up the emitter's GameObject returns the same cached fluid that CacheObiActor
        // gave back.
        Assert.Same(cachedFluid, Root.GetCachedObject(emitter.gameObject, out bool cached));

        // Destroying the fluid by id drops the emitter's active particle count from 100 to 0,
        // while the cloth stays cached under id 1.
        Root.DestroyInCache(2);
        Assert.Equal(0, emitter.activeParticleCount);
        Assert.True(Root.GetCachedObject(1, out cached).go == cloth.gameObject);
        // destroy_all_objects then removes both GameObjects and empties the cache, and no
        // exception is logged.
        world.Send("[{\"$type\": \"destroy_all_objects\"}]");
        Assert.True(emitter == null);
        Assert.True(cloth == null);
        Assert.Empty(Root.GetCachedObjects());
        Assert.DoesNotContain("Exception", world.Log);
    }
}
