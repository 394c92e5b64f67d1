// Stand-in for DevExpress XtraGrid GridView: not served by any registry; drives a GridControl's BindingSource.
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Grid;

public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

public class InitNewRowEventArgs : EventArgs
{
}

public class GridOptionsBehavior(GridView view)
{
    private bool editable = true;

    public bool Editable { get => this.editable; set { this.editable = value; view.Sync(); } }
    public EditorShowMode EditorShowMode { get; set; }
}

/// <summary>
/// These options are only stored and change nothing on screen, while in DevExpress they show or
/// hide the group panel and footer and fit columns to the view width.
/// </summary>
public class GridOptionsView
{
    public bool ShowGroupPanel { get; set; } = true;
    public bool ColumnAutoWidth { get; set; } = true;
    public bool ShowFooter { get; set; }
    public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
}

public class GridOptionsMenu
{
    public bool EnableColumnMenu { get; set; } = true;
}

/// <summary>
/// Only stored: these flags change no column's sorting, grouping or filtering here, while
/// DevExpress enforces them.
/// </summary>
public class GridOptionsCustomization
{
    public bool AllowFilter { get; set; } = true;
    public bool AllowGroup { get; set; } = true;
    public bool AllowSort { get; set; } = true;
}

public class GridView : BaseView
{
    private const int Invalid = GridControl.InvalidRowHandle;
    private int shownHandle = Invalid;
    private DataRow shownRow;
    private Tuple<object> pending;

    public GridView() => this.OptionsBehavior = new(this);

    public event FocusedRowChangedEventHandler FocusedRowChanged;
    public event InitNewRowEventHandler InitNewRow;
    public event KeyEventHandler KeyDown;
    public event EventHandler DoubleClick;
    public event BaseContainerValidateEditorEventHandler ValidatingEditor;

    public GridColumnCollection Columns => new([.. this.Grid?.Columns.Cast<DataGridViewColumn>().Select(GridColumn.Wrap) ?? []]);
    public GridOptionsBehavior OptionsBehavior { get; }
    public GridOptionsView OptionsView { get; } = new();
    public GridOptionsMenu OptionsMenu { get; } = new();
    public GridOptionsCustomization OptionsCustomization { get; } = new();
    public int IndicatorWidth { get; set; }
    public int RowCount => this.Grid?.Source.Count ?? 0;
    private GridControl Grid => this.GridControl;
    private DataTable Table => (this.Grid?.Source.List as DataView)?.Table;

    public int FocusedRowHandle
    {
        get => this.Grid?.Source.Position is int p and >= 0 ? p : Invalid;
        set => this.Grid.Source.Position = value;
    }

    public GridColumn FocusedColumn
    {
        get => this.Grid?.CurrentCell?.OwningColumn is { } c ? GridColumn.Wrap(c) : null;
        set
        {
            if (value?.Visible == true && this.FocusedRowHandle >= 0)
            {
                this.Grid.CurrentCell = this.Grid[value.Column.Index, this.FocusedRowHandle];
            }
        }
    }

    public string ActiveFilterString
    {
        get => this.Grid?.Source.Filter ?? "";
        set
        {
            this.Grid.Source.Filter = value;
            this.CheckFocus();
        }
    }

    public DataRow GetDataRow(int rowHandle) => rowHandle >= 0 && rowHandle < this.RowCount ? (this.Grid.Source[rowHandle] as DataRowView)?.Row : null;

    public DataRow GetFocusedDataRow() => this.GetDataRow(this.FocusedRowHandle);

    public object GetRowCellValue(int rowHandle, string fieldName) => this.GetDataRow(rowHandle)?[fieldName];

    public object GetFocusedRowCellValue(string fieldName) => this.GetRowCellValue(this.FocusedRowHandle, fieldName);

    public int GetRowHandle(int dataSourceIndex) => Enumerable.Range(0, this.RowCount).Where(h => this.GetDataSourceRowIndex(h) == dataSourceIndex).DefaultIfEmpty(Invalid).First();

    public int GetDataSourceRowIndex(int rowHandle) => this.GetDataRow(rowHandle) is DataRow row ? row.Table.Rows.IndexOf(row) : Invalid;

    public void AddNewRow()
    {
        this.PostEditor();
        this.UpdateCurrentRow();
        this.Table.Rows.Add();
        this.FocusedRowHandle = this.GetRowHandle(this.Table.Rows.Count - 1);
        this.InitNewRow?.Invoke(this, new());
    }

    public void DeleteRow(int rowHandle) => this.GetDataRow(rowHandle)?.Delete();

    public void PostEditor() => this.Grid?.EndEdit();

    public void HideEditor() => this.Grid?.CancelEdit();

    public void UpdateCurrentRow() => this.Grid?.Source.EndEdit();

    public void BestFitColumns() => this.Grid?.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

    /// <summary>
    /// Writes only field name, visibility, width and visible index as tab-separated lines;
    /// DevExpress saves a fuller layout as XML, so streams from one cannot be read by the other.
    /// </summary>
    public void SaveLayoutToStream(Stream stream) => new StreamWriter(stream) { AutoFlush = true }.Write(string.Concat(this.Columns.Select(c => $"{c.FieldName}\t{c.Visible}\t{c.Width}\t{c.VisibleIndex}\n")));

    public void RestoreLayoutFromStream(Stream stream)
    {
        foreach (string[] p in new StreamReader(stream).ReadToEnd().Split(['\n'], StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split('\t')).OrderBy(p => int.Parse(p[3])))
        {
            if (this.Columns[p[0]] is GridColumn column)
            {
                column.Width = int.Parse(p[2]);
                column.VisibleIndex = bool.Parse(p[1]) ? int.Parse(p[3]) : -1;
            }
        }
    }

    internal void Sync()
    {
        if (this.Grid != null)
        {
            this.Grid.ReadOnly = !this.OptionsBehavior.Editable;
            this.Columns.ToList().ForEach(c => c.OptionsColumn.Apply());
            this.CheckFocus();
        }
    }

    internal override void Attach(GridControl grid)
    {
        grid.DataSourceChanged += (s, e) => this.Sync();
        grid.CurrentCellChanged += (s, e) => this.CheckFocus();
        grid.Source.PositionChanged += (s, e) => this.CheckFocus();
        grid.KeyDown += (s, e) => this.KeyDown?.Invoke(this, e);
        grid.CellDoubleClick += (s, e) => this.DoubleClick?.Invoke(this, e);
        grid.CellValidating += this.OnCellValidating;
        grid.CellEndEdit += (s, e) =>
        {
            if (this.pending != null)
            {
                grid[e.ColumnIndex, e.RowIndex].Value = this.pending.Item1 ?? DBNull.Value;
                this.pending = null;
            }
        };
        this.Sync();
    }

    private void OnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
    {
        if (this.Grid.IsCurrentCellInEditMode)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(this.Grid.Columns[e.ColumnIndex].ValueType ?? typeof(string));
            object value = converter.IsValid(e.FormattedValue) ? converter.ConvertFrom(e.FormattedValue) : e.FormattedValue;
            BaseContainerValidateEditorEventArgs args = new(value);
            this.ValidatingEditor?.Invoke(this, args);
            e.Cancel = !args.Valid;
            this.Grid[e.ColumnIndex, e.RowIndex].ErrorText = args.Valid ? "" : args.ErrorText;
            this.pending = args.Valid && !object.Equals(args.Value, value) ? Tuple.Create(args.Value) : null;
        }
    }

    private void CheckFocus()
    {
        int handle = this.FocusedRowHandle;
        if (handle != this.shownHandle || this.GetDataRow(handle) != this.shownRow)
        {
            (this.shownHandle, this.shownRow) = (handle, this.GetDataRow(handle));
            this.FocusedRowChanged?.Invoke(this, new());
        }
    }
}
