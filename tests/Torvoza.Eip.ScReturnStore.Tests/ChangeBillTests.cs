using System;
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

public class ChangeBillTests
{
    private static DataTable Goods(FormScReturnStore form)
    {
        return (DataTable)Get<DevGridControl>(form, "dgGoodsDetail").DataSource;
    }

    [Fact]
    public void ModifyStoresTheChange()
    {
        using (FormScReturnStore form = Open())
        {
            string id = NewBill(form, "S001", "L0001", "L0004");
            Click(form, ToolbarItems.Modify);
            Get<TextEdit>(form, "txtManual_ID").Text = "M9";
            Scan(form, "L0002");
            Click(form, ToolbarItems.Save);
            DataRow main = Table("ScReturnStore").Rows[0];
            Assert.Equal(new object[] { id, "M9", "admin" }, new[] { main["ReturnID"], main["Manual_ID"], main["Modifier"] });
            Assert.Equal(2, Table("ScReturnStoreGoods", "Goods_No = 'G001'").Rows[0]["Quantity"]);
            Assert.Equal(3, Table("GoodsLabel", "BillID = '" + id + "'").Rows.Count);
            Assert.Single(Get<ReportControl>(form, "reportControl1").DataSource.Rows);
        }
    }

    [Fact]
    public void CancelRestoresTheSavedBill()
    {
        using (FormScReturnStore form = Open())
        {
            NewBill(form, "S001", "L0001");
            Click(form, ToolbarItems.Modify);
            Get<TextEdit>(form, "txtManual_ID").Text = "M9";
            Scan(form, "L0002");
            Click(form, ToolbarItems.Cancel, "是");
            Assert.Equal("数据未保存，是否撤消？", Messages.Single());
            Assert.Equal("", Get<TextEdit>(form, "txtManual_ID").Text);
            Assert.Equal(1, Goods(form).Rows[0]["Quantity"]);
            Assert.Equal(FormBill.EditStatus.Normal, form.CurrentEditStatus);
        }
    }

    [Fact]
    public void DeleteRemovesTheBillAndFreesItsLabels()
    {
        using (FormScReturnStore form = Open())
        {
            NewBill(form, "S001", "L0001");
            Click(form, ToolbarItems.Delete, "是");
            Assert.Equal("请确认是否删除？", Messages.Single());
            Assert.Empty(Table("ScReturnStore").Rows);
            Assert.Empty(Table("ScReturnStoreDetail").Rows);
            Assert.Empty(Table("GoodsLabel", "BillID <> ''").Rows);
            Assert.Empty(Get<ReportControl>(form, "reportControl1").DataSource.Rows);
        }
    }

    [Fact]
    public void BatchDeleteKeepsPostedBills()
    {
        using (FormScReturnStore form = Open())
        {
            NewBill(form, "S001", "L0001");
            NewBill(form, "S001", "L0002");
            string posted = NewBill(form, "S002", "L0008");
            Click(form, ToolbarItems.Post, "是");
            Get<XtraTabControl>(form, "xtraTabControl1").SelectedTabPageIndex = 0;
            Get<SimpleButton>(form, "btnQuery").PerformClick();
            foreach (DataRow row in Get<ReportControl>(form, "reportControl1").DataSource.Rows)
            {
                row["Select"] = true;
            }
            Click(form, ToolbarItems.Delete, "是");
            Assert.Equal(new[] { "是否确认审核？", "请确认是否批量删除？", "批量删除成功!" }, Messages);
            Assert.Equal(posted, Table("ScReturnStore").Rows.Cast<DataRow>().Single()["ReturnID"]);
            Assert.Single(Get<ReportControl>(form, "reportControl1").DataSource.Rows);
        }
    }

    [Fact]
    public void LabelPageShowsAndTakesOutLabels()
    {
        using (FormScReturnStore form = Open())
        {
            NewBill(form, "S001", "L0001", "L0002");
            LabelViewer viewer = Get<LabelViewer>(form, "labelViewer1");
            Get<XtraTabControl>(form, "xtraTabControl2").SelectedTabPageIndex = 1;
            Assert.Equal(2, viewer.DataSource.Rows.Count);
            Click(form, ToolbarItems.Modify);
            viewer.gridView1.FocusedRowHandle = 0;
            Key(viewer.gridView1.GridControl, Keys.Delete);
            Assert.Single(viewer.DataSource.Rows);
            Assert.Equal(1, Goods(form).Rows[0]["Quantity"]);
            Click(form, ToolbarItems.Save);
            Assert.Single(Table("GoodsLabel", "BillID <> ''").Rows);
        }
    }

    [Fact]
    public void HostOpensTheNamedBill()
    {
        string id;
        using (FormScReturnStore form = Open())
        {
            id = NewBill(form, "S001", "L0001");
        }
        using (FormScReturnStore form = Start("admin", id))
        {
            Assert.Equal(1, Get<XtraTabControl>(form, "xtraTabControl1").SelectedTabPageIndex);
            Assert.Equal(id, Get<TextEdit>(form, "txtReturnID").Text);
            Assert.Equal("S001", Get<SelectControl>(form, "bteSupply_No").Value);
        }
    }

    [Fact]
    public void QuantityDoubleClickShowsSizesReadOnly()
    {
        using (FormScReturnStore form = Open())
        {
            NewBill(form, "S001", "L0001", "L0002");
            string seen = null;
            Dialogs.Enqueue(f =>
            {
                DevGridView view = ((SizeDetailForm)f).View;
                seen = view.OptionsBehavior.Editable + " " + view.Columns["S2"].Caption + " " + view.RowCount;
                f.Close();
            });
            DevGridView goods = Get<DevGridView>(form, "gvGoodsDetail");
            goods.FocusedColumn = goods.Columns["Quantity"];
            Call(goods.GridControl, typeof(DataGridView), "OnCellDoubleClick", new DataGridViewCellEventArgs(0, 0));
            Assert.Equal("False M 1", seen);
        }
    }

    [Fact]
    public void KeysHideAndShowParts()
    {
        using (FormScReturnStore form = Open())
        {
            Click(form, ToolbarItems.New);
            Key(form, Keys.F8);
            Assert.Equal(SplitPanelVisibility.Panel1, Get<SplitContainerControl>(form, "splitContainerControl1").PanelVisibility);
            Key(form, Keys.F7);
            Assert.False(Get<GoodsIntegrateInputer>(form, "goodsIntegrateInputer1").Visible);
            Key(form, Keys.F7);
            Key(form, Keys.F2);
            Assert.True(Get<TextEdit>(Get<GoodsIntegrateInputer>(form, "goodsIntegrateInputer1").barcodeScan1, "_TxtBarcode").Focused);
        }
    }

    [Fact]
    public void SavedGridLayoutIsRestored()
    {
        using (FormScReturnStore form = Open())
        {
            NewBill(form, "S001", "L0001");
            Get<DevGridView>(form, "gvGoodsDetail").Columns["Item"].Visible = false;
            Get<DevExpress.XtraBars.PopupMenu>(form, "popupMenuContext").ItemLinks[0].Item.PerformClick();
            Assert.Equal(3, Table("GridPropertis").Rows.Count);
            Assert.Contains("Item\tFalse", Table("GridPropertis", "GridName = 'gvGoodsDetail'").Rows[0]["Layout"].ToString());
        }
        using (FormScReturnStore form = Start())
        {
            Click(form, ToolbarItems.New);
            Assert.False(Get<DevGridView>(form, "gvGoodsDetail").Columns["Item"].Visible);
        }
    }

    [Fact]
    public void SupplierLinkShowsTheSupplier()
    {
        using (FormScReturnStore form = Open())
        {
            NewBill(form, "S001", "L0001");
            Form shown = null;
            Dialogs.Enqueue(f =>
            {
                shown = f;
                f.Close();
            });
            Call(Get<LinkLabel>(form, "linkLabel1"), typeof(LinkLabel), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(null));
            Assert.Equal("供应商资料", shown.Text);
        }
    }

    [Fact]
    public void ActionsAreLoggedAndClosingDropsTheList()
    {
        FormScReturnStore form = Open();
        string id = NewBill(form, "S001", "L0001");
        Click(form, ToolbarItems.Modify);
        Click(form, ToolbarItems.Save);
        Assert.Equal(new[] { "保存", "修改", "保存" }, Table("OperateLog", "BillID = '" + id + "'").AsEnumerable().Select(r => r["Operate"]));
        form.Close();
        Assert.Null(form.DataSource);
    }
}
