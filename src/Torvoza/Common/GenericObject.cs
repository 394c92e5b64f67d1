/*
 * Thin wrappers. String conversion delegates to ConvertService, and the row lookup returns the
 * first row matching the filter, or null when no row matches.
 */
using System.Data;
using Regent.Common;

namespace Regent.Generic;

public static class GenericObject
{
    public static string ConvertToString(object value)
    {
        return ConvertService.ConvertToString(value);
    }

    public static DataRow GetDataRowByDataTableSelect(DataTable table, string filter)
    {
        DataRow[] rows = table.Select(filter);
        return rows.Length > 0 ? rows[0] : null;
    }
}
