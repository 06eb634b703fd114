using System.Collections.Generic;
using UnityEngine;

namespace TDW.Replicant
{
    /// <summary>
    /// Keeps the objects that a replicant body part touches, leaving out the replicant's own body parts.
    /// </summary>
    public class ReplicantCollisionListener : MonoBehaviour
    {
        public readonly List<GameObject> collisions = new List<GameObject>();
        private int replicantID;
        private bool listenForCollisions;

        public void Initialize(int replicantID, bool listenForCollisions)
        {
            this.replicantID = replicantID;
            this.listenForCollisions = listenForCollisions;
        }

        /// <summary>
        /// Drops touched objects that were destroyed, since they send no exit. The replicant calls this
        /// each step and the engine each frame; a second call changes nothing.
        /// </summary>
        public void Update()
        {
            collisions.RemoveAll(o => o == null);
        }

        private void OnCollisionEnter(Collision collision)
        {
            ReplicantCollisionListener other = collision.gameObject.GetComponent<ReplicantCollisionListener>();
            if (!listenForCollisions || (other != null && other.replicantID == replicantID) ||
                collisions.Contains(collision.gameObject))
            {
                return;
            }
            collisions.Add(collision.gameObject);
        }

        private void OnCollisionExit(Collision collision)
        {
            collisions.Remove(collision.gameObject);
        }
    }
}
