using UnityEngine;

namespace TDW.NonPhysics
{
	/// <summary>
	/// A quad with a texture.
	/// </summary>
	public class TexturedQuad : NonPhysicsObject<TexturedQuad, MeshRenderer>
	{
		/// <summary>
		/// Destroy the texture and material just before destroying the object.
		/// </summary>
		protected override void PreDestroy()
		{
			// Reading material gives an instance owned by this renderer, so both it and its
			// texture must be freed by hand.
			Destroy(component.material.mainTexture);
			Destroy(component.material);
		}
	}
}
