using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Regent;
using Regent.Common;

namespace Torvoza.Common
{
    public enum VersionMode
    {
        Standard,
        OEM
    }

    public static class GlobalObject
    {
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
            foreach (DataRow row in table.Select(field + " = true"))
            {
                result.ImportRow(row);
            }
            return result;
        }

        public static void WriteTextLog(string text)
        {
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
                if (target.Table.Columns.Contains(column.ColumnName) && target.Table.Columns[column.ColumnName].Expression == "")
                {
                    target[column.ColumnName] = source[column];
                }
            }
        }

        public static DataSet GetDataTableDataSet(DataTable table)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(table);
            return ds;
        }

        public static void SetControlStatus(Control.ControlCollection controls, bool edit, Control[] except)
        {
            foreach (Control control in controls)
            {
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
            GridViewSetCaption(view, moduleID, fields.Zip(captions, (f, c) => new { f, c }).ToDictionary(x => x.f, x => x.c), false);
        }
    }

    public static class ExceptionHelper
    {
        public static void ShowMessage(string message, string caption, string detail)
        {
            GenericCommon.WriteTextLog(detail);
            XtraMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

namespace Regent.Common
{
    public static class ConvertService
    {
        public static string ConvertToString(object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }

        public static decimal ConvertToDecimal(object value)
        {
            decimal result;
            return decimal.TryParse(ConvertToString(value), out result) ? result : 0;
        }

        public static int ConvertToInt(object value)
        {
            return (int)ConvertToDecimal(value);
        }
    }
}

namespace Regent.Generic
{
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
}

namespace Torvoza.Core
{
    using Torvoza.Common;
    using Torvoza.Controls;

    public static class CacheManager
    {
        public static int MaxSizeCount
        {
            get { return new RegentServer().Select("Sizes", "").AsEnumerable().Select(r => r.Field<int>("SizeIndex")).DefaultIfEmpty(0).Max(); }
        }

        public static string GetOption(string optionID)
        {
            DataTable table = new RegentServer().Select("Option", "OptionID = '" + optionID + "'");
            return table.Rows.Count > 0 ? ConvertService.ConvertToString(table.Rows[0]["Value"]) : "";
        }
    }

    public static class AccessRightManager
    {
        public static bool IsHaveRight(string rightID)
        {
            return new RegentServer().Select("UserRight", "UserID = '" + GlobalObject.UserID + "' AND RightID = '" + rightID + "'").Rows.Count > 0;
        }

        public static void SetAccessRight(ToolbarManager manager, string moduleID)
        {
            foreach (ToolbarItems item in new[] { ToolbarItems.New, ToolbarItems.Modify, ToolbarItems.Delete, ToolbarItems.Post, ToolbarItems.Print, ToolbarItems.Export })
            {
                manager.SetBarItemAccessRight(item, IsHaveRight(moduleID + "." + item));
            }
        }
    }
}
