using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TDW.Robotics;
using TDW.Obi;
using TDWInput;

namespace TDW
{
    ///<summary>
    ///The root of objects with physic properties in instantiated scenes
    ///</summary>
    public class ProcGenSceneRoot : MonoBehaviour
    {
        private static readonly Color MaskColor = Color.red;

        private const string OBJECT_COLOR = "_ObjectColor";
        private const string CATEGORY_COLOR = "_CategoryColor";
        private const string MASK_COLOR = "_MaskColor";


        /// <summary>The layer for the room environment, including the floor and the ceiling.</summary>
        public const int ROOM_ENVIRONMENT_LAYER = 8;
        /// <summary>The layer for objects instantiated by the layout file.</summary>
        public const int LAYOUT_ITEM_LAYER = 9;
        /// <summary>
        /// Avatar IDs are multiples of this base. Levels 2 to 129 give 33162750 up to 2138997375,
        /// all within int range.
        /// </summary>
        private const int AVATAR_ID_BASE = 16581375;

        /// <summary>
        /// The number of cached objects with `RigidBody` (or rather, 'Physic' (non-static) objects).
        /// </summary>
        public int numCachedRigidbodyObjects;

        ///<summary>Environment data: a list of all created environments</summary>
        public List<EnvData> envData = new List<EnvData>();
        ///<summary>All colors being used in the color segmentation map.</summary>
        public HashSet<Color> segmentationColors = new HashSet<Color>();

        /// <summary>Dictionary of all avatars, key = unique ID (string not int!)</summary>
        public Dictionary<string, AvatarBase> avatars = new Dictionary<string, AvatarBase>();
        /// <summary>Dictionary of all robots, key = unique ID</summary>
        public Dictionary<int, CachedRobot> robots = new Dictionary<int, CachedRobot>();
        /// <summary>Dictionary of all Magnebots, key = unique ID</summary>
        public Dictionary<int, CachedMagnebot> magnebots = new Dictionary<int, CachedMagnebot>();

        /// <summary>Called when an object is about to be destroyed.</summary>
        public System.Action<GameObject> onDestroyEarly;
        /// <summary>Called when an object is about to be destroyed.</summary>
        public System.Action<GameObject, int> onDestroyObject;

        Dictionary<int, CachedObjectBase> cacheByID = new Dictionary<int, CachedObjectBase>();
        Dictionary<GameObject, CachedObjectBase> cacheByObject = new Dictionary<GameObject, CachedObjectBase>();
        MaterialPropertyBlock mpb;
        Dictionary<string, Color> categoryColors = new Dictionary<string, Color>();

        #region Cache
        /// <summary>Cache an avatar.</summary>
        /// <param name="avatar">The avatar.</param>
        /// <param name="avatarID">A unique ID string of the avatar.</param>
        /// <typeparam name="T">Type of the avatar.</typeparam>
        /// <typeparam name="U">Type of the `CachedAvatar`.</typeparam>
        public U CacheAvatar<T, U>(T avatar, string avatarID) where T : AvatarBase where U : CachedAvatar
        {
            // Base multiples are tried first. Random IDs are used only after every level up to 129
            // is taken.
            int level = 2;
            int id = AVATAR_ID_BASE * level;

            //Spawned too many avatars, or overlap with an existing ID.
            while (level <= 128 && cacheByID.ContainsKey(id))
            {
                level++;
                id = AVATAR_ID_BASE * level;
            }

            int attempts = 0;

            // At most 100 random candidates are tried before giving up with the error below.
            while (attempts < 100 && cacheByID.ContainsKey(id))
            {
                id = new System.Random().Next();
                attempts++;
            }

            if (cacheByID.ContainsKey(id))
                SendLogMessages.LogError("Couldn't get a unique ID for the avatar (this should never happen!)", GetType());

            CachedAvatar c;

            // The wrapper type follows the avatar's runtime type. Any other avatar type gets a
            // plain CachedAvatar.
            if (avatar is SingleBodyAvatar)
            {
                c = new CachedSingleBodyAvatar(avatar, id, avatarID);
            }
            else if (avatar is SimpleBodyAvatar)
            {
                c = new CachedSimpleBodyAvatar(avatar, id, avatarID);
            }
            else
            {
                c = new CachedAvatar(avatar, id, avatarID);
            }

            CacheObject(c);

            // The result is null if the wrapper made above isn't a U.
            return c as U;
        }

        ///<summary>Cache a primitive object.</summary>
        public void CachePrimitive(GameObject go, int id, LoadPrimitiveFromResources.PrimitiveType primitiveType)
        {
            CachedPrimitive c = new CachedPrimitive(go, id, primitiveType);
            CacheObject(c);
        }

        /// <summary>Cache a fluid object.</summary>
        public void CacheFluidObject(GameObject go, int id)
        {
            CachedObject c = new CachedObject(go, id, "FLEX");
            CacheObject(c);
        }

        ///<summary>Cache an Obi actor, such as cloth.</summary>
        ///<typeparam name="T">The type of the `CachedObiActor`.</typeparam>
        ///<typeparam name="U">The type of the Obi actor.</typeparam>
        public T CacheObiActor<T, U>(U actor, int id) where T : CachedObiActor<U> where U : global::Obi.ObiActor
        {
            // T must have a public constructor taking (U, int). Otherwise this fails at run time,
            // not at compile time.
            T c = System.Activator.CreateInstance(typeof(T), new object[] { actor, id }) as T;
            CacheObject(c);

            return c;
        }
        #endregion

        #region Color segmentation
        ///<summary>Set an object in the scene to a unique color. The object cannot have the same color as any other object.</summary>
        ///<param name="go">The object.</param>
        ///<param name="id">A unique ID. If the ID isn't unique, a new one will be generated. This passes by reference.</param>
        ///<param name="color">A unique color.</param>
        ///<param name="category">The object's semantic category.</param>
        public void SetSegmentationColor(GameObject go, ref int id, out Color color, string category)
        {
            // This must run first because it may replace id, and the colour is derived from the
            // final id. Seeding Random with the id means the same id gives the same colour.
            InitializeForColorSegmentation(go, ref id);
            color = ColorEncoding.EncodeIDAsColor(new System.Random(id).Next());
            AssignColorSegmentation(go, color, category);
        }

        ///<summary>overload that returns nothing so the color output from color_segmentation_go is ignored when there is a custom color</summary>
        public void SetSegmentationColor(GameObject go, ref int id, Color color, string category)
        {
            // The caller's colour is used as is, but id can still be replaced if it is already
            // cached.
            InitializeForColorSegmentation(go, ref id);
            AssignColorSegmentation(go, color, category);
        }

        ///<summary>Update the segmentation color of an existing object.</summary>
        ///<param name="go">The object.</param>
        ///<param name="color">The segmentation color.</param>
        ///<param name="category">The object's semantic category.</param>
        public void UpdateSegmentColor(GameObject go, Color color, string category)
        {
            AssignColorSegmentation(go, color, category);
        }
        #endregion

        #region Get cached objects
        ///<summary>Get all cached objects.</summary>
        ///<typeparam name="T">Only get objects that are of this type.</typeparam>
        /// <returns>Array of all cached objects.</returns>
        public GameObject[] GetCachedObjects<T>() where T : CachedObject
        {
            // Only wrappers whose runtime type is T are kept. The result is a snapshot array of
            // their GameObjects.
            return cacheByID.Values
            .Where(c =>
            {
                return c is T;
            }).Select(c => c.go).ToArray();
        }

        /// <summary>Get all cached object, including avatars.</summary>
        /// <returns>An enumerable list of all cached objects.</returns>
        public IEnumerable<CachedObjectBase> GetCachedObjects()
        {
            // This is the live value collection. Caching or destroying an object while enumerating
            // it throws.
            return cacheByID.Values;
        }

        /// <summary>
        /// Get an object based on its unique ID.
        /// </summary>
        /// <param name="uniqueID">The unique ID of the object.</param>
        /// <param name="exists">If true, the object exists in the scene.</param>
        /// <returns></returns>
        public CachedObjectBase GetCachedObject(int uniqueID, out bool exists)
        {
            if (!cacheByID.ContainsKey(uniqueID))
            {
                exists = false;
                return null;
            }

            exists = true;

            return cacheByID[uniqueID];
        }

        /// <summary>Get cached object, including avatars.</summary>
        /// <param name="go">The object.</param>
        /// <param name="exists">If true, the object exists in the scene.</param>
        public CachedObjectBase GetCachedObject(GameObject go, out bool exists)
        {
            if (!cacheByObject.ContainsKey(go))
            {
                exists = false;
                return null;
            }

            exists = true;

            return cacheByObject[go];
        }
        #endregion

        #region Destroy
        ///<summary>Destroy a cached object.</summary>
        ///<param name="uniqueID">The unique ID of the object.</param>
        public void DestroyInCache(int uniqueID)
        {
            if (!cacheByID.ContainsKey(uniqueID))
            {
                SendLogMessages.LogWarning("Could not destroy object: " + uniqueID + "(object does not exist in the cache.)", GetType());
                return;
            }

            // Listeners run before anything is torn down, while the object and its cache entry are
            // intact.
            onDestroyEarly?.Invoke(cacheByID[uniqueID].go);

            if (cacheByObject[cacheByID[uniqueID].go] is CachedRigidbodyObject)
                numCachedRigidbodyObjects--;
            if (cacheByObject[cacheByID[uniqueID].go] is CachedObiActorBase)
                Singleton<ObiManager>.Instance.DestroyActor((CachedObiActorBase)cacheByObject[cacheByID[uniqueID].go]);

            if (cacheByID[uniqueID].go != null)
            {
                Renderer[] renderers = cacheByID[uniqueID].go.GetComponentsInChildren<Renderer>();

                //For some reason the build crashes if we destroy the material after the game object.
                for (int i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i] == null)
                        continue;

                    // Materials are destroyed before the GameObject; see the comment above.
                    for (int j = 0; j < renderers[i].materials.Length; j++)
                        Destroy(renderers[i].materials[j]);
                }

                MeshFilter[] meshes = cacheByID[uniqueID].go.GetComponentsInChildren<MeshFilter>();
                for (int i = 0; i < meshes.Length; i++)
                {
                    // Only readable meshes are destroyed.
                    if (meshes[i] != null && meshes[i].mesh.isReadable)
                        Destroy(meshes[i].mesh);
                }

                cacheByID[uniqueID].DestroyPhysicMaterials();

                // The destroy callback still sees the GameObject alive and the id cached.
                onDestroyObject?.Invoke(cacheByID[uniqueID].go, uniqueID);
                cacheByObject.Remove(cacheByID[uniqueID].go);
                Destroy(cacheByID[uniqueID].go);
            }

            // The id entry is removed even when the GameObject is already gone. Its cacheByObject
            // entry is then left for ClearCache to drop.
            cacheByID.Remove(uniqueID);
        }

        ///<summary>Destroy a cached object.</summary>
        ///<param name="go">The object.</param>
        public void DestroyInCache(GameObject go)
        {
            // This path fires neither destroy callback and releases no materials, meshes or Obi
            // actors. Only the two caches and the rigidbody count change.
            if (!cacheByObject.ContainsKey(go))
            {
                SendLogMessages.LogWarning("Could not destroy object: " + go.name + "(object does not exist in the cache.)", GetType());
                return;
            }
            if (cacheByObject[go] is CachedRigidbodyObject)
                numCachedRigidbodyObjects--;

            /* Destroying object now */
            cacheByID.Remove(cacheByObject[go].id);
            cacheByObject.Remove(go);
            Destroy(go);
        }
        #endregion

        #region Other
        //<summary> Get the unique ID of an object. </summary>
        public int GetObjectID(GameObject go, out bool exists)
        {
            // Returns -1 with exists false when the object isn't cached.
            if (!cacheByObject.ContainsKey(go))
            {
                exists = false;
                return -1;
            }

            exists = true;

            return cacheByObject[go].id;
        }

        ///<summary>Clears `cacheByID` and `cacheByObject`, and destroys all objects.</summary>
        public void ClearCache()
        {
            // Iterates a snapshot because DestroyInCache removes keys from cacheByID during the
            // loop.
            foreach (int key in cacheByID.Keys.ToArray())
                DestroyInCache(key);

            // Clearing here also drops cacheByObject entries whose GameObject was already null.
            // The count restarts at zero.
            cacheByObject.Clear();
            cacheByID.Clear();
            numCachedRigidbodyObjects = 0;
        }

        ///<summary>Destroy all cached objects,  destroy all avatars, and clear all caches including robot and magnebot caches.</summary>
        public void ClearAllCaches()
        {
            ClearCache();
            // Robots and Magnebots are also in the main cache, so ClearCache has already destroyed
            // them. These dictionaries only drop their references.
            avatars.Clear();
            robots.Clear();
            magnebots.Clear();
        }

        public void CacheModel(CachedModel c)
        {
            CacheObject(c);
        }

        public void CacheHumanoid(CachedHumanoid h)
        {
            CacheObject(h);
        }

        public void CacheDrone(CachedDrone d)
        {
            CacheObject(d);
        }
        public void CacheVehicle(CachedVehicle v)
        {
            CacheObject(v);
        }

        public void CacheSubObject(CachedSubObject c)
        {
            CacheObject(c);
        }

        public void CacheRobot(CachedRobot c)
        {
            CacheObject(c);
            // A robot sits in both the main cache and robots. Dictionary.Add throws on a duplicate
            // id.
            robots.Add(c.id, c);
        }

        public void CacheMagnebot(CachedMagnebot c)
        {
            // Going through CacheRobot puts a Magnebot in cacheByID, cacheByObject, robots and
            // magnebots.
            CacheRobot(c);
            magnebots.Add(c.id, c);
        }

        public void CacheVRNode(CachedVRNode c)
        {
            CacheObject(c);
        }

        /// <summary>
        /// Only the robot and Magnebot dictionaries are updated here; the main cache entries stay.
        /// An id not in robots is ignored.
        /// </summary>
        public void RemoveRobot(int id, CachedRobot robot)
        {
            if (!robots.ContainsKey(id))
                return;
            robots.Remove(id);

            if (magnebots.ContainsKey(id))
                magnebots.Remove(id);

            Renderer[] renderers = robot.go.GetComponentsInChildren<Renderer>();

            //For some reason the build crashes if we destroy the material after the game object.
            for (int i = 0; i < renderers.Length; i++)
                for (int j = 0; j < renderers[i].materials.Length; j++)
                    Destroy(renderers[i].materials[j]);

            MeshFilter[] meshes = robot.go.GetComponentsInChildren<MeshFilter>();
            for (int i = 0; i < meshes.Length; i++)
                if (meshes[i].mesh.isReadable)
                    Destroy(meshes[i].mesh);

            robot.DestroyPhysicMaterials();

            Destroy(robot.go);
        }

        ///<summary>Render an object flat-shaded (all faces one flat color).</summary>
        ///<param name="id">The unique ID of the object.</param>
        ///<param name="mask">If true, render this object flat-shaded. Otherwise, render the object's visual material.</param>
        public void SetMask(int id, bool mask)
        {
            if (!cacheByID.ContainsKey(id))
            {
                SendLogMessages.LogError("Can't set mask color of object with ID " + id + " because it isn't in the cache.", GetType());
                return;
            }

            MaterialPropertyBlock mpb = new MaterialPropertyBlock();

            for (int i = 0; i < cacheByID[id].renderers.Length; i++)
            {
                if (cacheByID[id].renderers[i] != null)
                {
                    // The renderer's block keeps its segmentation colours; unmasked objects get black as the mask colour.
                    cacheByID[id].renderers[i].GetPropertyBlock(mpb);
                    mpb.SetColor(MASK_COLOR, mask ? MaskColor : Color.black);
                    cacheByID[id].renderers[i].SetPropertyBlock(mpb);
                }
            }
        }

        /// <summary>Send the current category color dictionary, converted to an NetMQMessage.</summary>
        /// <param name="fbb">The FlatBufferBuilder.</param>
        public void SendCategories(Google.FlatBuffers.FlatBufferBuilder fbb)
        {
            // FlatBuffers forbids nested object creation. Each name string must be built before
            // StartCategory, while the Color struct is written inline between Start and End.
            var categories = new Google.FlatBuffers.Offset<FBOutput.Category>[categoryColors.Count];
            int i = 0;
            foreach (string k in categoryColors.Keys)
            {
                var kOffset = fbb.CreateString(k);
                FBOutput.Category.StartCategory(fbb);
                FBOutput.Category.AddName(fbb, kOffset);
                // Channels are scaled to 0–255 and truncated, e.g. 0.5 becomes 127.
                FBOutput.Category.AddColor(fbb, FBOutput.Color.CreateColor(fbb, (int)(categoryColors[k].r * 255f), (int)(categoryColors[k].g * 255f), (int)(categoryColors[k].b *255f)));
                categories[i] = FBOutput.Category.EndCategory(fbb);
                i++;
            }

            var data = FBOutput.Categories.CreateCategories(fbb, FBOutput.Categories.CreateCategoryDataVector(fbb, categories));
            // The finished buffer stays in fbb; the caller reads and sends its bytes.
            FBOutput.Categories.FinishCategoriesBuffer(fbb, data);
        }

        /// <summary>Set the unique ID of an object.</summary>
        public void SetID(CachedObjectBase co, int id)
        {
            // Only cacheByID is re-keyed. cacheByObject holds the same wrapper, so it sees the new
            // id. Add throws if the new id is already used.
            cacheByID.Remove(co.id);
            co.id = id;
            cacheByID.Add(id, co);
        }
        #endregion

        // Setup
        private void CacheObject(CachedObjectBase c)
        {
            // An id and a GameObject can each be cached only once; Dictionary.Add throws on a
            // duplicate.
            cacheByID.Add(c.id, c);
            cacheByObject.Add(c.go, c);
            if (c is CachedRigidbodyObject)
                numCachedRigidbodyObjects++;
        }

        void InitializeForColorSegmentation(GameObject go, ref int id)
        {
            if (cacheByID.ContainsKey(id))
            {
                int originalID = id;
                // The replacement is derived from the old id, so the same collision always gives
                // the same new id.
                id = new System.Random(id).Next();

                SendLogMessages.LogWarning("Object with ID " + originalID + " already exists in the cache. This object has been given a new ID: " + id, GetType());
            }

            // One block is reused for every object. SetPropertyBlock copies its values into the
            // renderer.
            if (mpb == null)
                mpb = new MaterialPropertyBlock();

            // Inactive children are included, so everything under the object ends up on layer 9.
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                t.gameObject.layer = LAYOUT_ITEM_LAYER;
            go.layer = LAYOUT_ITEM_LAYER;
        }

        void AssignColorSegmentation(GameObject go, Color color, string category)
        {
            mpb.SetColor(OBJECT_COLOR, color);
            mpb.SetColor(MASK_COLOR, MaskColor);

            var categoryColor = ColorEncoding.EncodeTagAsColor(category);
            // Only the first colour seen for a category is kept for SendCategories.
            if (!categoryColors.ContainsKey(category))
                categoryColors.Add(category, categoryColor);
            mpb.SetColor(CATEGORY_COLOR, categoryColor);

            // Renderers on inactive children are skipped here, unlike the layer pass.
            foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
                r.SetPropertyBlock(mpb);

            // A colour shared by several objects is stored once.
            segmentationColors.Add(color);
        }

        void Start()
        {
            // Singleton managers created after this are parented under this root.
            SimulationManager.Instance.sceneRoot = this;
        }
    }
}
