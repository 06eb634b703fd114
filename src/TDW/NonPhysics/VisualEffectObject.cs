using UnityEngine;

namespace TDW.NonPhysics
{
	/// <summary>
	/// A visual effect, as defined by Unity's Visual Effect Graph.
	/// </summary>
	public class VisualEffectObject : NonPhysicsObject<VisualEffectObject, Transform>
	{
	}
}
