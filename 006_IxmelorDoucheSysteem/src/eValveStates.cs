namespace Ixmelor.DoucheSysteem
{
    /// <summary>
    /// Valve states, where Closed is 1 and Open is 0.
    /// </summary>
    public enum eValveStates
    {
        Closed = 1,
        Open = 0
    }
}
