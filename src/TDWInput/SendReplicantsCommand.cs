using System.Collections.Generic;
using TDW;

namespace TDWInput
{
    /// <summary>
    /// A command about replicants of type T. Keeps the status of each replicant of that type.
    /// </summary>
    public abstract class SendReplicantsCommand<T> : Command where T : CachedReplicantBase
    {
        /// <summary>The latest status (a RESPONSE_CODES value) of each replicant, by ID.</summary>
        protected static readonly Dictionary<int, byte> statuses = new Dictionary<int, byte>();

        public static void SetStatus(int replicantId, byte status)
        {
            statuses[replicantId] = status;
        }
    }
}
