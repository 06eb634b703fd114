namespace TDW.Obi
{
    /// <summary>
    /// How the values of two touching Obi collision materials combine, in the order of Obi's own modes.
    /// </summary>
    public enum MaterialCombineMode
    {
        average,
        minimum,
        multiply,
        maximum
    }
}
