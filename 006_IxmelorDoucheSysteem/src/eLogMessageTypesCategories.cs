namespace Ixmelor.DoucheSysteem
{
    /// <summary>
    /// Six categories for grouping log messages, starting with General = 0.
    /// </summary>
    public enum eLogMessageTypesCategories
    {
        General = 0,
        System = 1,
        Disinfection = 2,
        Configuration = 3,
        Unit = 4,
        Security = 5
    }
}
