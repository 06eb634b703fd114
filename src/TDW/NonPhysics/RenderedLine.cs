using UnityEngine;

namespace TDW.NonPhysics
{
	/// <summary>
	/// A non-physics object with a Unity LineRenderer component.
	/// </summary>
	public class RenderedLine : NonPhysicsObject<RenderedLine, LineRenderer>
	{
	}
}
