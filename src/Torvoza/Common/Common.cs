/*
 * Shared helpers for the bill forms: process-wide user and version settings, small DataTable
 * utilities, a timestamped text log, read-only switching for editors, and grid caption setup. An
 * error display appends the detail to the log before showing the message. Caption lookups here
 * return the supplied text or the key itself, so grid captions come from the dictionaries that
 * callers pass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;

namespace Torvoza.Common;

public enum VersionMode
{
    Standard,
    OEM
}

public static class GlobalObject
{
    /// <summary>
    /// Process-wide value. Program.CreateForm overwrites it from the command line, and the right
    /// checks build their queries from it.
    /// </summary>
    public static string UserID = "admin";
    public static VersionMode VersionMode = VersionMode.Standard;
}

public static class GenericCommon
{
    public static DataTable GetDataTableSelectData(DataTable table, string field)
    {
        if (table == null)
        {
            return new DataTable();
        }
        DataTable result = table.Clone();
        // Copies only the rows where the named boolean column is true, such as the rows ticked in
        // a Select column. A null table gives an empty table with no columns.
        foreach (DataRow row in table.Select(field + " = true"))
        {
            result.ImportRow(row);
        }
        return result;
    }

    public static void WriteTextLog(string text)
    {
        // Appends one line per call to Log.txt in the executable's folder, prefixed with the local
        // time.
        File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
    }

    public static void SetDataTableFieldValue(string field, object value, DataTable table)
    {
        if (table != null && table.Columns.Contains(field))
        {
            foreach (DataRow row in table.Rows)
            {
                row[field] = value;
            }
        }
    }

    public static void CopyDataRow(DataRow target, DataRow source)
    {
        foreach (DataColumn column in source.Table.Columns)
        {
            // Only columns present in both tables are copied. Computed target columns are skipped
            // because an expression column cannot be assigned.
            if (target.Table.Columns.Contains(column.ColumnName) && target.Table.Columns[column.ColumnName].Expression == "")
            {
                target[column.ColumnName] = source[column];
            }
        }
    }

    public static DataSet GetDataTableDataSet(DataTable table)
    {
        DataSet ds = new DataSet();
        // Adding a table that already belongs to another DataSet throws, so callers must pass a
        // table that has no DataSet.
        ds.Tables.Add(table);
        return ds;
    }

    public static void SetControlStatus(Control.ControlCollection controls, bool edit, Control[] except)
    {
        foreach (Control control in controls)
        {
            // Controls in except keep their state. Only direct children are visited, not controls
            // nested inside them.
            if (except.Contains(control))
            {
                continue;
            }
            if (control is TextEdit)
            {
                ((TextEdit)control).Properties.ReadOnly = !edit;
            }
            else if (control is CheckEdit)
            {
                ((CheckEdit)control).Properties.ReadOnly = !edit;
            }
        }
    }

    public static void SetButtonEditReadOnly(ButtonEdit edit, bool readOnly)
    {
        edit.Properties.ReadOnly = readOnly;
    }

    public static void GridViewBestFitColumns(GridView view)
    {
        view.BestFitColumns();
    }
}

public static class LanguageManager
{
    public static string GetLanguage(string moduleID, string key, string text)
    {
        // Falls back to the key when no text is given.
        return string.IsNullOrEmpty(text) ? key : text;
    }

    public static string GetLanguage(string moduleID, string key)
    {
        return key;
    }

    public static void GridViewSetCaption(GridView view, string moduleID, Dictionary<string, string> captions, bool hideOthers)
    {
        foreach (var column in view.Columns)
        {
            // Columns named in captions get that caption. The remaining columns are hidden only
            // when hideOthers is set.
            if (captions.ContainsKey(column.FieldName))
            {
                column.Caption = captions[column.FieldName];
            }
            else if (hideOthers)
            {
                column.Visible = false;
            }
        }
    }

    public static void GridViewSetCaption(GridView view, string moduleID, string[] fields, string[] captions)
    {
        // Pairs fields with captions by position, so extra entries in the longer array are
        // dropped. A repeated field name makes ToDictionary throw.
        GridViewSetCaption(view, moduleID, fields.Zip(captions, (f, c) => new { f, c }).ToDictionary(x => x.f, x => x.c), false);
    }
}

public static class ExceptionHelper
{
    public static void ShowMessage(string message, string caption, string detail)
    {
        // Logs the full detail, such as the exception text, while the box shows only the short
        // message.
        GenericCommon.WriteTextLog(detail);
        XtraMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
}
