using Obi;
using System.Collections.Generic;
using UnityEngine;

namespace TDW.Obi
{
	/// <summary>
	/// An instance of an Obi cloth.
	/// </summary>
	public class CachedObiCloth : CachedObiActor<ObiCloth>
	{
		/// <summary>
		/// Tether attachments.
		/// </summary>
		public Dictionary<TetherParticleGroup, ObiParticleAttachment> tetherAttachments = new Dictionary<TetherParticleGroup, ObiParticleAttachment>();

		/// <summary>
		/// Cache an active Obi cloth instance.
		/// </summary>
		/// <param name="actor">The actor.</param>
		/// <param name="id">The unique ID of this cloth.</param>
		public CachedObiCloth(ObiCloth actor, int id) : base(actor, id)
		{
		}
	}
}
