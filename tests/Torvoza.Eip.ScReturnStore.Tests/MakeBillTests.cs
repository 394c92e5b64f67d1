/*
 * Covers making a new repair return bill. The tests check the form's first state, scanning labels
 * and saving, the checks that refuse a save or a scan, typing a goods number into the grid, and
 * querying saved bills. They read the bound DataTables for what the form holds and Table for what
 * was stored, and they compare Messages with the exact texts shown, in order. Saved bills get ids
 * made of SR, today's date and a three-digit number that counts up within the day.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Torvoza.Controls;
using Torvoza.Eip;
using Torvoza.Report.Core;
using Xunit;
using static ScReturnStoreTests.Ui;

namespace ScReturnStoreTests;

public class MakeBillTests : FormTest
{
    [Fact]
    public void OpensAsHostOpensIt()
    {
        ToolbarManager bar = Get<ToolbarManager>(this.form, "_BarManager");
        // A fresh form allows New but not Save, and its supplier picker already lists both
        // suppliers in the data.
        Assert.True(bar.GetBarItem(ToolbarItems.New).Enabled);
        Assert.False(bar.GetBarItem(ToolbarItems.Save).Enabled);
        Assert.Equal(new[] { "S001", "S002" }, Get<SelectControl>(this.form, "bteSupply_No").DataSource.AsEnumerable().Select(r => r["Supply_No"]));
        Assert.Contains(Get<XtraTabControl>(this.form, "xtraTabControl2").TabPages.Cast<TabPage>(), p => p.Name == "xtraTabPageLableViewer" && p.Text == "标签");
    }

    [Fact]
    public void NewScanSaveStoresTheBill()
    {
        Click(this.form, ToolbarItems.New);
        // Until the bill is saved, the id box shows 新增状态 (new state), and the date defaults to
        // today.
        Assert.Equal("新增状态", Get<TextEdit>(this.form, "txtReturnID").Text);
        Assert.Equal(DateTime.Today, Get<DateEdit>(this.form, "deReturn_Date").DateTime);
        // Enter reaches the picker's grid as a key message does
        Dialogs.Enqueue(f => typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f.Controls[0], new object[] { Message.Create(f.Controls[0].Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero) }));
        // F4 opens the supplier picker; the enqueued callback sends Enter to it, which takes the
        // first row, S001.
        Key(Get<SelectControl>(this.form, "bteSupply_No"), Keys.F4);
        Assert.Equal("S001", Get<SelectControl>(this.form, "bteSupply_No").Value);
        Scan(this.form, "L0001");
        Scan(this.form, "L0002");
        Scan(this.form, "L0004");
        DataTable goods = (DataTable)Get<DevGridControl>(this.form, "dgGoodsDetail").DataSource;
        // L0001 and L0002 are both G001, so they merge into one line of quantity 2 priced from the
        // goods data; L0004 adds a second line.
        DataRow g001 = goods.Select("Goods_No = 'G001'").Single();
        Assert.Equal(2, g001["Quantity"]);
        Assert.Equal(199m, g001["DpPrice"]);
        Assert.Equal(80.63m, g001["UnitPrice"]);
        Assert.Equal(3, Get<LabelViewer>(this.form, "labelViewer1").DataSource.Rows.Count);
        Click(this.form, ToolbarItems.Save);
        // The first bill of the day gets 001 after SR and the date.
        string id = "SR" + DateTime.Today.ToString("yyyyMMdd") + "001";
        Assert.Equal(id, Get<TextEdit>(this.form, "txtReturnID").Text);
        Assert.Equal("华南维修厂", Table("ScReturnStore").Rows.Cast<DataRow>().Single()["Supply_Abv"]);
        Assert.Equal(2, Table("ScReturnStoreGoods", "ReturnID = '" + id + "'").Rows.Count);
        // Size detail keeps one row per colour: colour 01 with one in S2 and one in S3 gives a
        // quantity of 2.
        DataRow detail = Table("ScReturnStoreDetail").Select("ColorID = '01' AND S2 = 1 AND S3 = 1").Single();
        Assert.Equal(2, detail["Quantity"]);
        Assert.Equal(new[] { "L0001", "L0002", "L0004" }, Table("GoodsLabel", "BillID = '" + id + "'").AsEnumerable().Select(r => r["Barcode"]).OrderBy(b => b));
        // After the save, the list's focused row is the new bill, and Save is disabled again.
        Assert.Equal(id, Get<ReportControl>(this.form, "reportControl1").GridView.GetFocusedRowCellValue("单号"));
        Assert.False(Get<ToolbarManager>(this.form, "_BarManager").GetBarItem(ToolbarItems.Save).Enabled);
        Assert.Contains("保存", Table("OperateLog").AsEnumerable().Select(r => r["Operate"]));
    }

    [Fact]
    public void SaveChecksRefuse()
    {
        Click(this.form, ToolbarItems.New);
        // Saving with nothing filled is refused first, with the 店铺编号为空 text.
        Click(this.form, ToolbarItems.Save);
        Type(Get<SelectControl>(this.form, "bteSupply_No"), "S001");
        DateEdit date = Get<DateEdit>(this.form, "deReturn_Date");
        // A date after today is refused, then a date before the balance date in the data. Today
        // passes both date checks and fails only because the bill has no goods lines.
        date.Text = DateTime.Today.AddDays(1).ToShortDateString();
        Click(this.form, ToolbarItems.Save);
        date.Text = new DateTime(2025, 12, 31).ToShortDateString();
        Click(this.form, ToolbarItems.Save);
        date.Text = DateTime.Today.ToShortDateString();
        Click(this.form, ToolbarItems.Save);
        Assert.Equal(new[] { "店铺编号为空，不允许保存。", "单据日期不能大于当前日期！", "单据日期不能小于结存日期", "请输入明细资料" }, Messages);
        // No refused save stores anything, and Save stays enabled for another try.
        Assert.Empty(Table("ScReturnStore").Rows);
        Assert.True(Get<ToolbarManager>(this.form, "_BarManager").GetBarItem(ToolbarItems.Save).Enabled);
    }

    [Fact]
    public void ScanRefusesWrongLabels()
    {
        Click(this.form, ToolbarItems.New);
        // A scan before a supplier is chosen is refused. Each later bad scan names the rule it
        // breaks: a duplicate in this bill, goods of another supplier, a label not in 维修返厂 status,
        // or a barcode that is not a label.
        Scan(this.form, "L0001");
        Type(Get<SelectControl>(this.form, "bteSupply_No"), "S001");
        Scan(this.form, "L0001");
        Scan(this.form, "L0001");
        Scan(this.form, "L0008");
        Scan(this.form, "L0007");
        Scan(this.form, "XYZ");
        Assert.Equal(new[] { "请选择供应商！", "标签 L0001 已在本单中！", "货号 G003 不是供应商 S001 的货品！", "标签 L0007 的状态是 在库，不是 维修返厂！", "只允许扫描标签，条码 XYZ 不是标签！" }, Messages);
        DataTable goods = (DataTable)Get<DevGridControl>(this.form, "dgGoodsDetail").DataSource;
        // Only the one accepted L0001 stays, as one line and one label.
        Assert.Equal(1, goods.Select().Single()["Quantity"]);
        Assert.Single(Get<LabelViewer>(this.form, "labelViewer1").DataSource.Rows);
        // In new state, only Explain and UnitPrice can be edited in the goods grid.
        Assert.Equal(new[] { "Explain", "UnitPrice" }, Get<DevGridView>(this.form, "gvGoodsDetail").Columns.Where(c => c.OptionsColumn.AllowEdit).Select(c => c.FieldName).OrderBy(f => f));
    }

    [Fact]
    public void LabelInAnotherBillIsRefused()
    {
        string first = NewBill(this.form, "S001", "L0001");
        Click(this.form, ToolbarItems.New);
        Type(Get<SelectControl>(this.form, "bteSupply_No"), "S001");
        Scan(this.form, "L0001");
        // A label already held by a saved bill is refused, and the message names that bill's id.
        Assert.Equal("标签 L0001 已在维修返仓单 " + first + " 中！", Messages.Single());
    }

    [Fact]
    public void TypedGoodsNumberFillsTheRow()
    {
        Click(this.form, ToolbarItems.New);
        Type(Get<SelectControl>(this.form, "bteSupply_No"), "S001");
        DevGridControl grid = Get<DevGridControl>(this.form, "dgGoodsDetail");
        // G003 is refused for supplier S001. G002 then fills in the name, size class and tag price
        // from the goods data.
        TypeCell(grid, "Goods_No", "G003");
        TypeCell(grid, "Goods_No", "G002");
        // 12.345 is stored with two decimals, with the half rounded up to 12.35 rather than to the
        // even 12.34.
        TypeCell(grid, "UnitPrice", "12.345");
        DataRow row = ((DataTable)grid.DataSource).Select().Single();
        Assert.Equal(new object[] { "G002", "女装长裤", "A", 259m, 12.35m }, new[] { row["Goods_No"], row["Goods_Name"], row["Size_Class"], row["DpPrice"], row["UnitPrice"] });
        Assert.Equal("货号 G003 不是供应商 S001 的货品！", Messages.Single());
    }

    [Fact]
    public void QueryFindsBillsAndShowsThem()
    {
        string first = NewBill(this.form, "S001", "L0001", "L0004");
        string second = NewBill(this.form, "S002", "L0008");
        // Ids differ only in their last three digits: the first ten characters are SR and the
        // date, and the day's second bill ends in 002.
        Assert.Equal(first.Substring(0, 10) + "002", second);
        Get<XtraTabControl>(this.form, "xtraTabControl1").SelectedTabPageIndex = 0;
        ScReturnStoreFilter filter = Get<ScReturnStoreFilter>(this.form, "scReturnStoreFilter1");
        Get<TextEdit>(filter, "txtSupply_No").Text = "S001";
        Get<SimpleButton>(this.form, "btnQuery").PerformClick();
        ReportControl list = Get<ReportControl>(this.form, "reportControl1");
        // The supplier filter leaves only the first bill. Its row starts with the unticked Select
        // column, the id, an empty third field and the supplier.
        Assert.Equal(new object[] { false, first, DBNull.Value, "S001" }, list.DataSource.Rows.Cast<DataRow>().Single().ItemArray.Take(4));
        Get<TextEdit>(filter, "txtSupply_No").Text = "";
        Get<SimpleButton>(this.form, "btnQuery").PerformClick();
        list.GridView.FocusedRowHandle = 0;
        // DoEvents lets the focus change run, which loads the focused bill into the edit tab along
        // with its size captions and its maker in the status bar.
        Application.DoEvents();
        Assert.Equal(first, Get<TextEdit>(this.form, "txtReturnID").Text);
        DevGridView sizes = Get<DevGridView>(this.form, "gvSizeDetail");
        Assert.Equal(new[] { "S", "M", "L", "XL" }, sizes.Columns.Where(c => c.Visible && c.FieldName.StartsWith("S")).Select(c => c.Caption));
        Assert.StartsWith("制单人: admin", Get<Bar>(this.form, "barStatus").ItemLinks[0].Caption);
        Get<TextEdit>(filter, "txtSupply_No").Text = "S009";
        Get<SimpleButton>(this.form, "btnQuery").PerformClick();
        // A query that finds no bill clears the editor.
        Assert.Equal("", Get<TextEdit>(this.form, "txtReturnID").Text);
    }
}
