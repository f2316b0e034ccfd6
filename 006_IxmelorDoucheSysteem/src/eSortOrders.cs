namespace Ixmelor.DoucheSysteem
{
    /// <summary>
    /// Sort keys for unit lists: by name, serial number or group.
    /// </summary>
    public enum eSortOrders
    {
        Name =0,
        Serial = 1,
        Group=2
    }
}
