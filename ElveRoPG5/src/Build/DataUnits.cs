namespace ElveRo.PG5.Build
{
    /// <summary>The units of an evaluated expression's value: a plain number counts in bytes.</summary>
    public enum DataUnits
    {
        SYS_UNITS_BYTE
    }
}
