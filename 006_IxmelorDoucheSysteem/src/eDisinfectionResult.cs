namespace Ixmelor.DoucheSysteem
{
    /// <summary>
    /// Outcome of a disinfection run, which DisinfectionReport reads from its ResultId column.
    /// </summary>
    public enum eDisinfectionResult
    {
        NotSet = 0,
        Success = 1,
        Fails = 2
    }
}
