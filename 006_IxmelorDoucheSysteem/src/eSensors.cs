namespace Ixmelor.DoucheSysteem
{
    /// <summary>
    /// Unit inputs valued 1, 2 and 4, separate bits that can be OR-ed together.
    /// </summary>
    public enum eSensors
    {
        Input1 = 1,
        Input2 = 2,
        IrSensor = 4
    }
}
