/*
 * Lists three database kinds numbered from 1, so 0 has no name.
 */
namespace ObroVik.AddIns.Logging.Module.Database
{
    public enum DatabaseType
    {
        MsSql = 1,
        Oracle = 2,
        MySql = 3,
    }
}
