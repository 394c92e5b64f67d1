// Stand-in for DevExpress XtraGrid (GridControl, GridColumn): not served by any registry; works over DataGridView.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public class ViewCollection : List<BaseView>
    {
    }

    public class GridControl : DataGridView
    {
        public const int InvalidRowHandle = int.MinValue;
        internal readonly BindingSource Source = new();
        private BaseView mainView;
        private object dataSource;

        public GridControl() => this.AllowUserToAddRows = false;

        public new event EventHandler DataSourceChanged;

        public ViewCollection ViewCollection { get; } = new();
        public BaseView MainView { get => this.mainView; set => (this.mainView = value).GridControl = this; }

        public new object DataSource
        {
            get => this.dataSource;
            set
            {
                if (value != null && value == this.dataSource)
                {
                    return;
                }
                string filter = (value as DataView)?.RowFilter;
                this.Source.DataSource = (this.dataSource = value) is DataTable table ? new DataView(table) : value;
                this.Source.Filter = filter;
                this.BindingContext ??= new();
                this.AutoGenerateColumns = false;
                base.DataSource = null;
                // Every column and its settings, such as caption and width, are dropped and
                // rebuilt for each new source, whereas DevExpress keeps columns already defined in
                // the view.
                this.Columns.Clear();
                // Columns are made only for a DataTable or DataView; other lists get none, while
                // DevExpress creates columns from the fields of any bound list.
                foreach (DataColumn c in (value as DataTable ?? (value as DataView)?.Table)?.Columns.Cast<DataColumn>() ?? [])
                {
                    DataGridViewColumn column = c.DataType == typeof(bool) ? new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                    column.DataPropertyName = column.Name = column.HeaderText = c.ColumnName;
                    column.ValueType = c.DataType;
                    this.Columns.Add(column);
                }
                base.DataSource = value == null ? null : this.Source;
                this.DataSourceChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
    }

    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl gridControl;

        public string Name { get; set; }

        public GridControl GridControl
        {
            get => this.gridControl;
            set
            {
                if (value != this.gridControl)
                {
                    this.Attach(this.gridControl = value);
                }
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal abstract void Attach(GridControl grid);
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum FilterPopupMode { Default, List, CheckedList, Date }

    public class OptionsColumn(DataGridViewColumn column)
    {
        private bool allowEdit = true;
        private bool readOnly;

        public bool AllowEdit { get => this.allowEdit; set { this.allowEdit = value; this.Apply(); } }
        public bool ReadOnly { get => this.readOnly; set { this.readOnly = value; this.Apply(); } }

        internal void Apply()
        {
            if (column.DataGridView?.ReadOnly == false)
            {
                column.ReadOnly = !this.allowEdit || this.readOnly;
            }
        }
    }

    /// <summary>
    /// SummaryType is only stored; no footer total is computed, unlike DevExpress, which shows the
    /// summary in the view footer.
    /// </summary>
    public class GridColumnSummaryItem
    {
        public SummaryItemType SummaryType { get; set; } = SummaryItemType.None;
    }

    public class GridColumn(DataGridViewColumn column)
    {
        public string FieldName { get => this.Column.DataPropertyName; set => this.Column.DataPropertyName = value; }
        public string Caption { get => this.Column.HeaderText; set => this.Column.HeaderText = value; }
        public bool Visible { get => this.Column.Visible; set => this.Column.Visible = value; }
        public int Width { get => this.Column.Width; set => this.Column.Width = value; }
        public string Name { get => this.Column.Name; set => this.Column.Name = value; }
        public OptionsColumn OptionsColumn { get; } = new(column);
        public GridColumnSummaryItem SummaryItem { get; } = new();
        internal DataGridViewColumn Column { get; } = column;

        public int VisibleIndex
        {
            get => this.Visible ? this.Shown().IndexOf(this.Column) : -1;
            set
            {
                this.Visible = value >= 0;
                List<DataGridViewColumn> order = this.Shown();
                order.Remove(this.Column);
                order.Insert(Math.Min(Math.Max(value, 0), order.Count), this.Column);
                order.ForEach(c => c.DisplayIndex = c.DataGridView.ColumnCount - (Type.GetType("Mono.Runtime") == null ? 1 : 0));
            }
        }

        internal static GridColumn Wrap(DataGridViewColumn column) => column.Tag as GridColumn ?? (GridColumn)(column.Tag = new GridColumn(column));

        private List<DataGridViewColumn> Shown() => this.Column.DataGridView.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
    }

    public class GridColumnCollection(IList<GridColumn> columns) : ReadOnlyCollection<GridColumn>(columns)
    {
        public GridColumn this[string fieldName] => this.ColumnByFieldName(fieldName);

        public GridColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);
    }
}
