/*
 * Casts a ray from origin toward target for up to 1000 units and gives the first Rigidbody hit an
 * impulse of magnitude along the ray at the hit point; with no hit, or a hit without a Rigidbody,
 * nothing moves.
 */
using UnityEngine;

namespace TDWInput {
	public class ApplyForce : Command {

		public Vector3 origin;
		public Vector3 target;
		public float magnitude;

		private const float MAX_DISTANCE = 1000f;

		public override void Do(){
			RaycastHit hit;
			Ray ray = new Ray(origin, (target - origin).normalized);
			
			int layerMask = 1 << TDW.ProcGenSceneRoot.ROOM_ENVIRONMENT_LAYER;
			// After inverting, the mask includes every layer except ROOM_ENVIRONMENT_LAYER, so
			// walls and floor do not stop the ray.
			layerMask = ~layerMask;
			
			if (Physics.Raycast(ray, out hit, MAX_DISTANCE, layerMask) && hit.rigidbody != null){
				hit.rigidbody.AddForceAtPosition(ray.direction * magnitude, hit.point, ForceMode.Impulse);
			}
			
			isDone = true;
		}
	}
}
