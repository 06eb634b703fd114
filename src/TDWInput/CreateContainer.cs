/*
 * Creates and removes Flex containers kept in the FlexManager's dictionary, which is keyed by
 * integer ID. The create command copies its public fields onto a new FlexContainer. It stores the
 * container under the first unused ID at or above the current count and turns its autoSimulation
 * off. The destroy command removes an ID, or warns when that ID is absent.
 */
using TDW;
using NVIDIA.Flex;
using UnityEngine;

namespace TDWInput {
  public class CreateFlexContainer : FlexContainerCommand {
    public float radius = 0.1875f;
    public float solid_rest = 0.125f;
    public float fluid_rest = 0.1125f;
    public float static_friction = 0.5f;
    public float dynamic_friction = 0.5f;
    public float particle_friction = 0.5f;
    public float collision_distance = 0.0625f;
    public int substep_count = 3;
    public int iteration_count = 8;
    public float damping = 1f;
    public float drag = 0f;
    public Vector4[] planes = new Vector4[0];
    public float cohesion = 0.025f;
    public float surface_tension = 0f;
    public float viscocity = (1f / 1000f);
    public float vorticity = 0f;
    public float buoyancy = 1f;
    public float adhesion = 0f;
    public float shape_collision_margin = 0f;
    public float anisotropy_scale = 2f;
    public float sleep_threshold = 0f;
    public float restitution = 0f;

    public int max_particles = 10000;
    public int max_neighbors = 100;

    public sealed override void Do() {
      // The id is the first free one from the current count: 0 for the first container, 1 for the second.
      int nextid = Singleton<FlexManager>.Instance.containers.Count;
      while (Singleton<FlexManager>.Instance.containers.ContainsKey(nextid)) nextid++;

      var container = ScriptableObject.CreateInstance<FlexContainer>();

      container.radius = radius;
      container.solidRest = solid_rest;
      container.fluidRest = fluid_rest;
      container.staticFriction = static_friction;
      container.dynamicFriction = dynamic_friction;
      container.particleFriction = particle_friction;
      container.collisionDistance = collision_distance;
      container.shapeCollisionMargin = shape_collision_margin;
      container.substepCount = substep_count;
      container.iterationCount = iteration_count;
      container.damping = damping;
      container.drag = drag;
      container.planes = planes;

      container.cohesion = cohesion;
      container.surfaceTension = surface_tension;
      container.viscosity = viscocity;
      container.vorticityConfinement = vorticity;
      container.buoyancy = buoyancy;
      container.adhesion = adhesion;
      container.anisotropyScale = anisotropy_scale;
      container.sleepThreshold = sleep_threshold;
      container.restitution = restitution;

      // The loop above guarantees the key is free, so indexer assignment adds an entry here. The
      // stored value is the same object reference, so the settings below still reach the stored
      // container.
      Singleton<FlexManager>.Instance.containers[nextid] = container;

      container.autoSimulation = false;
      container.maxParticles = max_particles;
      container.maxNeighbors = max_neighbors;

      isDone = true;
    }
  }

  public class DestroyFlexContainer : FlexContainerCommand {
    public int id;
    public override void Do() {
      // A missing ID only produces a warning, and the command still reports done.
      if (!Singleton<FlexManager>.Instance.containers.ContainsKey(id)) {
        SendLogMessages.LogWarning("Container with ID " + id + " not found.", GetType());
        isDone = true;
        return;
      }

      Singleton<FlexManager>.Instance.containers.Remove(id);

      isDone = true;
    }
  }
}
