namespace ElveRo.PG5.Build
{
    /// <summary>The result of a build step: none, or why the expression is not valid.</summary>
    public enum BuildError
    {
        NONE,
        INVALID_EXPRESSION
    }
}
