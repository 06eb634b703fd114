/*
 * Base for commands that add a Resonance Audio room under the scene root. Do sizes and places the
 * room either from one environment region chosen by region_id or from a box around all regions. It
 * then sets the six surface materials and passes the room to the subclass's CreateReverbSpace for
 * the remaining settings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TDWInput {
  public abstract class CreateReverbSpaceCommand : Command {
    /// <summary>
    /// Materials are passed on by casting the number, so each value here selects the
    /// ResonanceAudioRoomManager.SurfaceMaterial member with the same number, whatever that member
    /// is named.
    /// </summary>
    public enum SurfaceMaterial {
      smoothPlaster = 16,
      roughPlaster = 15,
      glass = 8,
      parquet = 14,
      marble = 12,
      grass = 10,
      concrete = 4,
      brick = 2,
      tile = 18,
      acousticTile = 1,
      metal = 13,
      wood = 22,
    }

    /// <summary>
    /// A negative value, the default, selects the box around all regions. Otherwise the value
    /// indexes envData and must be in range.
    /// </summary>
    public int region_id = -1;
    public SurfaceMaterial reverb_floor_material = SurfaceMaterial.parquet;
    public SurfaceMaterial reverb_ceiling_material = SurfaceMaterial.acousticTile;
    public SurfaceMaterial reverb_front_wall_material = SurfaceMaterial.smoothPlaster;
    public SurfaceMaterial reverb_back_wall_material = SurfaceMaterial.smoothPlaster;
    public SurfaceMaterial reverb_left_wall_material = SurfaceMaterial.smoothPlaster;
    public SurfaceMaterial reverb_right_wall_material = SurfaceMaterial.smoothPlaster;

    protected abstract void CreateReverbSpace(ResonanceAudioRoom rm);

    public sealed override void Do() {
      var obj = new GameObject("ReverbRoom");
      obj.transform.SetParent(TDW.SimulationManager.Instance.sceneRoot.gameObject.transform);
      obj.transform.position = TDW.SimulationManager.Instance.sceneRoot.gameObject.transform.position;
      obj.transform.rotation = TDW.SimulationManager.Instance.sceneRoot.gameObject.transform.rotation;
      var rm = obj.GetOrAddComponent<ResonanceAudioRoom>();
      if (region_id >= 0) {
        var region = TDW.SimulationManager.Instance.sceneRoot.envData[region_id];
        rm.size = region.bounds;
        // The region's center is not used. The room sits at the scene root's x and z, raised by
        // half the region height: a root at y 0 with bounds.y 3 gives a room center at y 1.5.
        obj.transform.position = 
        new Vector3(TDW.SimulationManager.Instance.sceneRoot.gameObject.transform.position.x, 
                    TDW.SimulationManager.Instance.sceneRoot.gameObject.transform.position.y + region.bounds.y * 0.5f, 
                    TDW.SimulationManager.Instance.sceneRoot.gameObject.transform.position.z);
      } else {
        List<float> minXs = new List<float>();
        List<float> minYs = new List<float>();
        List<float> minZs = new List<float>();
        List<float> maxXs = new List<float>();
        List<float> maxYs = new List<float>();
        List<float> maxZs = new List<float>();
        foreach (var r in TDW.SimulationManager.Instance.sceneRoot.envData) {
            minXs.Add(r.center.x - r.bounds.x / 2.0f);
            // A region's y extent runs from center.y up by the full height, while x and z are
            // centered on the center.
            minYs.Add(r.center.y);
            minZs.Add(r.center.z - r.bounds.z / 2.0f);
            maxXs.Add(r.center.x + r.bounds.x / 2.0f);
            maxYs.Add(r.center.y + r.bounds.y);
            maxZs.Add(r.center.z + r.bounds.z / 2.0f);
        }
        float maxX = maxXs.Max();
        float maxY = maxYs.Max();
        float maxZ = maxZs.Max();
        float minX = minXs.Min();
        float minY = minYs.Min();
        float minZ = minZs.Min();  

        // Regions spanning x -2..2 and 1..5 give a size x of 7 and a center x of 1.5. If envData
        // is empty, Max and Min throw.
        rm.size = new Vector3(maxX - minX, maxY - minY, maxZ - minZ);
        obj.transform.position =
        new Vector3((maxX + minX) / 2.0f,
                    (maxY + minY) / 2.0f, 
                    (maxZ + minZ) / 2.0f);
      }

      rm.backWall = (ResonanceAudioRoomManager.SurfaceMaterial) reverb_back_wall_material;
      rm.ceiling = (ResonanceAudioRoomManager.SurfaceMaterial) reverb_ceiling_material;
      rm.floor = (ResonanceAudioRoomManager.SurfaceMaterial) reverb_floor_material;
      rm.frontWall = (ResonanceAudioRoomManager.SurfaceMaterial) reverb_front_wall_material;
      rm.leftWall = (ResonanceAudioRoomManager.SurfaceMaterial) reverb_left_wall_material;
      rm.rightWall = (ResonanceAudioRoomManager.SurfaceMaterial) reverb_right_wall_material;

      CreateReverbSpace(rm);
      isDone = true;
    }
  }
}
