/*
 * Drives the repair return bill form through changes to bills that already exist: modify, cancel,
 * delete, batch delete, the label tab, opening a named bill, the size pop-up, keyboard shortcuts,
 * the context menu, the supplier link and the operation log. Each test builds its bills with
 * NewBill on the form that FormTest supplies. It then acts through the toolbar, keys or controls
 * found by name, and checks both the screen and the stored rows read back with Table. Messages is
 * compared exactly, so any text the form shows beyond the expected ones fails the test.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Torvoza.Controls;
using Torvoza.Eip;
using Torvoza.Report.Core;
using Xunit;
using static ScReturnStoreTests.Ui;

namespace ScReturnStoreTests;

public class ChangeBillTests : FormTest
{
    /// <summary>
    /// Returns the goods grid's bound rows, so tests read quantities as the form holds them, with
    /// or without a save.
    /// </summary>
    private static DataTable Goods(FormScReturnStore form)
    {
        return (DataTable)Get<DevGridControl>(form, "dgGoodsDetail").DataSource;
    }

    [Fact]
    public void ModifyStoresTheChange()
    {
        // The bill starts with L0001 and L0004. Rescanning L0001 must be refused, while L0002,
        // also G001, raises that line to 2, so the saved bill ends with three bound labels.
        string id = NewBill(this.form, "S001", "L0001", "L0004");
        Click(this.form, ToolbarItems.Modify);
        Get<TextEdit>(this.form, "txtManual_ID").Text = "M9";
        Scan(this.form, "L0001");
        Scan(this.form, "L0002");
        Click(this.form, ToolbarItems.Save);
        // Only the duplicate scan shows a message; the save itself shows none.
        Assert.Equal("标签 L0001 已在本单中！", Messages.Single());
        DataRow main = Table("ScReturnStore").Rows[0];
        // The bill keeps its id across the change, and Modifier becomes the user the form runs as.
        Assert.Equal(new object[] { id, "M9", "admin" }, new[] { main["ReturnID"], main["Manual_ID"], main["Modifier"] });
        Assert.Equal(2, Table("ScReturnStoreGoods", "Goods_No = 'G001'").Rows[0]["Quantity"]);
        Assert.Equal(3, Table("GoodsLabel", "BillID = '" + id + "'").Rows.Count);
        // The list still holds one row, so modifying a bill does not add a second one.
        Assert.Single(Get<ReportControl>(this.form, "reportControl1").DataSource.Rows);
    }

    [Fact]
    public void CancelRestoresTheSavedBill()
    {
        NewBill(this.form, "S001", "L0001");
        Click(this.form, ToolbarItems.Modify);
        Get<TextEdit>(this.form, "txtManual_ID").Text = "M9";
        Scan(this.form, "L0002");
        // The third argument answers the 是 (yes) confirm, so the unsaved edit is dropped.
        Click(this.form, ToolbarItems.Cancel, "是");
        Assert.Equal("数据未保存，是否撤消？", Messages.Single());
        // Both the typed manual number and the extra scan are undone: the saved quantity of 1
        // comes back and the form returns to Normal state.
        Assert.Equal("", Get<TextEdit>(this.form, "txtManual_ID").Text);
        Assert.Equal(1, Goods(this.form).Rows[0]["Quantity"]);
        Assert.Equal(FormBill.EditStatus.Normal, this.form.CurrentEditStatus);
    }

    [Fact]
    public void DeleteRemovesTheBillAndFreesItsLabels()
    {
        NewBill(this.form, "S001", "L0001");
        Click(this.form, ToolbarItems.Delete, "是");
        Assert.Equal("请确认是否删除？", Messages.Single());
        // Deleting empties the head and detail tables, and no label keeps a BillID, so its labels
        // can be scanned into a new bill.
        Assert.Empty(Table("ScReturnStore").Rows);
        Assert.Empty(Table("ScReturnStoreDetail").Rows);
        Assert.Empty(Table("GoodsLabel", "BillID <> ''").Rows);
        Assert.Empty(Get<ReportControl>(this.form, "reportControl1").DataSource.Rows);
    }

    [Fact]
    public void BatchDeleteKeepsPostedBills()
    {
        NewBill(this.form, "S001", "L0001");
        NewBill(this.form, "S001", "L0002");
        // Post acts on the bill open in the editor, so only this third bill is posted.
        string posted = NewBill(this.form, "S002", "L0008");
        Click(this.form, ToolbarItems.Post, "是");
        // Batch actions work on ticked rows of the list tab, so the test switches to tab 0,
        // queries and ticks each row.
        Get<XtraTabControl>(this.form, "xtraTabControl1").SelectedTabPageIndex = 0;
        Get<SimpleButton>(this.form, "btnQuery").PerformClick();
        foreach (DataRow row in Get<ReportControl>(this.form, "reportControl1").DataSource.Rows)
        {
            row["Select"] = true;
        }
        Click(this.form, ToolbarItems.Delete, "是");
        // The first text is the confirm from posting. The batch delete asks once and reports
        // success, and it shows nothing for the posted bill it skips.
        Assert.Equal(new[] { "是否确认审核？", "请确认是否批量删除？", "批量删除成功!" }, Messages);
        // Only the posted bill is left, both in storage and in the list.
        Assert.Equal(posted, Table("ScReturnStore").Rows.Cast<DataRow>().Single()["ReturnID"]);
        Assert.Single(Get<ReportControl>(this.form, "reportControl1").DataSource.Rows);
    }

    [Fact]
    public void LabelPageShowsAndTakesOutLabels()
    {
        NewBill(this.form, "S001", "L0001", "L0002");
        LabelViewer viewer = Get<LabelViewer>(this.form, "labelViewer1");
        // Tab 1 of the lower tab control is the label page, with one row per scanned label.
        Get<XtraTabControl>(this.form, "xtraTabControl2").SelectedTabPageIndex = 1;
        Assert.Equal(2, viewer.DataSource.Rows.Count);
        Assert.Equal("吊牌价", viewer.gridView1.Columns["DpPrice"].Caption);
        Click(this.form, ToolbarItems.Modify);
        // In modify state, deleting the focused label also lowers G001 from 2 to 1 before any
        // save.
        viewer.gridView1.FocusedRowHandle = 0;
        Key(viewer.gridView1.GridControl, Keys.Delete);
        Assert.Single(viewer.DataSource.Rows);
        Assert.Equal(1, Goods(this.form).Rows[0]["Quantity"]);
        Click(this.form, ToolbarItems.Save);
        // After the save, one label stays bound to a bill.
        Assert.Single(Table("GoodsLabel", "BillID <> ''").Rows);
    }

    [Fact]
    public void HostOpensTheNamedBill()
    {
        string id = NewBill(this.form, "S001", "L0001");
        // Start with a user and a bill id opens a second form the way the host does. That form
        // must land on the edit tab with the named bill loaded.
        using (FormScReturnStore shell = Start("admin", id))
        {
            Assert.Equal(1, Get<XtraTabControl>(shell, "xtraTabControl1").SelectedTabPageIndex);
            Assert.Equal(id, Get<TextEdit>(shell, "txtReturnID").Text);
            Assert.Equal("S001", Get<SelectControl>(shell, "bteSupply_No").Value);
            // Visible columns whose field starts with S carry the size captions for the loaded
            // goods.
            Assert.Equal(new[] { "S", "M", "L", "XL" }, Get<DevGridView>(shell, "gvSizeDetail").Columns.Where(c => c.Visible && c.FieldName.StartsWith("S")).Select(c => c.Caption));
            // New followed by typing S002 checks that the supplier picker still takes input in a
            // form opened this way.
            Click(shell, ToolbarItems.New);
            Type(Get<SelectControl>(shell, "bteSupply_No"), "S002");
            Assert.Equal("S002", Get<SelectControl>(shell, "bteSupply_No").Value);
        }
    }

    [Fact]
    public void QuantityDoubleClickShowsSizesReadOnly()
    {
        NewBill(this.form, "S001", "L0001", "L0003", "L0004");
        string seen = null;
        // The callback receives the size form that the double click opens. It records whether the
        // form is editable, the caption of S2 and the row count, then closes the form so the test
        // can go on.
        Dialogs.Enqueue(f =>
        {
            DevGridView view = ((SizeDetailForm)f).View;
            seen = view.OptionsBehavior.Editable + " " + view.Columns["S2"].Caption + " " + view.RowCount;
            f.Close();
        });
        DevGridView goods = Get<DevGridView>(this.form, "gvGoodsDetail");
        goods.FocusedColumn = goods.Columns["Quantity"];
        Call(goods.GridControl, typeof(DataGridView), "OnCellDoubleClick", new DataGridViewCellEventArgs(0, 0));
        // The size view must be read-only, with S2 captioned M and two rows for the first goods
        // line.
        Assert.Equal("False M 2", seen);
    }

    [Fact]
    public void KeysHideAndShowParts()
    {
        Click(this.form, ToolbarItems.New);
        // F8 hides the lower split panel, so only Panel1 stays visible.
        Key(this.form, Keys.F8);
        Assert.Equal(SplitPanelVisibility.Panel1, Get<SplitContainerControl>(this.form, "splitContainerControl1").PanelVisibility);
        // F7 toggles the goods inputer, and a second F7 brings it back before F2 puts the focus in
        // its barcode box.
        Key(this.form, Keys.F7);
        Assert.False(Get<GoodsIntegrateInputer>(this.form, "goodsIntegrateInputer1").Visible);
        Key(this.form, Keys.F7);
        Key(this.form, Keys.F2);
        Assert.True(Get<TextEdit>(Get<GoodsIntegrateInputer>(this.form, "goodsIntegrateInputer1").barcodeScan1, "_TxtBarcode").Focused);
    }

    [Fact]
    public void ContextMenuSavesLayoutAndShowsPicture()
    {
        NewBill(this.form, "S001", "L0001");
        DevExpress.XtraBars.PopupMenu menu = Get<DevExpress.XtraBars.PopupMenu>(this.form, "popupMenuContext");
        // Menu item 1 opens the goods picture window, whose second control shows the focused
        // line's goods number, G001.
        Press(menu.ItemLinks[1].Item);
        Assert.Equal("G001", Application.OpenForms.Cast<Form>().Single(f => f.Text == "货品图片" && f.Visible).Controls[1].Text);
        Press(menu.ItemLinks[1].Item);
        Get<DevGridView>(this.form, "gvGoodsDetail").Columns["Item"].Visible = false;
        // Item 0 saves the grid layouts. GridPropertis gets three rows, the goods grid's layout
        // records Item as hidden, and a newly started form applies that layout after New.
        Press(menu.ItemLinks[0].Item);
        Assert.Equal(3, Table("GridPropertis").Rows.Count);
        Assert.Contains("Item\tFalse", Table("GridPropertis", "GridName = 'gvGoodsDetail'").Rows[0]["Layout"].ToString());
        using (FormScReturnStore second = Start())
        {
            Click(second, ToolbarItems.New);
            Assert.False(Get<DevGridView>(second, "gvGoodsDetail").Columns["Item"].Visible);
        }
    }

    [Fact]
    public void SupplierLinkShowsTheSupplier()
    {
        NewBill(this.form, "S001", "L0001");
        Form shown = null;
        Dialogs.Enqueue(f =>
        {
            shown = f;
            f.Close();
        });
        // The link's protected click handler is invoked directly; the enqueued callback catches
        // the supplier form it shows and closes it.
        Call(Get<LinkLabel>(this.form, "linkLabel1"), typeof(LinkLabel), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(null));
        Assert.Equal("供应商资料", shown.Text);
    }

    [Fact]
    public void ActionsAreLoggedAndClosingDropsTheList()
    {
        string id = NewBill(this.form, "S001", "L0001");
        Click(this.form, ToolbarItems.Modify);
        Click(this.form, ToolbarItems.Save);
        // In order, the log holds 保存 (save) from NewBill, then 修改 (modify), then 保存 again.
        Assert.Equal(new[] { "保存", "修改", "保存" }, Table("OperateLog", "BillID = '" + id + "'").AsEnumerable().Select(r => r["Operate"]));
        this.form.Close();
        // Closing the form drops its bound data, so DataSource reads null afterwards.
        Assert.Null(this.form.DataSource);
    }
}
