/*
 * Checks what happens to bills after they are made: posting one or many, changing prices and
 * charging, a clerk's rights, loading a collector file, and printing and exporting. Item, Menu and
 * ClickDropDown reach toolbar buttons and their drop-down menus. QueryAndTickAll prepares the list
 * tab for batch actions, and Export captures the file an export writes. A bill that is posted or
 * charged refuses later changes, and the tests confirm this through Messages and the stored rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using Torvoza.Controls;
using Torvoza.Eip;
using Torvoza.Report.Core;
using Xunit;
using static ScReturnStoreTests.Ui;

namespace ScReturnStoreTests;

public class PostPrintExportTests : FormTest
{
    private BarItem Item(ToolbarItems item)
    {
        return Get<ToolbarManager>(this.form, "_BarManager").GetBarItem(item);
    }

    private void ClickDropDown(ToolbarItems item, int index)
    {
        Press(Menu(this.form, item).ItemLinks[index].Item);
    }

    /// <summary>
    /// Drop-down buttons such as Print and Export carry their menu in DropDownControl;
    /// ClickDropDown presses one of its entries by index.
    /// </summary>
    private static PopupMenu Menu(FormScReturnStore form, ToolbarItems item)
    {
        return ((BarButtonItem)Get<ToolbarManager>(form, "_BarManager").GetBarItem(item)).DropDownControl;
    }

    /// <summary>
    /// Batch post and print manage act on ticked list rows, so this switches to list tab 0, runs
    /// the query and ticks every row returned.
    /// </summary>
    private void QueryAndTickAll()
    {
        Get<XtraTabControl>(this.form, "xtraTabControl1").SelectedTabPageIndex = 0;
        Get<SimpleButton>(this.form, "btnQuery").PerformClick();
        foreach (DataRow row in Get<ReportControl>(this.form, "reportControl1").DataSource.Rows)
        {
            row["Select"] = true;
        }
    }

    /// <summary>
    /// The temp path is handed to FileDialog before the click, so the export writes to a fresh
    /// file. The check for 0xEF, the first byte of the UTF-8 byte order mark, shows the file is
    /// written with one.
    /// </summary>
    private static string Export(Action click)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
        FileDialog(path);
        click();
        Pump(() => File.Exists(path));
        Assert.Equal(0xEF, File.ReadAllBytes(path)[0]);
        return File.ReadAllText(path);
    }

    [Fact]
    public void PostMarksTheBillOnce()
    {
        NewBill(this.form, "S001", "L0001");
        // Posting sets Posted and Poster, ticks chkPosted and shows the poster in the third
        // status-bar item.
        Click(this.form, ToolbarItems.Post, "是");
        DataRow main = Table("ScReturnStore").Rows[0];
        Assert.Equal(new object[] { true, "admin" }, new[] { main["Posted"], main["Poster"] });
        Assert.True(Get<CheckEdit>(this.form, "chkPosted").Checked);
        Assert.StartsWith("审核人: admin", Get<Bar>(this.form, "barStatus").ItemLinks[2].Caption);
        // A second post still asks for confirmation and is then refused, as is Modify; only one 审核
        // (post) entry reaches the log.
        Click(this.form, ToolbarItems.Post, "是");
        Click(this.form, ToolbarItems.Modify);
        Assert.Equal(new[] { "是否确认审核？", "是否确认审核？", "单据已审核，不允许操作！", "单据已审核，不允许操作！" }, Messages);
        Assert.Single(Table("OperateLog", "Operate = '审核'").Rows);
    }

    [Fact]
    public void BatchPostSkipsPostedBills()
    {
        NewBill(this.form, "S001", "L0001");
        NewBill(this.form, "S002", "L0008");
        // Posting the current bill first gives the batch one posted bill to skip. The log ends
        // with one post entry per bill, two in all.
        Click(this.form, ToolbarItems.Post, "是");
        this.QueryAndTickAll();
        Click(this.form, ToolbarItems.Post, "是");
        Assert.Equal(new[] { "是否确认审核？", "请确定是否批量审核？", "批量审核成功!" }, Messages);
        Assert.All(Table("ScReturnStore").Rows.Cast<DataRow>(), r => Assert.Equal(true, r["Posted"]));
        Assert.Equal(2, Table("OperateLog", "Operate = '审核'").Rows.Count);
    }

    [Fact]
    public void ChargeModifiesPricesThenCharges()
    {
        NewBill(this.form, "S001", "L0001");
        var localizer = Localizer.Active;
        // The 修改价格 (modify price) choice turns on price editing only. The active Localizer stays
        // the same object, the toolbar allows just Save and Cancel, and UnitPrice is the one
        // editable column.
        Click(this.form, ToolbarItems.Charge, "修改价格");
        Assert.Same(localizer, Localizer.Active);
        Assert.Equal("Save,Cancel", string.Join(",", Enum.GetValues(typeof(ToolbarItems)).Cast<ToolbarItems>().Where(i => this.Item(i).Enabled)));
        DevGridView goods = Get<DevGridView>(this.form, "gvGoodsDetail");
        Assert.Equal(new[] { "UnitPrice" }, goods.Columns.Where(c => c.OptionsColumn.AllowEdit).Select(c => c.FieldName));
        TypeCell(goods.GridControl, "UnitPrice", "55.555");
        Click(this.form, ToolbarItems.Save);
        // 55.555 is stored with two decimals, as 55.56.
        Assert.Equal(55.56m, Table("ScReturnStoreGoods").Rows[0]["UnitPrice"]);
        // 记账 (charge) sets JiZhang. After that, both Modify and another price change are refused,
        // and Save stays disabled.
        Click(this.form, ToolbarItems.Charge, "记账");
        Assert.Equal(true, Table("ScReturnStore").Rows[0]["JiZhang"]);
        Click(this.form, ToolbarItems.Modify);
        Assert.Equal("单据已记账，不允许操作！", Messages.Last());
        Click(this.form, ToolbarItems.Charge, "修改价格");
        Assert.Equal("单据已记账，不允许操作！", Messages.Last());
        Assert.False(this.Item(ToolbarItems.Save).Enabled);
    }

    [Fact]
    public void ClerkCannotPostOrCharge()
    {
        // Start("clerk") opens a second form as another user, who lacks post and charge rights,
        // while the admin form keeps both.
        using (FormScReturnStore clerk = Start("clerk"))
        {
            ToolbarManager bar = Get<ToolbarManager>(clerk, "_BarManager");
            Assert.False(bar.GetBarItem(ToolbarItems.Post).Enabled || bar.GetBarItem(ToolbarItems.Charge).Enabled);
            Assert.True(this.Item(ToolbarItems.Post).Enabled && this.Item(ToolbarItems.Charge).Enabled);
            Click(clerk, ToolbarItems.New);
            // A clerk also does not see the tag price column.
            Assert.False(Get<DevGridView>(clerk, "gvGoodsDetail").Columns["DpPrice"].Visible);
            DataSet ds = Torvoza.Fgs.Agent.ScReturnStore.GetPrintDataByID("");
            // A print row is added by hand. Hiding prices by right clears DpPrice to 0 while
            // UnitPrice stays 80.
            ds.Tables[1].Rows.Add("1", "SR1", "G001", "男装衬衫", "A", 199m, 80m, 1);
            BusinessCommon.HidePriceFieldsValueByRightWhenPrint(ds, new Dictionary<string, List<string>>());
            Assert.Equal(new object[] { 0m, 80m }, new[] { ds.Tables[1].Rows[0]["DpPrice"], ds.Tables[1].Rows[0]["UnitPrice"] });
        }
    }

    [Fact]
    public void CollectorFileIsMerged()
    {
        string file = Path.GetTempFileName();
        // L0002,1 carries a second field, and L0001 appears twice. Loading the same file twice
        // still gives G001 a quantity of 2 and G002 a quantity of 1, three labels in all, so
        // repeats are not counted again. Each load writes one 数据采集 (data collection) log entry.
        File.WriteAllText(file, "L0001\nL0002,1\nL0004\nL0001\n");
        Click(this.form, ToolbarItems.New);
        Type(Get<SelectControl>(this.form, "bteSupply_No"), "S001");
        FileDialog(file);
        Click(this.form, ToolbarItems.Barcode);
        FileDialog(file);
        Click(this.form, ToolbarItems.Barcode);
        DataTable goods = (DataTable)Get<DevGridControl>(this.form, "dgGoodsDetail").DataSource;
        Assert.Equal(new object[] { "G001", 2, 199m, 80.63m, "G002", 1, 259m, 110.33m }, goods.Select("Goods_No <> ''").SelectMany(r => new[] { r["Goods_No"], r["Quantity"], r["DpPrice"], r["UnitPrice"] }));
        Assert.Equal(3, Get<LabelViewer>(this.form, "labelViewer1").DataSource.Rows.Count);
        Assert.Equal(2, Table("OperateLog", "Operate = '数据采集'").Rows.Count);
    }

    [Fact]
    public void CollectorFileWithBadLinesMergesNothing()
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "L0001\nL0007\nL0008\nXYZ\n");
        Click(this.form, ToolbarItems.New);
        // Loading before a supplier is chosen only shows 请选择供应商 (please choose a supplier).
        Click(this.form, ToolbarItems.Barcode);
        Type(Get<SelectControl>(this.form, "bteSupply_No"), "S001");
        FileDialog(file);
        string errors = null;
        // The error dialog lists one row per bad line, with the reason in the third cell. L0001 is
        // valid, yet nothing is merged, because one bad line stops the whole file.
        Dialogs.Enqueue(f =>
        {
            errors = string.Join("|", f.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value));
            f.Close();
        });
        Click(this.form, ToolbarItems.Barcode);
        Assert.Equal("请选择供应商", Messages.Single());
        Assert.Equal("标签状态不是维修返厂|不是供应商 S001 的货品|标签不存在", errors);
        Assert.Empty(((DataTable)Get<DevGridControl>(this.form, "dgGoodsDetail").DataSource).Select("Goods_No <> ''"));
    }

    [Fact]
    public void LabelExportWritesTheLabels()
    {
        NewBill(this.form, "S001", "L0001", "L0002");
        using (FormScReturnStore shell = Start())
        {
            Get<SimpleButton>(shell, "btnQuery").PerformClick();
            // Export menu entry 2 writes the labels of the listed bills as three non-empty lines,
            // one of them for L0002 in 维修返厂 status and the last ending in ,1,199.
            string text = Export(() => Press(Menu(shell, ToolbarItems.Export).ItemLinks[2].Item));
            Assert.Equal(3, text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Length);
            Assert.Contains("L0002,G001,01,,3,维修返厂", text);
            Assert.EndsWith(",1,199\r\n", text);
        }
    }

    [Fact]
    public void PrintPreviewShowsTheBillAndCountsIt()
    {
        // 打印 before any bill: the shell shows the handler's error and goes on.
        Exception error = Record.Exception(() => this.ClickDropDown(ToolbarItems.Print, 0));
        Application.OnThreadException(error);
        Assert.Equal(error.Message, Messages.Single());
        NewBill(this.form, "S001", "L0001");
        Form shown = null;
        Dialogs.Enqueue(f =>
        {
            shown = f;
            f.Close();
        });
        // With a bill open, print entry 0 shows a PrintPreviewDialog, which the callback catches
        // and closes, and it raises PrintCount to 1.
        this.ClickDropDown(ToolbarItems.Print, 0);
        Assert.IsType<PrintPreviewDialog>(shown);
        Assert.Equal(1, Table("ScReturnStore").Rows[0]["PrintCount"]);
    }

    [Fact]
    public void PrintManageListsLayoutsInNormalState()
    {
        NewBill(this.form, "S001", "L0001");
        // Print manage, entry 1, is disabled while the just-saved bill is shown. After a query on
        // the list tab, it opens a dialog that lists the layout files, here ScReturnStore.repx.
        Assert.False(Menu(this.form, ToolbarItems.Print).ItemLinks[1].Item.Enabled);
        this.QueryAndTickAll();
        string layouts = null;
        Dialogs.Enqueue(f =>
        {
            layouts = string.Join("|", f.Controls.OfType<ListBox>().Single().Items.Cast<string>());
            f.Close();
        });
        this.ClickDropDown(ToolbarItems.Print, 1);
        Assert.Equal("ScReturnStore.repx", layouts);
        // Opening the manager adds no entries to the print menu.
        Assert.Equal(2, Menu(this.form, ToolbarItems.Print).ItemLinks.Count);
    }

    [Fact]
    public void ExportWritesTheBillAcrossAndDown()
    {
        NewBill(this.form, "S001", "L0001", "L0002");
        // Entry 0 writes one row per colour with sizes S to XL as columns. The Export button
        // itself writes one row per size with its quantity, here M 1 and L 1.
        string across = Export(() => this.ClickDropDown(ToolbarItems.Export, 0));
        string down = Export(() => Press(this.Item(ToolbarItems.Export)));
        Assert.Contains("货号,货品名称,颜色编号,颜色,内长,S,M,L,XL,数量\r\nG001,男装衬衫,01,黑色,,0,1,1,0,2", across);
        Assert.Contains("G001,男装衬衫,01,黑色,,M,1\r\nG001,男装衬衫,01,黑色,,L,1", down);
    }
}
