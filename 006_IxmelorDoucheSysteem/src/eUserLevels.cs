namespace Ixmelor.DoucheSysteem
{
    /// <summary>
    /// User access levels from User = 3 up to Developer = 6, declared out of order.
    /// </summary>
    public enum eUserLevels
    {
        MaintenanceEngineer =4,
        User =3,
        Admin = 5,
        Developer = 6
    }
}
