using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Regent;
using Regent.Common;
using Torvoza.Common;
using Torvoza.Controls;

namespace Torvoza.Eip;

public static class EipConstant
{
    public const string GoodsLabelStatus_ScBackFactory = "维修返厂";
}

public class GoodsIntegrateInputer : XtraUserControl
{
    public BarcodeScan barcodeScan1 = new BarcodeScan { Dock = DockStyle.Fill };

    public GoodsIntegrateInputer()
    {
        this.Controls.Add(this.barcodeScan1);
    }

    public bool FindFromServerOfLocalNoHave { get; set; }

    public bool UseBoxScan { get; set; }

    public void SetControlStatus(bool edit)
    {
        this.barcodeScan1.Enabled = edit;
    }

    public void SwitchInput(KeyEventArgs e)
    {
        // F2 moves input to the barcode box.
        if (e.KeyCode == Keys.F2)
        {
            this.barcodeScan1.FocusBarcode();
        }
    }
}

public class BarcodeScan : XtraUserControl
{
    public enum ScanEnum
    {
        ByNeatcode,
        BySize
    }

    private readonly TextEdit _TxtBarcode = new TextEdit { Location = new Point(40, 5), Width = 200 };
    /// <summary>
    /// Quantity defaults to 1 per scan.
    /// </summary>
    private readonly TextEdit _TxtQuantity = new TextEdit { Location = new Point(290, 5), Width = 60, EditValue = "1" };
    private readonly Label _LblCount = new Label { Location = new Point(370, 8), AutoSize = true };
    /// <summary>
    /// Running total of quantities accepted, not the number of scans.
    /// </summary>
    private int _Count = 0;

    public BarcodeScan()
    {
        this.Controls.Add(new Label { Text = "条码", Location = new Point(5, 8), AutoSize = true });
        this.Controls.Add(this._TxtBarcode);
        this.Controls.Add(new Label { Text = "数量", Location = new Point(255, 8), AutoSize = true });
        this.Controls.Add(this._TxtQuantity);
        this.Controls.Add(this._LblCount);
        this._TxtBarcode.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) this.Scan(); };
    }

    public event EventHandler<EventArgs> ScanCompleted;

    public bool OnlyBarcodeScan { get; set; }

    public bool OnlyLabelScan { get; set; }

    public bool ForceCheckLabelStatus { get; set; }

    public bool ShowCheckLabelStatusMsg { get; set; } = true;

    public string ScanLabelStatus { get; set; }

    public ScanEnum ScanType { get; set; }

    public bool IsByNeatCodeScan
    {
        get { return this.ScanType == ScanEnum.ByNeatcode; }
    }

    public bool IsLabelScan { get; private set; }

    public string Barcode { get; private set; }

    public int Quantity { get; private set; }

    public DataRow Row { get; private set; }

    public DataTable DtLable { get; private set; }

    public bool IsLableScanMode()
    {
        return this.OnlyLabelScan;
    }

    /// <summary>
    /// Row is set only by a successful Scan; before that it is null.
    /// </summary>
    public string GetScanGoodsNo()
    {
        return ConvertService.ConvertToString(this.Row["Goods_No"]);
    }

    public decimal GetScanGoodsDpPrice()
    {
        return ConvertService.ConvertToDecimal(this.Row["DpPrice"]);
    }

    public void FocusBarcode()
    {
        this._TxtBarcode.Focus();
        this._TxtBarcode.SelectAll();
    }

    // 按标签条码取标签及其货品、颜色、尺码资料（数量为 quantity）
    public static DataTable GetLabelData(string barcode, int quantity)
    {
        RegentServer server = new RegentServer();
        DataTable table = server.Select("GoodsLabel", "Barcode = '" + barcode.Replace("'", "''") + "'");
        // The columns are added even when nothing is found, so callers always see the same schema.
        foreach (string column in new[] { "Goods_Name", "Size_Class", "Supply_No", "Item", "Color", "Size" })
        {
            table.Columns.Add(column);
        }
        table.Columns.Add("DpPrice", typeof(decimal));
        table.Columns.Add("Quantity", typeof(int));
        foreach (DataRow row in table.Rows)
        {
            DataTable goods = server.Select("Goods", "Goods_No = '" + row["Goods_No"] + "'");
            if (goods.Rows.Count > 0)
            {
                GenericCommon.CopyDataRow(row, goods.Rows[0]);
            }
            DataTable color = server.Select("Color", "ColorID = '" + row["ColorID"] + "'");
            row["Color"] = color.Rows.Count > 0 ? color.Rows[0]["Color"] : "";
            // A label whose goods are missing has no Size_Class, so its Size is "".
            DataTable size = server.Select("Sizes", "Size_Class = '" + row["Size_Class"] + "' AND SizeIndex = " + ConvertService.ConvertToInt(row["SizeIndex"]));
            row["Size"] = size.Rows.Count > 0 ? size.Rows[0]["Size"] : "";
            row["Quantity"] = quantity;
        }
        return table;
    }

    public void Scan()
    {
        this.Barcode = this._TxtBarcode.Text.Trim();
        this.Quantity = ConvertService.ConvertToInt(this._TxtQuantity.Text);
        // An empty barcode or a zero quantity is ignored with no message.
        if (this.Barcode == "" || this.Quantity == 0)
        {
            return;
        }
        DataTable labels = GetLabelData(this.Barcode, this.Quantity);
        if (labels.Rows.Count == 0)
        {
            XtraMessageBox.Show(this.OnlyLabelScan ? "只允许扫描标签，条码 " + this.Barcode + " 不是标签！" : "条码 " + this.Barcode + " 不存在！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            this.FocusBarcode();
            return;
        }
        string status = ConvertService.ConvertToString(labels.Rows[0]["Status"]);
        // Only the first label row is checked and used.
        if (this.ForceCheckLabelStatus && status != this.ScanLabelStatus)
        {
            if (this.ShowCheckLabelStatusMsg)
            {
                XtraMessageBox.Show("标签 " + this.Barcode + " 的状态是 " + status + "，不是 " + this.ScanLabelStatus + "！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            this.FocusBarcode();
            return;
        }
        this.IsLabelScan = true;
        this.Row = labels.Rows[0];
        this.DtLable = labels;
        // A ScanCompleted handler may set Cancel. The total then stays the same and the barcode is
        // kept in the box for correction.
        CommonCustomerEventArgs args = new CommonCustomerEventArgs();
        this.ScanCompleted?.Invoke(this, args);
        if (!args.Cancel)
        {
            this._Count += this.Quantity;
            this._LblCount.Text = "已扫描: " + this._Count;
            this._TxtBarcode.Text = "";
        }
        this.FocusBarcode();
    }
}
