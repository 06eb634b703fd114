using Obi;

namespace TDW.Obi
{
	/// <summary>
	/// An instance of an Obi fluid.
	/// </summary>
	public class CachedObiFluid : CachedObiActor<ObiEmitter>
	{
		/// <summary>
		/// Cache an active Obi fluid instance.
		/// </summary>
		/// <param name="actor">The actor.</param>
		/// <param name="id">The unique ID of this fluid.</param>
		public CachedObiFluid(ObiEmitter actor, int id) : base(actor, id)
		{
		}

		/// <summary>
		/// Destroy the object.
		/// </summary>
		public override void DestroyActor()
		{
			// Kill the emitter's live particles before the base class tears down the actor.
			actor.KillAll();
			base.DestroyActor();
		}
	}
}
