namespace TDWInput
{
    /// <summary>
    /// The status of a replicant's action, sent as a byte.
    /// </summary>
    public enum RESPONSE_CODES : byte
    {
        IDLE
    }
}
