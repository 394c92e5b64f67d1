/*
 * Holds WinForms and DevExpress building blocks used by the bill screens. SelectControl shows a
 * code and name taken from a DataTable row and writes the chosen row back through its data
 * bindings. LinkControlManager opens GridViewerForm with supplier rows when a link or grid cell is
 * activated. ContextMenuManager adds menu items that save grid layouts through PropertisManager,
 * which stores one layout text per form, user and grid in GridPropertis. The remaining forms are
 * small dialogs that the bill screens configure before showing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Regent;
using Regent.Common;
using Torvoza.Common;
using Torvoza.Core;
using Torvoza.Eip;

namespace Torvoza.Controls;

public class DevGridControl : GridControl
{
}

public class DevGridView : GridView
{
    public DevGridView()
    {
        // Delete-key row removal is wired once, when the view is constructed.
        this.KeyDown += this.DevGridView_KeyDown;
    }

    public bool AllowAddRow { get; set; }

    public bool AllowDeleteRow { get; set; }

    public bool AllowSetEditColumnColor { get; set; }

    public bool DisplayZeros { get; set; }

    public bool ShowDeleteMessage { get; set; }

    public void NewRow()
    {
        this.AddNewRow();
    }

    /// <summary>
    /// Deletes only in an editable view with AllowDeleteRow set and a data row focused. Negative
    /// handles, such as the new-item row or group rows, are skipped.
    /// </summary>
    private void DevGridView_KeyDown(object sender, KeyEventArgs e)
    {
        if (!this.OptionsBehavior.Editable)
        {
            return;
        }
        if (e.KeyCode == Keys.Delete && this.AllowDeleteRow && this.FocusedRowHandle >= 0)
        {
            // When ShowDeleteMessage is off, the row is deleted without asking.
            if (!this.ShowDeleteMessage || XtraMessageBox.Show("是否删除当前行？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                this.DeleteRow(this.FocusedRowHandle);
            }
            // The key is marked handled even when the user answers No, so the editor does not also
            // act on Delete.
            e.Handled = true;
        }
    }
}

/// <summary>
/// A button editor whose text is Value, Separator and Display joined together. Typing a code and
/// pressing Enter, or choosing from the picker, selects a row from DataSource.
/// </summary>
public class SelectControl : ButtonEdit
{
    /// <summary>
    /// Backing fields are never null: setters turn null into "".
    /// </summary>
    private string _Value = "";
    private string _Display = "";

    public SelectControl()
    {
        this.ButtonClick += (s, e) => this.ShowPicker();
        this.KeyDown += this.SelectControl_KeyDown;
        // Leaving the control restores the formatted text, so typed text that was not confirmed
        // with Enter is discarded.
        this.Leave += (s, e) => this.ShowText();
    }

    public event EventHandler ValueChanged;

    public event EventHandler DisplayChanged;

    public DataTable DataSource { get; set; }

    public string ValueMember { get; set; }

    public string DisplayMember { get; set; }

    public string Separator { get; set; }

    public DataRow CurrentRow { get; set; }

    public string Value
    {
        get { return this._Value; }
        set
        {
            // ValueChanged fires only on a real change, and null counts as "".
            if ((value ?? "") != this._Value)
            {
                this._Value = value ?? "";
                this.ShowText();
                this.ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public string Display
    {
        get { return this._Display; }
        set
        {
            if ((value ?? "") != this._Display)
            {
                this._Display = value ?? "";
                this.ShowText();
                this.DisplayChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    private void ShowText()
    {
        // An empty Value shows empty text even if Display is set. Value "01", Separator "/" and
        // Display "Red" show "01/Red".
        this.Text = this._Value == "" ? "" : this._Value + this.Separator + this._Display;
    }

    private void SelectControl_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter && !this.Properties.ReadOnly && this.DataSource != null)
        {
            // The code is the text before the first separator. When Separator is null, "/" is used
            // to split, although ShowText then joins the parts with nothing.
            string text = this.Text.Split(new[] { this.Separator ?? "/" }, StringSplitOptions.None)[0].Trim();
            // The first row whose ValueMember equals the code is picked. With no match, the text
            // reverts to the current selection.
            DataRow[] rows = this.DataSource.Select(this.ValueMember + " = '" + text.Replace("'", "''") + "'");
            if (rows.Length > 0)
            {
                this.Pick(rows[0]);
            }
            else
            {
                this.ShowText();
            }
        }
    }

    private void ShowPicker()
    {
        if (this.Properties.ReadOnly || this.DataSource == null)
        {
            return;
        }
        using (Form picker = new Form { Text = "选择", Size = new Size(420, 320), StartPosition = FormStartPosition.CenterParent, KeyPreview = true })
        {
            DataGridView grid = new DataGridView { Dock = DockStyle.Fill, DataSource = this.DataSource, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            // Double-clicking a row confirms the dialog with that row.
            grid.CellDoubleClick += (s, e) => picker.DialogResult = DialogResult.OK;
            // 窗体先接 Enter 并标为已处理，表格不再移到下一行
            picker.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.Handled = true; picker.DialogResult = DialogResult.OK; } };
            picker.Controls.Add(grid);
            // When the grid has no current row, OK selects nothing.
            if (picker.ShowDialog(this.FindForm()) == DialogResult.OK && grid.CurrentRow != null)
            {
                this.Pick(((DataRowView)grid.CurrentRow.DataBoundItem).Row);
            }
        }
    }

    /// <summary>
    /// Display is set before Value, so ValueChanged handlers already see the new Display.
    /// </summary>
    private void Pick(DataRow row)
    {
        this.CurrentRow = row;
        this.Display = ConvertService.ConvertToString(row[this.DisplayMember]);
        this.Value = ConvertService.ConvertToString(row[this.ValueMember]);
        // 两个绑定同在一次行编辑中写回
        DataRowView current = this.DataBindings.Count > 0 ? this.DataBindings[0].BindingManagerBase.Current as DataRowView : null;
        current?.Row.BeginEdit();
        foreach (Binding binding in this.DataBindings)
        {
            binding.WriteValue();
        }
        current?.Row.EndEdit();
    }
}

/// <summary>
/// Step is 1, so each SetProgressValue advances one unit. ProgressBarLength should be set to the
/// number of steps before stepping starts.
/// </summary>
public class FormWaiting : Form
{
    private readonly ProgressBar _Progress = new ProgressBar { Dock = DockStyle.Fill, Step = 1 };

    public FormWaiting()
    {
        this.Text = "正在处理，请稍候...";
        this.Size = new Size(360, 80);
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Controls.Add(this._Progress);
    }

    public int ProgressBarLength
    {
        get { return this._Progress.Maximum; }
        set { this._Progress.Maximum = value; }
    }

    public void SetProgressValue()
    {
        this._Progress.PerformStep();
        // Refresh repaints right away, so progress shows while long work runs on the UI thread.
        this.Refresh();
    }
}

/// <summary>
/// Columns are built in Load, so FieldListStrings and FieldCaptionListStrings must be set before
/// the form is shown.
/// </summary>
public class GridViewerForm : Form
{
    private readonly DataTable _Table;

    public GridViewerForm(DataTable table)
    {
        this._Table = table;
        this.Text = "查看";
        this.Size = new Size(520, 360);
        this.StartPosition = FormStartPosition.CenterParent;
        this.Load += this.GridViewerForm_Load;
    }

    public string FieldListStrings { get; set; }

    public string FieldCaptionListStrings { get; set; }

    private void GridViewerForm_Load(object sender, EventArgs e)
    {
        DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AutoGenerateColumns = false };
        string[] captions = (this.FieldCaptionListStrings ?? "").Split(',');
        // With no field list, every table column is shown in table order.
        string[] fields = string.IsNullOrEmpty(this.FieldListStrings) ? this._Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray() : this.FieldListStrings.Split(',');
        for (int i = 0; i < fields.Length; i++)
        {
            // Captions match fields by position, and an empty or missing caption falls back to the
            // field name. Fields "A,B,C" with captions "X,,Z" show X, B, Z.
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = fields[i], Name = fields[i], HeaderText = i < captions.Length && captions[i] != "" ? captions[i] : fields[i], Width = 150 });
        }
        grid.DataSource = this._Table;
        this.Controls.Add(grid);
    }
}

/// <summary>
/// A three-button question box whose Yes and No buttons carry the modify-price and JiZhang
/// captions. Without the named right it returns Cancel and shows nothing.
/// </summary>
public class ChargeMessageBoxForm
{
    private class ChargeLocalizer : Localizer
    {
        public override string GetLocalizedString(StringId id)
        {
            switch (id)
            {
                case StringId.XtraMessageBoxYesButtonText:
                    return "修改价格";
                case StringId.XtraMessageBoxNoButtonText:
                    return "记账";
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }

    public static DialogResult Show(IWin32Window owner, string caption, string text, string rightName)
    {
        if (!AccessRightManager.IsHaveRight(rightName))
        {
            return DialogResult.Cancel;
        }
        // Installing the localizer before Show is what gives this box the custom button texts.
        Localizer.Active = new ChargeLocalizer();
        return XtraMessageBox.Show(owner, text, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
    }
}

public enum ViewState
{
    Normal,
    Edit
}

/// <summary>
/// Binds the detail view and applies captions in Load. ViewState must be set before showing,
/// because editability is read from it then.
/// </summary>
public class SizeDetailForm : Form
{
    public SizeDetailForm(DataView detail, Dictionary<string, string> captions)
    {
        this.Text = "尺码明细";
        this.Size = new Size(640, 300);
        this.StartPosition = FormStartPosition.CenterParent;
        this.Grid.Dock = DockStyle.Fill;
        this.Grid.MainView = this.View;
        Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        this.Controls.Add(this.Grid);
        this.Controls.Add(ok);
        this.AcceptButton = ok;
        this.Load += (s, e) =>
        {
            this.Grid.DataSource = detail;
            LanguageManager.GridViewSetCaption(this.View, "", captions, true);
            this.View.OptionsBehavior.Editable = this.ViewState == ViewState.Edit;
        };
    }

    public ViewState ViewState { get; set; }

    public DevGridControl Grid { get; } = new DevGridControl();

    public DevGridView View { get; } = new DevGridView();
}

public class CommonCustomerEventArgs : EventArgs
{
    public bool Cancel { get; set; }

    public object Value { get; set; }
}

public class LinkControlManager
{
    public enum LinkType
    {
        Supply
    }

    /// <summary>
    /// Links and views already registered are ignored, so repeated Add calls never attach duplicate
    /// handlers.
    /// </summary>
    private readonly HashSet<object> _Linked = new HashSet<object>();

    public void Add(LinkLabel link, SelectControl control, LinkType type)
    {
        if (this._Linked.Add(link))
        {
            link.LinkClicked += (s, e) => ShowLink(type, control.Value);
        }
    }

    public void Add(GridView view, LinkType[] types, string[] columns, Color color)
    {
        if (this._Linked.Add(view))
        {
            view.DoubleClick += (s, e) =>
            {
                // The focused column's field name is looked up in columns, and types at the same
                // index selects the link type.
                int index = Array.IndexOf(columns, view.FocusedColumn == null ? null : view.FocusedColumn.FieldName);
                if (index >= 0)
                {
                    ShowLink(types[index], ConvertService.ConvertToString(view.GetFocusedRowCellValue(columns[index])));
                }
            };
        }
    }

    /// <summary>
    /// Every link type opens the supplier viewer for the given Supply_No. An empty value opens
    /// nothing.
    /// </summary>
    private static void ShowLink(LinkType type, string value)
    {
        if (value == "")
        {
            return;
        }
        using (GridViewerForm form = new GridViewerForm(new RegentServer().Select("Supplier", "Supply_No = '" + value.Replace("'", "''") + "'")))
        {
            form.Text = "供应商资料";
            form.FieldListStrings = "Supply_No,Supply_Abv,StockDate";
            form.FieldCaptionListStrings = "供应商编号,供应商名称,结存日期";
            form.ShowDialog();
        }
    }
}

public class ContextMenuManager
{
    private readonly PopupMenu _Popup;

    public ContextMenuManager(PopupMenu popup, Form form)
    {
        this._Popup = popup;
    }

    /// <summary>
    /// views and gridNames are paired by index, and one item saves every listed view.
    /// </summary>
    public void InitSavePropertis(string formName, string userID, GridView[] views, string[] gridNames)
    {
        BarButtonItem item = new BarButtonItem { Caption = "保存表格格式" };
        item.ItemClick += (s, e) =>
        {
            for (int i = 0; i < views.Length; i++)
            {
                PropertisManager.SaveGridViewPropertis(formName, userID, views[i], gridNames[i]);
            }
        };
        this._Popup.AddItem(item);
    }

    public void InitShowPicture(GridView view)
    {
        BarButtonItem item = new BarButtonItem { Caption = "显示图片" };
        // Flips the shared IsShowPicture flag and passes the new value to ShowPicture.
        item.ItemClick += (s, e) => BusinessControlComm.ShowPicture(BusinessControlComm.IsShowPicture = !BusinessControlComm.IsShowPicture, view);
        this._Popup.AddItem(item);
    }
}

public static class PropertisManager
{
    /// <summary>
    /// A layout row is identified by form name, user id and grid name together.
    /// </summary>
    private static string Filter(string formName, string userID, string gridName)
    {
        return "FormName = '" + formName + "' AND UserID = '" + userID + "' AND GridName = '" + gridName + "'";
    }

    public static void GetGridViewPropertis(string formName, string userID, GridView view, string gridName)
    {
        // The layout is restored only when a saved row exists; otherwise the view keeps its
        // current layout.
        DataTable table = new RegentServer().Select("GridPropertis", Filter(formName, userID, gridName));
        if (table.Rows.Count > 0)
        {
            view.RestoreLayoutFromStream(new MemoryStream(Encoding.UTF8.GetBytes(ConvertService.ConvertToString(table.Rows[0]["Layout"]))));
        }
    }

    public static void SaveGridViewPropertis(string formName, string userID, GridView view, string gridName)
    {
        MemoryStream stream = new MemoryStream();
        view.SaveLayoutToStream(stream);
        // The "1 = 0" filter fetches no rows, only the table's schema.
        DataTable table = new RegentServer().Select("GridPropertis", "1 = 0");
        // Values are added by position, so they must follow the GridPropertis column order: form,
        // user, grid, layout.
        table.Rows.Add(formName, userID, gridName, Encoding.UTF8.GetString(stream.ToArray()));
        // Replacing by the same filter overwrites any earlier layout for this form, user and grid.
        new RegentServer().Replace("GridPropertis", Filter(formName, userID, gridName), table);
    }
}
