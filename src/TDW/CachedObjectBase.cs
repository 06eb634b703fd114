/*
 * Common cache for a scene object: its id, category and initial scale, plus its colliders, mesh
 * filters and renderers, all gathered once at construction. Seven marker transforms are placed at
 * the object's rotated bounds under a child named "bounds", so they follow the object as it moves
 * and rotates. boundsPositions is indexed in the order of BoundsNames. Equality compares ids only.
 * Subclasses supply ListenForCollisions, and helpers destroy physics materials and estimate volume
 * from the colliders' bounds.
 */
using System;
using System.Collections.Generic;
using Obi;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TDW
{
    public abstract class CachedObjectBase : IEquatable<CachedObjectBase>
    {
        public readonly GameObject go;
        /// <summary>
        /// Mutable because subclasses overwrite it after the segmentation color is assigned.
        /// </summary>
        public int id;
        public readonly string category;

        public readonly Collider[] colliders;
        public readonly MeshFilter[] meshes;
        public readonly Vector3 initialScale;
        public readonly Transform[] boundsPositions;
        public readonly Renderer[] renderers;
        public Dictionary<int, Transform> emptyObjects = new Dictionary<int, Transform>();
        public List<ContainerShape> containerShapes = new List<ContainerShape>();

        /// <summary>
        /// Its order must match the boundsPos array built in the constructor; index 6 is "center",
        /// which is Points.CENTROID.
        /// </summary>
        private static readonly string[] BoundsNames = {"top", "bottom", "left", "right", "front", "back", "center"};

        /// <summary>
        /// Indices into boundsPositions.
        /// </summary>
        public static class Points
        {
            public const int CENTROID = 6;
        }
        
        public abstract void ListenForCollisions(bool enter, bool stay, bool exit, int collisionTypes);

        public CachedObjectBase(GameObject go, int id, string category)
        {
            //Initializes meta data/containers
            this.go = go;
            // Captured before the bounds child is added.
            initialScale = go.transform.localScale;
            RotatedBounds bounds = new RotatedBounds(go);
            Vector3[] boundsPos = {bounds.top, bounds.bottom, bounds.left, bounds.right, bounds.front, bounds.back, bounds.center};
            boundsPositions = new Transform[boundsPos.Length];
            //Initialize bounds points for facing
            GameObject boundsObj = new GameObject();
            // Parented first and then zeroed locally, so the container sits exactly at the
            // object's pivot with no rotation.
            boundsObj.transform.parent = go.transform;
            boundsObj.transform.localRotation = Quaternion.identity;
            boundsObj.transform.localPosition = Vector3.zero;
            boundsObj.name = "bounds";

            for (int i = 0; i < boundsPos.Length; i++)
            {
                GameObject boundsGO = new GameObject();
                boundsGO.name = BoundsNames[i];
                // The world position is set before parenting; assigning Transform.parent keeps
                // world position, so each marker stays on its bounds point.
                boundsGO.transform.position = boundsPos[i];
                boundsGO.transform.parent = boundsObj.transform;
                boundsPositions[i] = boundsGO.transform;
            }
            this.id = id;
            // Gathered after the markers are created; the markers are empty GameObjects and add no
            // colliders, meshes or renderers.
            colliders = go.GetComponentsInChildren<Collider>();
            meshes = go.GetComponentsInChildren<MeshFilter>();
            renderers = go.GetComponentsInChildren<Renderer>();
            this.category = category;
        }

        public bool Equals(CachedObjectBase o)
        {
            // Only ids are compared; a null argument throws.
            return id == o.id;
        }

        /// <summary>
        /// Moves the object's pivot to the given point.
        /// </summary>
        public void TeleportToCentroid(Vector3 center)
        {
            go.transform.position = center;
        }

        public void DestroyPhysicMaterials()
        {
            foreach (ObiCollider obiCollider in go.GetComponentsInChildren<ObiCollider>())
            {
                if (obiCollider.CollisionMaterial != null)
                {
                    Object.Destroy(obiCollider.CollisionMaterial);
                }
            }

            // In the editor only the Obi collision materials above are destroyed; the collider
            // materials are left alone.
            if (Application.isEditor)
            {
                return;
            }
            
            foreach (Collider col in colliders)
            {
                if (col.sharedMaterial != null)
                {
                    Object.Destroy(col.sharedMaterial);
                }
            }
        }

        public float GetVolume()
        {
            float volume = 0;
            // Adds up the box volume of each collider's rotated bounds, so overlapping colliders
            // are counted twice. A single 1 x 2 x 0.5 box gives 1, and no colliders gives 0.
            foreach (var col in colliders)
            {
                var b = new RotatedBounds(col);
                volume += Vector3.Distance(b.front, b.back) * Vector3.Distance(b.left, b.right) * Vector3.Distance(b.top, b.bottom);
            }
            return volume;
        }
    }
}
