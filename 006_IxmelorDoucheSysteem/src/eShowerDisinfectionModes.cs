namespace Ixmelor.DoucheSysteem
{
    /// <summary>
    /// Steps of disinfecting one shower. Failed has no explicit value and takes 6, one above
    /// HeatingUp.
    /// </summary>
    public enum eShowerDisinfectionModes
    {
        Init = 0,
        WaitingForStart = 1,
        HeatingUpFirstTime = 2,
        Disinfection = 3,
        CompletedSuccessFull = 4,
        HeatingUp = 5,
        Failed
    }
}
