/*
 * Shows and maintains the goods labels (barcodes) in a bill and keeps the bill's goods and size
 * quantities in step with them. While LabelViewer holds no table, it raises GetGoodsLabelData on
 * becoming visible and before each lookup so a handler can supply DataSource. Merged labels are
 * added once and removed when their quantity is negative. BusinessControlComm takes the label
 * quantity back off goods and size rows for repeated scans, unmatched removals and Delete-key
 * removals. It also adds the label tab, copies labels into the bill's data set, opens the size
 * editor and shows goods pictures.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using Regent;
using Regent.Common;
using Torvoza.Common;
using Torvoza.Controls;
using Torvoza.Core;

namespace Torvoza.Eip;

public class LabelViewer : XtraUserControl
{
    public DevGridView gridView1 = new DevGridView();
    private readonly DevGridControl _Grid = new DevGridControl { Dock = DockStyle.Fill };

    public LabelViewer()
    {
        this.gridView1.OptionsBehavior.Editable = false;
        this._Grid.MainView = this.gridView1;
        this.Controls.Add(this._Grid);
        // Each time the control becomes visible it asks for data, but only while no table is
        // loaded.
        this.VisibleChanged += (s, e) => { if (this.Visible) this.LoadData(); };
    }

    public event EventHandler<CommonCustomerEventArgs> GetGoodsLabelData;

    public bool IsInit { get; private set; }

    public Dictionary<string, string> AppendFieldList { get; set; }

    public DataTable DataSource
    {
        get { return this._Grid.DataSource as DataTable; }
        set
        {
            // IsInit follows whether a table is set, so Reset lets the next LoadData ask the host
            // again.
            this.IsInit = value != null;
            if (value != null)
            {
                foreach (KeyValuePair<string, string> pair in this.AppendFieldList ?? new Dictionary<string, string>())
                {
                    if (!value.Columns.Contains(pair.Key))
                    {
                        // Each extra field missing from the table is added as a decimal column. It
                        // is filled row by row from the first row of that barcode's label data,
                        // and a column that already exists is left untouched.
                        value.Columns.Add(pair.Key, typeof(decimal));
                        foreach (DataRow row in value.Rows)
                        {
                            row[pair.Key] = BarcodeScan.GetLabelData(ConvertService.ConvertToString(row["Barcode"]), 1).Rows[0][pair.Key];
                        }
                    }
                }
            }
            this._Grid.DataSource = value;
            // The extra fields keep their AppendFieldList captions, the fixed label columns get
            // Chinese captions, and every other grid column is hidden.
            LanguageManager.GridViewSetCaption(this.gridView1, "", new Dictionary<string, string>(this.AppendFieldList ?? new Dictionary<string, string>())
            {
                { "Barcode", "标签条码" }, { "Goods_No", "货号" }, { "Goods_Name", "货品名称" }, { "ColorID", "颜色编号" }, { "Color", "颜色" }, { "Long", "内长" }, { "Size", "尺码" }, { "Status", "状态" }
            }, true);
        }
    }

    public void Reset()
    {
        this.DataSource = null;
    }

    private void LoadData()
    {
        if (!this.IsInit)
        {
            this.GetGoodsLabelData?.Invoke(this, new CommonCustomerEventArgs());
        }
    }

    private DataRow FindLabel(string barcode)
    {
        // Loads data first, so the first search can trigger GetGoodsLabelData.
        this.LoadData();
        return this.DataSource == null ? null : this.DataSource.Select("Barcode = '" + barcode.Replace("'", "''") + "'").FirstOrDefault();
    }

    // 扫描的标签并入（数量为负时移出）
    public void MergeDataSource(DataTable labels)
    {
        this.LoadData();
        if (!this.IsInit)
        {
            // If the host supplied nothing, an empty copy of the incoming schema becomes the
            // table, which also marks the viewer as initialised.
            this.DataSource = labels.Clone();
        }
        // Merging an empty clone only adds the columns the incoming labels have and the table
        // lacks. No rows are merged here.
        this.DataSource.Merge(labels.Clone(), false, MissingSchemaAction.Add);
        foreach (DataRow label in labels.Rows)
        {
            DataRow row = this.FindLabel(ConvertService.ConvertToString(label["Barcode"]));
            // A negative quantity drops a listed label and is ignored for an unlisted one. Any
            // other quantity imports a new barcode and leaves a listed one as it is, so a barcode
            // never appears twice.
            if (ConvertService.ConvertToInt(label["Quantity"]) < 0)
            {
                if (row != null)
                {
                    this.DataSource.Rows.Remove(row);
                }
            }
            else if (row == null)
            {
                this.DataSource.ImportRow(label);
            }
        }
    }

    // 逐个并入采集的标签；已在单中（或数量为负而不在单中）的标签，其数量从货品及尺码中减回
    public void MergeDataSource(DataSet ds, DataTable goods, DataTable sizes, string goodsIDField)
    {
        foreach (DataRow label in ds.Tables["GoodsLabel"].Rows)
        {
            // Worked cases: a label with quantity 1 that is already listed is a repeated scan, so
            // 1 is taken back off its goods and size rows. A label with quantity -1 that is not
            // listed subtracts -1, which adds 1 back because there is nothing to remove. New
            // positive labels and removals of listed labels leave the quantities alone.
            if ((this.FindLabel(ConvertService.ConvertToString(label["Barcode"])) != null) == ConvertService.ConvertToInt(label["Quantity"]) > 0)
            {
                BusinessControlComm.SubtractLabelQuantity(label, goods, sizes, goodsIDField);
            }
            // Each label goes in as its own one-row table, so later rows in the same batch see the
            // earlier ones when repeats are checked.
            this.MergeDataSource(new[] { label }.CopyToDataTable());
        }
    }

    // 把该货品的标签关联到货品明细行
    public void AddRowsFromGoodsDetail(DataRow goodsRow, DataTable goods, DataTable sizes, string goodsIDField, bool isNew)
    {
        if (goodsRow == null || this.DataSource == null)
        {
            return;
        }
        if (!this.DataSource.Columns.Contains(goodsIDField))
        {
            // The ID column is added as a string column the first time it is needed.
            this.DataSource.Columns.Add(goodsIDField);
        }
        // Every label with the same goods number gets the goods row's ID, whatever its color or
        // size.
        foreach (DataRow row in this.DataSource.Select("Goods_No = '" + goodsRow["Goods_No"] + "'"))
        {
            row[goodsIDField] = goodsRow[goodsIDField];
        }
    }

    public void UpdateAppendFields(DataRow goodsRow)
    {
        if (goodsRow == null || this.DataSource == null || this.AppendFieldList == null)
        {
            return;
        }
        foreach (DataRow row in this.DataSource.Select("Goods_No = '" + goodsRow["Goods_No"] + "'"))
        {
            foreach (string field in this.AppendFieldList.Keys)
            {
                // goodsRow must carry every appended field as a column. Its values overwrite the
                // ones loaded from label data.
                row[field] = goodsRow[field];
            }
        }
    }

    public bool IsHaveLabelRow()
    {
        return this.DataSource != null && this.DataSource.Rows.Count > 0;
    }

    public bool IsLabelExist(string barcode, string billType, string billID)
    {
        if (this.FindLabel(barcode) != null)
        {
            XtraMessageBox.Show("标签 " + barcode + " 已在本单中！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }
        // The first BillID recorded for the barcode decides the outcome. A BillID from another
        // bill blocks the scan, while an empty BillID or this bill's ID allows it.
        string owner = ConvertService.ConvertToString(BarcodeScan.GetLabelData(barcode, 1).AsEnumerable().Select(r => r["BillID"]).FirstOrDefault());
        if (owner != "" && owner != billID)
        {
            XtraMessageBox.Show("标签 " + barcode + " 已在" + billType + " " + owner + " 中！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }
        return false;
    }

    public bool IsLabelCanNegative(string barcode, string billType, string billID)
    {
        // A negative scan is allowed only for a label already in this bill.
        if (this.FindLabel(barcode) == null)
        {
            XtraMessageBox.Show("标签 " + barcode + " 不在本" + billType + "中！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }
        return true;
    }
}

public class BusinessControlComm
{
    private static Form _PictureForm;

    public static bool IsShowPicture { get; set; }

    public event EventHandler<CommonCustomerEventArgs> OpenSizeDetailFormEvent;

    public static LabelViewer InitLabelViewerControl(Form form)
    {
        // Nothing is built unless the option UseGoodsLabel is "1". In that case callers get null,
        // which BillSetGoodsLabel accepts.
        if (CacheManager.GetOption("UseGoodsLabel") != "1")
        {
            return null;
        }
        // The form must contain a tab control named xtraTabControl2 somewhere in its control tree;
        // otherwise indexing the empty result throws.
        XtraTabControl tab = (XtraTabControl)form.Controls.Find("xtraTabControl2", true)[0];
        XtraTabPage page = new XtraTabPage { Name = "xtraTabPageLableViewer", Text = "标签" };
        LabelViewer viewer = new LabelViewer { Dock = DockStyle.Fill };
        page.Controls.Add(viewer);
        tab.TabPages.Add(page);
        return viewer;
    }

    public static void BillSetGoodsLabel(DataSet ds, LabelViewer viewer)
    {
        // Any existing GoodsLabel table is removed first, so a null or uninitialised viewer leaves
        // the data set without one.
        if (ds.Tables.Contains("GoodsLabel"))
        {
            ds.Tables.Remove("GoodsLabel");
        }
        if (viewer != null && viewer.IsInit)
        {
            // A copy is added because a table can belong to only one DataSet, and the grid keeps
            // the original.
            DataTable labels = viewer.DataSource.Copy();
            labels.TableName = "GoodsLabel";
            ds.Tables.Add(labels);
        }
    }

    // 标签上按 Delete：移出标签，货品及尺码数量减少
    public static void DeleteRowsFromGoodsDetail(KeyEventArgs e, DataTable goods, DataTable sizes, string goodsIDField, LabelViewer viewer)
    {
        FormBill form = viewer.FindForm() as FormBill;
        DataRow label = viewer.gridView1.GetFocusedDataRow();
        // Acts only on the Delete key with a focused label, inside a FormBill whose status is not
        // Normal.
        if (e.KeyCode != Keys.Delete || label == null || form == null || form.CurrentEditStatus == FormBill.EditStatus.Normal)
        {
            return;
        }
        SubtractLabelQuantity(label, goods, sizes, goodsIDField);
        viewer.DataSource.Rows.Remove(label);
        // Marks the key as handled after the row has been removed here.
        e.Handled = true;
    }

    internal static void SubtractLabelQuantity(DataRow label, DataTable goods, DataTable sizes, string goodsIDField)
    {
        int quantity = ConvertService.ConvertToInt(label["Quantity"]);
        // Only the first goods row with the label's Goods_No is adjusted. If there is no such row,
        // nothing changes.
        DataRow goodsRow = goods.Select("Goods_No = '" + label["Goods_No"] + "'").FirstOrDefault();
        if (goodsRow != null)
        {
            goodsRow["Quantity"] = ConvertService.ConvertToInt(goodsRow["Quantity"]) - quantity;
            // The size row must match the goods ID, color and length, with a null Long compared as
            // ''. For example, a label of quantity 2 at SizeIndex 3 lowers S3 by 2, the size row's
            // Quantity by 2 and the goods Quantity by 2.
            DataRow sizeRow = sizes.Select(goodsIDField + " = '" + goodsRow[goodsIDField] + "' AND ColorID = '" + label["ColorID"] + "' AND ISNULL(Long, '') = '" + label["Long"] + "'").FirstOrDefault();
            if (sizeRow != null)
            {
                string column = "S" + ConvertService.ConvertToInt(label["SizeIndex"]);
                sizeRow[column] = ConvertService.ConvertToInt(sizeRow[column]) - quantity;
                sizeRow["Quantity"] = ConvertService.ConvertToInt(sizeRow["Quantity"]) - quantity;
            }
        }
    }

    public bool OpenSizeDetailForm(GridView goodsView, GridView sizeView, DataTable sizes, FormBill.EditStatus status, string goodsIDField)
    {
        DataRow goodsRow = goodsView.GetFocusedDataRow();
        if (goodsRow == null)
        {
            return false;
        }
        Dictionary<string, string> captions = new Dictionary<string, string> { { "ColorID", "颜色编号" }, { "Color", "颜色" }, { "Long", "内长" }, { "Quantity", "数量" } };
        foreach (DataRow size in new RegentServer().Select("Sizes", "Size_Class = '" + goodsRow["Size_Class"] + "'").Rows)
        {
            captions["S" + size["SizeIndex"]] = ConvertService.ConvertToString(size["Size"]);
        }
        // The editor sees only this goods row's size rows through a DataView, so its edits go
        // straight into the shared sizes table.
        using (SizeDetailForm form = new SizeDetailForm(new DataView(sizes, goodsIDField + " = '" + goodsRow[goodsIDField] + "'", "", DataViewRowState.CurrentRows), captions))
        {
            form.ViewState = status == FormBill.EditStatus.Normal ? ViewState.Normal : ViewState.Edit;
            // Handlers receive the form before it is shown and can change it. The method returns
            // true only when the form closes with OK.
            this.OpenSizeDetailFormEvent?.Invoke(this, new CommonCustomerEventArgs { Value = form });
            return form.ShowDialog() == DialogResult.OK;
        }
    }

    // 显示货品图片（Pictures/货号.*），没有图片时显示货号
    public static void ShowPicture(bool show, GridView view)
    {
        // The window is hidden rather than closed, so the same window can be reused.
        if (!show || !IsShowPicture)
        {
            if (_PictureForm != null)
            {
                _PictureForm.Hide();
            }
            return;
        }
        // One shared window is created on first use, and again after it has been disposed. The
        // PictureBox is added first so it fills the space the top label leaves, and Controls[0]
        // and Controls[1] rely on this order.
        if (_PictureForm == null || _PictureForm.IsDisposed)
        {
            _PictureForm = new Form { Text = "货品图片", Size = new Size(240, 240), TopMost = true, ShowInTaskbar = false, FormBorderStyle = FormBorderStyle.SizableToolWindow };
            _PictureForm.Controls.Add(new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom });
            _PictureForm.Controls.Add(new Label { Dock = DockStyle.Top, TextAlign = ContentAlignment.MiddleCenter });
        }
        string goodsNo = ConvertService.ConvertToString(view.GetFocusedRowCellValue("Goods_No"));
        string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pictures");
        // Uses the first file named after the goods number, with any extension. An empty goods
        // number or a missing Pictures folder gives no image.
        string file = goodsNo == "" || !Directory.Exists(folder) ? null : Directory.GetFiles(folder, goodsNo + ".*").FirstOrDefault();
        PictureBox picture = (PictureBox)_PictureForm.Controls[0];
        if (picture.Image != null)
        {
            // The old image is disposed before it is replaced, which releases the file that
            // Image.FromFile holds open.
            picture.Image.Dispose();
        }
        picture.Image = file == null ? null : Image.FromFile(file);
        _PictureForm.Controls[1].Text = goodsNo;
        _PictureForm.Show();
    }
}
