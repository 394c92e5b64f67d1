/*
 * Returns true when the table has a Posted = true row whose idField equals id, with quotes
 * doubled.
 */
using Regent;

namespace Torvoza.Fgs.Agent;

public static class Generic
{
    public static bool IsPosted(string table, string idField, string id)
    {
        return new RegentServer().Select(table, idField + " = '" + id.Replace("'", "''") + "' AND Posted = true").Rows.Count > 0;
    }
}
