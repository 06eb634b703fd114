/*
 * Builds a procedural room from a set of grid points and then lets callers restyle it.
 * CreateExteriorWalls must run first: it sets the room size from the largest x and y, creates the
 * parent objects, floor and reflection probe, caches the wall prefabs, and places one wall piece
 * per point. Each wall piece is chosen by which of its four neighbors are also wall points. Wall,
 * floor and ceiling positions are shifted by half the room size, which centers the room on the
 * origin. CreateInteriorWalls and the ceiling methods reuse that size, the parents and the prefab
 * cache, while the setters walk the walls set, the ceiling map and the floor renderer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using TDW;
using TDWInput;

namespace ProcGen {
    public class ProcGenRoomManager : TDW.Singleton<ProcGenRoomManager> {
        public const string DIR_PROC_GEN = "ProcGen/";

        private const string PATH_CEILING_TILE_PREFAB = "ProcGen/ceiling_tile";
        private const string DIR_WALLS_ROOT           = "ProcGen/Walls/";
        private const string DIR_PREFABS              = "ProcGen/Walls/Prefabs/";
        private const string DIR_WALL_PREFABS         = "ProcGen/Walls/Prefabs/Walls/";
        private const string DIR_WINDOW_PREFABS       = "ProcGen/Walls/Prefabs/Windows/";

        private const string ROOM_PARENT_OBJECT_NAME = "room";
        private const string WALLS_PARENT_OBJECT_NAME = "walls";
        private const string FLOOR_ROOT_NAME = "floors";
        private const string CEILING_ROOT_NAME = "ceiling";
        private const string REFLECTION_PROBE_NAME = "reflection probe";
        /// <summary>
        /// Wall bases sit at y = 0 and ceiling tiles are placed at this height; it also sets size.y
        /// and the probe height. SetCeilingHeight moves existing tiles but does not change this
        /// value, so tiles created later still start here.
        /// </summary>
        private const float HEIGHT = 2.85f;
        private const string PATH_DEFAULT_FLOOR_MATERIAL = "ProcGen/default_floor_material";

        /// <summary>
        /// These static caches are shared by every instance and are loaded only when still null;
        /// wallPrefabs is keyed by the direction code that CreateWalls computes.
        /// </summary>
        private static Dictionary<int, GameObject> wallPrefabs;
        private static GameObject ceilingTilePrefab;
        private static Material defaultFloorMaterial;

        /// <summary>
        /// Placed wall pieces, each with the grid point it stands on; SetWallsScale matches on that
        /// point.
        /// </summary>
        private HashSet<WallData> walls = new HashSet<WallData>();
        /// <summary>
        /// Points passed to CreateExteriorWalls, accumulated across calls through UnionWith;
        /// CreateCeiling skips them so no tile sits on an exterior wall point.
        /// </summary>
        private HashSet<GridPoint> exteriorPoints = new HashSet<GridPoint>();
        /// <summary>
        /// Ceiling tile objects keyed by grid point; the ContainsKey checks before
        /// CreateCeilingTileAt keep it to one tile per point.
        /// </summary>
        private Dictionary<GridPoint, GameObject> ceiling = new Dictionary<GridPoint, GameObject>();

        private Transform roomsParent;
        private Transform wallsParent;
        private Transform ceilingParent;

        /// <summary>
        /// x and z hold the largest grid x and y from CreateExteriorWalls and y holds HEIGHT;
        /// GetCenterOffset and the probe bounds read it.
        /// </summary>
        private Vector3 size;

        /// <summary>
        /// Null until CreateExteriorWalls runs, so Convexify and the floor setters need that call
        /// first.
        /// </summary>
        private MeshRenderer floor;

        private struct WallData {
            public Wall wall;
            public GridPoint point;

            public WallData(Wall wall, GridPoint point) {
                this.wall = wall;
                this.point = point;
            }
        }

        private struct WallComparer : IEqualityComparer<WallData> {
            public bool Equals(WallData a, WallData b) => a.point.Equals(b.point);
            public int GetHashCode(WallData o) => GetHashCode();
        }

        /// <summary> A map of the possible wall configurations. </summary>
        private static readonly Dictionary<HashSet<CardinalDirection>, string> WallPrefabFilenames = new Dictionary<HashSet<CardinalDirection>, string>() {
            { new HashSet<CardinalDirection> { CardinalDirection.east }, "E" },
            { new HashSet<CardinalDirection> { CardinalDirection.east, CardinalDirection.north, CardinalDirection.west }, "ENW" },
            { new HashSet<CardinalDirection> { CardinalDirection.east, CardinalDirection.south, CardinalDirection.west }, "ESW" },
            { new HashSet<CardinalDirection> { CardinalDirection.east, CardinalDirection.west }, "EW" },
            { new HashSet<CardinalDirection> { CardinalDirection.north }, "N" },
            { new HashSet<CardinalDirection> { CardinalDirection.west, CardinalDirection.north }, "NW" },
            { new HashSet<CardinalDirection> { CardinalDirection.east, CardinalDirection.north }, "NE" },
            { new HashSet<CardinalDirection> { CardinalDirection.east, CardinalDirection.north, CardinalDirection.south }, "NES" },
            { new HashSet<CardinalDirection> { CardinalDirection.north, CardinalDirection.south }, "NS" },
            { new HashSet<CardinalDirection> { CardinalDirection.east, CardinalDirection.north, CardinalDirection.west, CardinalDirection.south }, "NSEW" },
            { new HashSet<CardinalDirection> { CardinalDirection.south, CardinalDirection.north, CardinalDirection.west }, "NWS" },
            { new HashSet<CardinalDirection>(), "pillar" },
            { new HashSet<CardinalDirection> { CardinalDirection.south }, "S" },
            { new HashSet<CardinalDirection> { CardinalDirection.east, CardinalDirection.south }, "SE" },
            { new HashSet<CardinalDirection> { CardinalDirection.west, CardinalDirection.south }, "SW" },
            { new HashSet<CardinalDirection> { CardinalDirection.west }, "W" },
        };

        /// <summary>
        /// Switches every wall, ceiling tile and floor MeshCollider to convex; each of those
        /// objects must carry a MeshCollider on its root, or the GetComponent result is null and
        /// the call fails.
        /// </summary>
        public void Convexify() {
            foreach (WallData wd in walls)
                wd.wall.GetComponent<MeshCollider>().convex = true;
            foreach (GameObject c in ceiling.Values)
                c.GetComponent<MeshCollider>().convex = true;
            floor.GetComponent<MeshCollider>().convex = true;
        }

        /// <summary>
        /// A point with no tile is ignored; otherwise the object is destroyed and its key removed,
        /// so CreateCeilingTile can add a tile there again.
        /// </summary>
        public void DestroyCeilingTile(GridPoint tile) {
            if (!ceiling.ContainsKey(tile))
                return;
            Destroy(ceiling[tile].gameObject);
            ceiling.Remove(tile);
        }

        /// <summary>
        /// Keys are only read inside the loop and the map is cleared after it, because removing
        /// entries while enumerating Keys would throw.
        /// </summary>
        public void DestroyCeiling() {
            foreach (GridPoint tile in ceiling.Keys)
                Destroy(ceiling[tile].gameObject);
            ceiling.Clear();
        }

        /// <summary>
        /// Unlike CreateCeiling, which skips occupied points silently, this logs a warning and
        /// keeps the existing tile.
        /// </summary>
        public void CreateCeilingTile(GridPoint tile) {
            if (ceiling.ContainsKey(tile)) {
                SendLogMessages.LogWarning("Rooms already have a ceiling tile at position " + tile, GetType());
                return;
            }

            CreateCeilingTileAt(tile);
        }

        /// <summary>
        /// Fills every grid point from 0 to the room size inclusive, skipping exterior points and
        /// tiles that exist; a room of width 4 gets tiles at x = 1..3.
        /// </summary>
        public void CreateCeiling() {
            // The bounds are inclusive because size holds the largest grid coordinate, not a
            // count.
            for (int x = 0; x <= size.x; x++) {
                for (int y = 0; y <= size.z; y++) {
                    GridPoint tile = new GridPoint(x, y);
                    if (exteriorPoints.Contains(tile) || ceiling.ContainsKey(tile))
                        continue;
                    CreateCeilingTileAt(tile);
                }
            }
        }

        /// <summary>
        /// Writes _Color into every material of the floor renderer and its children;
        /// Renderer.materials returns per-renderer instances, so the shared default floor material
        /// keeps its color.
        /// </summary>
        public void SetFloorColor(Color color) {
            foreach (Renderer tile in floor.GetComponentsInChildren<Renderer>()) {
                foreach (Material material in tile.materials)
                    material.SetColor("_Color", color);
            }
        }

        public void SetWallsColor(Color color) {
            foreach (WallData wd in walls)
                wd.wall.SetColor(color);
        }

        public void SetCeilingColor(Color color) {
            foreach (GameObject tile in ceiling.Values) {
                foreach (Renderer r in tile.GetComponentsInChildren<Renderer>()) {
                    foreach (Material material in r.materials)
                        material.SetColor("_Color", color);
                }
            }
        }

        /// <summary>
        /// Only existing tiles move, and their x and z are kept.
        /// </summary>
        public void SetCeilingHeight(float height) {
            foreach (GridPoint gp in ceiling.Keys) {
                ceiling[gp].transform.position = new Vector3(ceiling[gp].transform.position.x, height,
                    ceiling[gp].transform.position.z);
            }
        }

        /// <summary>
        /// Replaces the floor's material; SetFloorTextureScaling goes through floor.material, which
        /// edits this renderer's own instance of it.
        /// </summary>
        public void SetFloorMaterial(Material material) {
            floor.material = material;
        }

        /// <summary>
        /// Each renderer's current material instances are destroyed, then every slot receives the
        /// given material, so the slot count stays the same; Wall.SetMaterial does the same for
        /// each wall.
        /// </summary>
        public void SetCeilingMaterial(Material material) {
            foreach (GameObject tile in ceiling.Values) {
                foreach (Renderer r in tile.GetComponentsInChildren<Renderer>()) {
                    Material[] materials = new Material[r.materials.Length];
                    for (int i = 0; i < r.materials.Length; i++) {
                        Destroy(r.materials[i]);
                        materials[i] = material;
                    }

                    r.materials = materials;
                }
            }
        }

        public void SetFloorTextureScaling(Vector2 scale) {
            floor.material.mainTextureScale = scale;
        }

        public void SetWallsMaterial(Material material) {
            foreach (WallData wd in walls)
                wd.wall.SetMaterial(material);
        }

        public void SetWallsTextureScaling(Vector2 scale) {
            foreach (WallData wd in walls)
                wd.wall.SetTextureScale(scale);
        }

        public void SetCeilingTextureScaling(Vector2 scale) {
            foreach (GameObject tile in ceiling.Values) {
                foreach (Renderer r in tile.GetComponentsInChildren<Renderer>()) {
                    foreach (Material material in r.materials)
                        material.mainTextureScale = scale;
                }
            }
        }

        /// <summary>
        /// The parameter shadows the field: this.walls holds the placed pieces and the list picks
        /// which grid points get the new local scale, while pieces whose point is not listed keep
        /// theirs.
        /// </summary>
        public void SetWallsScale(List<GridPoint> walls, Vector3 scale) {
            foreach (WallData wd in this.walls) {
                if (walls.Contains(wd.point))
                    wd.wall.SetScale(scale);
            }
        }

        /// <summary>
        /// Points are the exterior wall cells. Example: points spanning x 0..4 and y 0..6 give size
        /// (4, 2.85, 6), so the floor moves to (-2, 0, -3) and the wall at point (4, 6) lands at
        /// (2, 0, 3). A second call creates new parents, floor and probe without removing the old
        /// ones, and it adds to exteriorPoints and walls.
        /// </summary>
        public void CreateExteriorWalls(HashSet<GridPoint> points) {
            #region cache and set variables
            if (wallPrefabs == null) {
                wallPrefabs = new Dictionary<int, GameObject>();
                foreach (HashSet<CardinalDirection> set in WallPrefabFilenames.Keys) {
                    // The key is the sum of the set's direction values, the same code CreateWalls
                    // computes from a point's neighbors; Dictionary.Add throws if two sets ever
                    // give the same sum.
                    int key = set.Sum(k => (int) k);
                    wallPrefabs.Add(key, Resources.Load<GameObject>(DIR_WALL_PREFABS + WallPrefabFilenames[set]));
                }
            }

            // These are the largest coordinates, not counts; points must be non-empty or Max
            // throws.
            int width = points.Max(p => p.x);
            int length = points.Max(p => p.y);

            size = new Vector3(width, HEIGHT, length);
            exteriorPoints.UnionWith(points);

            SimulationManager.Instance.sceneRoot.envData.Add(new EnvData(0, Vector3.zero, new Vector3(size.x, this.size.y, size.z)));

            roomsParent = new GameObject().transform;
            roomsParent.name = ROOM_PARENT_OBJECT_NAME;

            wallsParent = new GameObject().transform;
            wallsParent.name = WALLS_PARENT_OBJECT_NAME;

            ceilingParent = new GameObject().transform;
            ceilingParent.name = CEILING_ROOT_NAME;

            Mesh floorPlane = Utils.GetPlane(width, length, Vector3.zero);
            floor = new GameObject().AddComponent<MeshRenderer>();
            floor.gameObject.GetOrAddComponent<MeshFilter>().mesh = floorPlane;

            if (defaultFloorMaterial == null)
                defaultFloorMaterial = Resources.Load<Material>(PATH_DEFAULT_FLOOR_MATERIAL);
            floor.material = defaultFloorMaterial;

            floor.gameObject.AddComponent<MeshCollider>();
            floor.name = "floor";
            // Walls and floor share ROOM_ENVIRONMENT_LAYER, which the raycast in ApplyForce leaves
            // out.
            floor.gameObject.layer = ProcGenSceneRoot.ROOM_ENVIRONMENT_LAYER;
            floor.tag = "floor";
            // GetCenterOffset(zero) puts the floor at (-size.x/2, 0, -size.z/2), the same shift
            // that walls and ceiling tiles get.
            floor.transform.position = GetCenterOffset(Vector3.zero);

            ReflectionProbe rp = new GameObject().AddComponent<ReflectionProbe>();
            rp.name = REFLECTION_PROBE_NAME;
            rp.mode = ReflectionProbeMode.Realtime;
            rp.refreshMode = ReflectionProbeRefreshMode.EveryFrame;
            rp.timeSlicingMode = ReflectionProbeTimeSlicingMode.AllFacesAtOnce;
            rp.size = size;
            // The probe is not center-shifted: it already sits at the room center in x and z,
            // halfway up, and its box matches the room size.
            rp.transform.position = new Vector3(0, HEIGHT / 2, 0);

            // Every room object hangs under the one room parent, which sits under the scene root.
            roomsParent.transform.parent = SimulationManager.Instance.sceneRoot.transform;
            wallsParent.transform.parent = roomsParent.transform;
            ceilingParent.transform.parent = roomsParent.transform;
            floor.transform.parent = roomsParent.transform;
            rp.transform.parent = roomsParent.transform;
            #endregion

            CreateWalls(points, wallPrefabs);
        }

        /// <summary>
        /// Shifts x and z by half the room size so grid 0..size maps to -size/2..size/2, keeping y;
        /// with size.x 4, x = 1 becomes -1.
        /// </summary>
        private Vector3 GetCenterOffset(Vector3 position){
            return new Vector3(position.x - (size.x / 2), position.y, position.z - (size.z / 2));
        }

        /// <summary>
        /// Rebuilds every wall so junction pieces match their new neighbors: the old points are
        /// merged into the given set, which is changed in place, and all pieces are placed again.
        /// This needs CreateExteriorWalls first, because only that method fills wallPrefabs, and
        /// size is not recomputed here.
        /// </summary>
        public void CreateInteriorWalls(HashSet<GridPoint> points) {
            // Regenerate external walls.
            HashSet<GridPoint> oldPoints =
                new HashSet<GridPoint>(walls.Select(w => w.point), new GridPointComparer());
            // Old pieces are destroyed and the set is cleared before CreateWalls, so no point ends
            // up with two pieces.
            foreach (WallData wd in walls)
                Destroy(wd.wall.gameObject);
            walls.Clear();
            foreach (GridPoint gp in oldPoints)
                points.Add(gp);

            int width = points.Max(p => p.x);
            int length = points.Max(p => p.y);

            CreateWalls(points, wallPrefabs);
        }

        private void Start() {
            // Keeps the manager under the scene root next to the room objects.
            transform.parent = SimulationManager.Instance.sceneRoot.transform;
        }

        private void CreateCeilingTileAt(GridPoint p) {
            // Loaded once and shared.
            if (ceilingTilePrefab == null)
                ceilingTilePrefab = Resources.Load<GameObject>(PATH_CEILING_TILE_PREFAB);
            GameObject tile = Instantiate(ceilingTilePrefab);
            // Grid y maps to world z; with size (4, 2.85, 6), point (1, 2) ends at (-1, 2.85, -1).
            tile.transform.position = new Vector3(p.x, HEIGHT, p.y);
            tile.transform.position = GetCenterOffset(tile.transform.position);
            tile.transform.parent = ceilingParent;
            ceiling.Add(p, tile);
        }

        /// <summary>
        /// For each point, the directions whose neighbor is also in the set are summed into the
        /// code that picks the prefab; a point with wall points to the east and west gets EW, and
        /// one with none gets pillar. A code with no prefab makes the indexer throw.
        /// </summary>
        private void CreateWalls(HashSet<GridPoint> points, Dictionary<int, GameObject> wallPrefabs) {
            foreach (GridPoint p in points) {
                Dictionary<CardinalDirection, GridPoint> neighbors = p.GetNeighbors();
                HashSet<CardinalDirection> openNeighborWalls = new HashSet<CardinalDirection>();
                foreach (CardinalDirection d in neighbors.Keys) {
                    if (points.Contains(neighbors[d]))
                        openNeighborWalls.Add(d);
                }

                int code = openNeighborWalls.Sum(d => (int) d);

                // create a wall out of the prefab.
                GameObject obj = Instantiate(wallPrefabs[code]);
                obj.transform.position = new Vector3(p.x, 0, p.y);
                obj.transform.position = GetCenterOffset(obj.transform.position);
                walls.Add(new WallData(obj.GetComponent<Wall>(), p));
                obj.transform.parent = wallsParent;
                obj.layer = ProcGenSceneRoot.ROOM_ENVIRONMENT_LAYER;
            }

            // Set colliders
            TDWScenesManager.sceneColliders = FindObjectsOfType<Collider>();
        }
    }

}

namespace ProcGen
{
    public class Wall : MonoBehaviour {
        private MeshRenderer meshRenderer;
        /// <summary>
        /// The MeshRenderer is looked up on first use and reused after that.
        /// </summary>
        private MeshRenderer MeshRenderer => meshRenderer == null ? meshRenderer = GetComponent<MeshRenderer>() : meshRenderer;
        
        /// <summary>
        /// Destroys the renderer's current material instances and puts the given material in every
        /// slot, keeping the slot count.
        /// </summary>
        public void SetMaterial(Material material) {
            Material[] materials = new Material[MeshRenderer.materials.Length];
            for (int i = 0; i < MeshRenderer.materials.Length; i++) {
                Destroy(MeshRenderer.materials[i]);
                materials[i] = material;
            }

            MeshRenderer.materials = materials;
        }

        /// <summary>
        /// Edits the renderer's own material instances, so only this wall changes.
        /// </summary>
        public void SetTextureScale(Vector2 scale) {
            for (int i = 0; i < MeshRenderer.materials.Length; i++)
                MeshRenderer.materials[i].mainTextureScale = scale;
        }

        public void SetColor(Color color) {
            foreach (Material material in MeshRenderer.materials)
                material.SetColor("_Color", color);
        }

        public void SetScale(Vector3 scale) {
            transform.localScale = scale;
        }
    }
}
