/*
 * Executes a command whose text holds several semicolon-separated statements, one at a time.
 */
using System.Data;

namespace ObroVik.AddIns.Logging.Module.Database
{
    internal static class DatabaseExtensions
    {
        internal static void ExecuteMultipleNonQuery(this IDbCommand dbCommand)
        {
            // Zero-length pieces are dropped: 'A;;B;' runs A then B.
            string[] queries = dbCommand.CommandText.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string query in queries)
            {
                // Reuses the command, so CommandText keeps the last piece; a failing piece leaves
                // the earlier ones already executed.
                dbCommand.CommandText = query;
                dbCommand.ExecuteNonQuery();
            }
        }
    }
}
