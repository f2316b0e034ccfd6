namespace Ixmelor.DoucheSysteem
{
    /// <summary>
    /// Run state of a unit, with a third value for lost communication.
    /// </summary>
    public enum eRunmodes
    {
        On = 1,
        Off = 0,
        NoCommunication = 2
    }
}
