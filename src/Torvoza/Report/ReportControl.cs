/*
 * Shows bill-list query results in a grid and fills it through a report class chosen at run time.
 * BillListController.Query loads the assembly and type named by the bill form and calls the type's
 * parameterless constructor. It then invokes Query(filter) by reflection, optionally prepends an
 * unticked Select column, and gives the same table to both the bill form and the ReportControl.
 * BillListAddNewRow inserts or updates one row keyed by an ID, and DropTempData clears both
 * holders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using Torvoza.Controls;

namespace Torvoza.Report.Core;

public class ReportControl : UserControl
{
    public delegate void FocusedRowChangedEvent(object sender, EventArgs e);

    private readonly DevGridControl _Grid = new DevGridControl { Dock = DockStyle.Fill };

    public ReportControl()
    {
        this.GridView.Name = "gvReport";
        this._Grid.MainView = this.GridView;
        this.Controls.Add(this._Grid);
        // Row-focus changes are raised again with the ReportControl as sender instead of the grid
        // view.
        this.GridView.FocusedRowChanged += (s, e) => this.FocusedRowChanged?.Invoke(this, e);
    }

    public event FocusedRowChangedEvent FocusedRowChanged;

    public DevGridView GridView { get; } = new DevGridView();

    public DataTable DataSource
    {
        get { return this._Grid.DataSource as DataTable; }
        set
        {
            this._Grid.DataSource = value;
            foreach (GridColumn column in this.GridView.Columns)
            {
                // After each new table, only the Select column is editable and ReturnID is hidden.
                column.OptionsColumn.AllowEdit = column.FieldName == "Select";
                column.Visible = column.FieldName != "ReturnID";
            }
        }
    }

    public string ColorIDFieldName { get; set; }

    public Color EvenRowColor { get; set; }

    public Color OddRowColor { get; set; }

    public FilterPopupMode FilterPopupMode { get; set; }

    public bool HideRemoveColumn { get; set; }

    public bool ShowColumnChooser { get; set; }

    public List<string> UnavailableRemoveColumnList { get; set; }
}

public class BillListController
{
    public FormBillNormalEx Bill { get; set; }

    public ReportControl ReportControl { get; set; }

    public bool IsAddSelectField { get; set; }

    public void Query(string filter)
    {
        // FindReportDll goes to Assembly.Load as an assembly name. The type needs a public
        // parameterless constructor and a public Query method that takes one filter argument and
        // returns a DataTable.
        object report = Assembly.Load(this.Bill.FindReportDll).GetType(this.Bill.FindReportModuleID, true).GetConstructor(Type.EmptyTypes).Invoke(null);
        DataTable table = (DataTable)report.GetType().GetMethod("Query").Invoke(report, new object[] { filter });
        if (this.IsAddSelectField)
        {
            // Select is moved to the first position and every row is set to false. AcceptChanges
            // then runs so these rows do not count as modified.
            table.Columns.Add("Select", typeof(bool)).DefaultValue = false;
            table.Columns["Select"].SetOrdinal(0);
            foreach (DataRow row in table.Rows)
            {
                row["Select"] = false;
            }
            table.AcceptChanges();
        }
        this.Bill.DataSource = table;
        this.ReportControl.DataSource = table;
    }

    public DataTable BillListAddNewRow(DataTable table, string id, string idField, string[] fields, object[] values)
    {
        bool created = table == null;
        if (created)
        {
            table = new DataTable();
            if (this.IsAddSelectField)
            {
                table.Columns.Add("Select", typeof(bool)).DefaultValue = false;
            }
            for (int i = 0; i < fields.Length; i++)
            {
                // A field written as name#text becomes a string column. Other columns take the
                // runtime type of their value, or string when the value is null.
                table.Columns.Add(fields[i].Split('#')[0], fields[i].Contains("#") || values[i] == null ? typeof(string) : values[i].GetType());
            }
            table.Columns.Add(idField);
        }
        // An existing row with the same ID is updated; otherwise a row of column defaults is
        // appended.
        DataRow row = table.Select(idField + " = '" + id + "'").FirstOrDefault() ?? table.Rows.Add(table.NewRow().ItemArray);
        row[idField] = id;
        for (int i = 0; i < fields.Length; i++)
        {
            string[] parts = fields[i].Split('#');
            // For name#text fields the cell gets text when the value is true and "" otherwise, so
            // Posted#审核 with true shows 审核. Other null values become DBNull.
            row[parts[0]] = parts.Length > 1 ? (Equals(values[i], true) ? parts[1] : "") : values[i] ?? DBNull.Value;
        }
        table.AcceptChanges();
        if (created)
        {
            this.ReportControl.DataSource = table;
        }
        return table;
    }

    public void DropTempData()
    {
        this.Bill.DataSource = null;
        this.ReportControl.DataSource = null;
    }
}
