namespace TDW.Obi
{
    /// <summary>
    /// A cached Obi actor of type T.
    /// </summary>
    public abstract class CachedObiActor<T> : CachedObiActorBase where T : global::Obi.ObiActor
    {
        public readonly T actor;

        protected CachedObiActor(T actor, int id) : base(actor.gameObject, id)
        {
            this.actor = actor;
        }
    }
}
