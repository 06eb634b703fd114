namespace TDW.Replicant
{
    /// <summary>
    /// An action a replicant plays one step at a time; each kind of action derives from this.
    /// </summary>
    public abstract class ReplicantAnimation
    {
        /// <summary>
        /// Advances the action by one step, before the replicant's transforms are recorded.
        /// </summary>
        public abstract void Update(CachedReplicant replicant);
    }
}
