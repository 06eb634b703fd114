using UnityEngine;

namespace TDW.NonPhysics
{
	/// <summary>
	/// An empty non-physics object with a position.
	/// </summary>
	public class PositionMarker : NonPhysicsObject<PositionMarker, Transform>
	{
	}
}
