/*
 * Provides helpers shared by bill screens. Checks show a message box and return a flag, grid
 * helpers focus, filter and lock columns, and barcode and collector-file entry fills a goods table
 * and its size table. Goods and size rows are linked by a caller-named goods id field. Size rows
 * hold quantities in S1..Sn columns, where n is a SizeIndex from Sizes for the goods' Size_Class.
 * Most lookups use a new RegentServer with values wrapped by Quote. The instance event lets a form
 * act after a goods number passes validation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Regent;
using Regent.Common;
using Torvoza.Common;
using Torvoza.Controls;
using Torvoza.Core;
using Torvoza.Eip.BillExchange;

namespace Torvoza.Eip;

public class BusinessCommon
{
    public event EventHandler<CommonCustomerEventArgs> BillGoodsNoValidatingEditorEvent;

    /// <summary>
    /// Converts the value to a string, doubles single quotes and wraps it in quotes, so ab'c
    /// becomes 'ab''c'.
    /// </summary>
    private static string Quote(object value)
    {
        return "'" + ConvertService.ConvertToString(value).Replace("'", "''") + "'";
    }

    #region 列表、检查、格式

    /// <summary>
    /// Returns every Supplier row, whatever arguments are passed.
    /// </summary>
    public static DataTable GetSupplierList(string userID, bool isAll, object filter)
    {
        return new RegentServer().Select("Supplier", "");
    }

    /// <summary>
    /// Configures the picker to match on Supply_No and show Supply_Abv.
    /// </summary>
    public static void InitSelectSupplier(string userID, bool isAll, object filter, SelectControl control, DataTable data)
    {
        control.ValueMember = "Supply_No";
        control.DisplayMember = "Supply_Abv";
        control.DataSource = data;
    }

    public static void ShowMessage(string text, string caption)
    {
        // An empty caption falls back to the generic prompt title.
        XtraMessageBox.Show(text, caption == "" ? "提示" : caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static string GetExceptionMessage(string message)
    {
        // Keeps only the first line of the message, trimmed.
        return message.Split('\n')[0].Trim();
    }

    // 单据不存在、已记账或已审核时提示并返回 false（记账修改时不检查审核）
    public static bool BillCheckIsPosed(string table, string idField, string id, bool isJzModify)
    {
        DataTable data = new RegentServer().Select(table, idField + " = " + Quote(id));
        // Checks run in order: missing bill, then JiZhang, then Posted. true.Equals treats DBNull
        // as not set.
        string message = data.Rows.Count == 0 ? "单据不存在！" : true.Equals(data.Rows[0]["JiZhang"]) ? "单据已记账，不允许操作！" : !isJzModify && true.Equals(data.Rows[0]["Posted"]) ? "单据已审核，不允许操作！" : "";
        if (message != "")
        {
            ShowMessage(message, "");
        }
        return message == "";
    }

    public static bool CheckBillDateOverNow(DateTime date)
    {
        // Returns true when the date part is after the server's today, so true means the date is
        // rejected.
        bool over = date.Date > new RegentServer().GetServerDateTime().Date;
        if (over)
        {
            ShowMessage("单据日期不能大于当前日期！", "");
        }
        return over;
    }

    public static bool CheckBillDateStockDate(DateTime date, string supplyNo)
    {
        DataTable supplier = new RegentServer().Select("Supplier", "Supply_No = " + Quote(supplyNo));
        // Returns true when allowed: an unknown supplier, no StockDate, or a date on or after
        // StockDate.
        return supplier.Rows.Count == 0 || supplier.Rows[0]["StockDate"] == DBNull.Value || date.Date >= ((DateTime)supplier.Rows[0]["StockDate"]).Date;
    }

    // 删除没有货号或数量的货品行，没有货品行时返回 true
    public static bool BillCheckEmptyRows(DataTable goods, DataTable sizes, string goodsIDField, int maxSizeCount)
    {
        // Size rows of each empty goods line are deleted with it.
        foreach (DataRow row in goods.Select("ISNULL(Goods_No, '') = '' OR ISNULL(Quantity, 0) = 0"))
        {
            foreach (DataRow size in sizes.Select(goodsIDField + " = " + Quote(row[goodsIDField])))
            {
                size.Delete();
            }
            row.Delete();
        }
        // Select() skips deleted rows, so this counts only the goods lines that remain.
        return goods.Select().Length == 0;
    }

    /// <summary>
    /// Returns the goods row, or null after showing why: an unknown number or a different supplier.
    /// </summary>
    private static DataRow CheckGoodsSupplier(string goodsNo, string supplyNo)
    {
        DataTable goods = new RegentServer().Select("Goods", "Goods_No = " + Quote(goodsNo));
        string message = goods.Rows.Count == 0 ? "货号 " + goodsNo + " 不存在！" : ConvertService.ConvertToString(goods.Rows[0]["Supply_No"]) != supplyNo ? "货号 " + goodsNo + " 不是供应商 " + supplyNo + " 的货品！" : "";
        if (message != "")
        {
            ShowMessage(message, "");
            return null;
        }
        return goods.Rows[0];
    }

    public static bool BillCheckGoodsSuppier(string goodsNo, string supplyNo, GridView view)
    {
        return CheckGoodsSupplier(goodsNo, supplyNo) != null;
    }

    public static decimal BillFormatPurchasePriceDecimal(decimal price)
    {
        // Rounds to two places with midpoints away from zero, so 2.345 becomes 2.35 and -2.345
        // becomes -2.35.
        return Math.Round(price, 2, MidpointRounding.AwayFromZero);
    }

    public static bool BillIsShowDpPrice()
    {
        return AccessRightManager.IsHaveRight("ShowDpPrice");
    }

    public static void BillDetailTableAppendQtyColumn(DataTable sizes, int maxSizeCount)
    {
        for (int i = 1; i <= maxSizeCount; i++)
        {
            if (!sizes.Columns.Contains("S" + i))
            {
                // Missing S columns are added as ints defaulting to 0; existing ones are left as
                // they are.
                sizes.Columns.Add("S" + i, typeof(int)).DefaultValue = 0;
            }
        }
    }

    /// <summary>
    /// Tracks size views whose DataSourceChanged is already hooked, so the handler is added only
    /// once per view.
    /// </summary>
    private static readonly HashSet<GridView> DetailViews = new HashSet<GridView>();

    // 尺码表只显示当前货品的行，S 列标题为其尺码；尺码表换数据源后再显示一次
    public static void BillShowDetail(GridView goodsView, GridView sizeView, string goodsIDField)
    {
        if (DetailViews.Add(sizeView))
        {
            sizeView.GridControl.DataSourceChanged += (s, e) => BillShowDetail(goodsView, sizeView, goodsIDField);
        }
        DataRow row = goodsView.GetFocusedDataRow();
        // With no focused goods row, the filter uses an empty id.
        sizeView.ActiveFilterString = goodsIDField + " = " + Quote(row == null ? "" : row[goodsIDField]);
        DataTable sizes = new RegentServer().Select("Sizes", "Size_Class = " + Quote(row == null ? "" : row["Size_Class"]));
        foreach (GridColumn column in sizeView.Columns)
        {
            // Only columns named S followed by digits are sized. S3 maps to SizeIndex 3, is hidden
            // when Sizes has no such index, and is captioned with the size name.
            if (Regex.IsMatch(column.FieldName, @"^S\d+$"))
            {
                DataRow size = sizes.Select("SizeIndex = " + column.FieldName.Substring(1)).FirstOrDefault();
                column.Visible = size != null;
                column.Caption = size == null ? column.FieldName : ConvertService.ConvertToString(size["Size"]);
            }
        }
    }

    public static void BillInitStatusBar(ToolbarManager manager, Bar statusBar, bool showPost)
    {
        // Items are named after their labels so BillShowOperatInfo can find them by Name.
        foreach (string name in showPost ? new[] { "制单", "修改", "审核" } : new[] { "制单", "修改" })
        {
            statusBar.AddItem(new BarStaticItem { Name = name, Caption = name });
        }
    }

    public static void BillShowOperatInfo(ToolbarManager manager, DataTable main, FormBill.EditStatus status)
    {
        DataRow row = main.Rows.Count > 0 ? main.Rows[0] : null;
        // Each triple holds a status item name, its user field and its date field.
        string[,] fields = { { "制单", "Operator", "Operate_Date" }, { "修改", "Modifier", "Modify_Date" }, { "审核", "Poster", "Post_Date" } };
        foreach (BarItemLink link in manager.StatusBar.ItemLinks)
        {
            for (int i = 0; i < 3; i++)
            {
                if (link.Item.Name == fields[i, 0])
                {
                    // Items with no matching name are skipped. With no header row, both values are
                    // empty.
                    link.Item.Caption = fields[i, 0] + "人: " + (row == null ? "" : row[fields[i, 1]]) + "  " + fields[i, 0] + "日期: " + (row == null ? "" : row[fields[i, 2]]);
                }
            }
        }
    }

    public static void SetOperatorAndDate(DataRow row, bool isJzModify)
    {
        row["Modifier"] = GlobalObject.UserID;
        row["Modify_Date"] = new RegentServer().GetServerDateTime();
    }

    public static void RecordOperateLogData(int type, string fileName, string moduleName, string operate, string billID, string remark)
    {
        DataTable log = new RegentServer().Select("OperateLog", "1 = 0");
        // Values are added in the OperateLog column order. The "1 = 0" filter matches no stored
        // row, so only the new row is written.
        log.Rows.Add(new RegentServer().GetServerDateTime(), GlobalObject.UserID, fileName, moduleName, operate, billID, remark);
        new RegentServer().Replace("OperateLog", "1 = 0", log);
    }

    public static void DeleteListRow(GridView view, string field, string value)
    {
        DataTable table = view.GridControl.DataSource as DataTable;
        // Nothing happens unless the grid is bound directly to a DataTable.
        foreach (DataRow row in table == null ? new DataRow[0] : table.Select(field + " = " + Quote(value)))
        {
            table.Rows.Remove(row);
        }
    }

    public static void SetGirdViewFocusRow(GridView view, string field, string value)
    {
        for (int handle = 0; handle < view.RowCount; handle++)
        {
            // Focuses the first visible row whose value matches. With no match, focus is
            // unchanged.
            if (ConvertService.ConvertToString(view.GetRowCellValue(handle, field)) == value)
            {
                view.FocusedRowHandle = handle;
                return;
            }
        }
    }

    public static void GridViewSetColumnsEdit(GridView view, string[] fields, bool edit)
    {
        foreach (GridColumn column in view.Columns)
        {
            // With edit true, only the listed columns are editable. With edit false, every column
            // except the listed ones is editable.
            column.OptionsColumn.AllowEdit = fields.Contains(column.FieldName) == edit;
        }
    }

    #endregion

    #region 扫描、数据采集

    // 把扫描行的数量加到货品行及其颜色/内长尺码行，没有时新建（isFlor 为新货品行）
    public static void BillGetDataByBarcodeScan(DataTable goods, DataTable sizes, DataRow scanRow, bool isByNeatCode, string billID, string billIDField, string goodsIDField, ref DataRow row, ref DataRow rowDetail, ref bool isFlor)
    {
        int quantity = ConvertService.ConvertToInt(scanRow["Quantity"]);
        // Goods lines are matched by Goods_No, so repeat scans of the same goods add to one line.
        row = goods.Select("Goods_No = " + Quote(scanRow["Goods_No"])).FirstOrDefault();
        isFlor = row == null;
        if (isFlor)
        {
            row = goods.NewRow();
            GenericCommon.CopyDataRow(row, scanRow);
            // A new line gets a fresh Guid id and Quantity 0 before the scan quantity is added
            // below.
            row[goodsIDField] = Guid.NewGuid().ToString();
            row[billIDField] = billID;
            row["Quantity"] = 0;
            goods.Rows.Add(row);
        }
        // A size row is matched by goods id, ColorID and Long, with a null Long compared as "".
        string filter = goodsIDField + " = " + Quote(row[goodsIDField]) + " AND ColorID = " + Quote(scanRow["ColorID"]) + " AND ISNULL(Long, '') = " + Quote(scanRow["Long"]);
        rowDetail = sizes.Select(filter).FirstOrDefault();
        if (rowDetail == null)
        {
            rowDetail = sizes.NewRow();
            rowDetail["AutoID"] = Guid.NewGuid().ToString();
            rowDetail[goodsIDField] = row[goodsIDField];
            rowDetail["ColorID"] = scanRow["ColorID"];
            rowDetail["Color"] = scanRow["Color"];
            rowDetail["Long"] = scanRow["Long"];
            rowDetail["Quantity"] = 0;
            sizes.Rows.Add(rowDetail);
        }
        string column = "S" + ConvertService.ConvertToInt(scanRow["SizeIndex"]);
        // Scanning SizeIndex 3 with quantity 2 adds 2 to S3, to the size row's Quantity and to the
        // goods line's Quantity, keeping the totals in step.
        rowDetail[column] = ConvertService.ConvertToInt(rowDetail[column]) + quantity;
        rowDetail["Quantity"] = ConvertService.ConvertToInt(rowDetail["Quantity"]) + quantity;
        row["Quantity"] = ConvertService.ConvertToInt(row["Quantity"]) + quantity;
    }

    // 选择采集器文件（每行：条码[,数量]），取消时返回 null
    public static DataSet GetDataFromBacodeFile(string path, bool isBox, ref string errorMsg)
    {
        // With no path, the user picks a file.
        if (string.IsNullOrEmpty(path))
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "文本文件|*.txt|所有文件|*.*" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }
                path = dialog.FileName;
            }
        }
        DataTable table = new DataTable("Table");
        table.Columns.Add("Barcode");
        table.Columns.Add("Quantity", typeof(int));
        // Blank lines are skipped. "ABC,3" gives quantity 3, and a line without a comma gives 1.
        foreach (string line in File.ReadAllLines(path).Where(l => l.Trim() != ""))
        {
            string[] parts = line.Split(',');
            table.Rows.Add(parts[0].Trim(), parts.Length > 1 ? ConvertService.ConvertToInt(parts[1]) : 1);
        }
        return GenericCommon.GetDataTableDataSet(table);
    }

    // 批量取标签资料：Table（可并入的行）、ErrorInfo（出错的条码）、GoodsLabel（标签）；有错时 Table 为空
    public static DataSet GetLabelDataByBatch(DataSet ds, string customerID, string shopID, bool a, bool b, bool c, bool d, string errorMsg, bool e, string labelStatus, string supplyNo)
    {
        DataTable error = new DataTable("ErrorInfo");
        error.Columns.Add("Barcode");
        error.Columns.Add("Quantity", typeof(int));
        error.Columns.Add("Message");
        DataTable table = null;
        foreach (DataRow line in ds.Tables[0].Rows)
        {
            DataTable labels = BarcodeScan.GetLabelData(ConvertService.ConvertToString(line["Barcode"]), ConvertService.ConvertToInt(line["Quantity"]));
            // The result schema is cloned from the first lookup, and only the first label row per
            // barcode is checked.
            table = table ?? labels.Clone();
            DataRow label = labels.Rows.Count > 0 ? labels.Rows[0] : null;
            // Checks run in order: label exists, status matches labelStatus, supplier matches
            // supplyNo, and the label is not already on a bill.
            string message = label == null ? "标签不存在" : ConvertService.ConvertToString(label["Status"]) != labelStatus ? "标签状态不是" + labelStatus
                : ConvertService.ConvertToString(label["Supply_No"]) != supplyNo ? "不是供应商 " + supplyNo + " 的货品" : ConvertService.ConvertToString(label["BillID"]) != "" ? "标签已在单据 " + label["BillID"] + " 中" : "";
            if (message != "")
            {
                error.Rows.Add(line["Barcode"], line["Quantity"], message);
            }
            else
            {
                table.ImportRow(label);
            }
        }
        // With no input lines, an empty lookup supplies the schema.
        table = table ?? BarcodeScan.GetLabelData("", 0);
        if (error.Rows.Count > 0)
        {
            // A single error clears every accepted row, so a batch is taken whole or not at all.
            table.Clear();
        }
        table.TableName = "Table";
        // GoodsLabel holds the same rows as Table; ScReturnStore.Save binds labels to the bill by
        // these barcodes.
        DataTable goodsLabel = table.Copy();
        goodsLabel.TableName = "GoodsLabel";
        DataSet result = new DataSet();
        result.Tables.AddRange(new[] { table, error, goodsLabel });
        return result;
    }

    /// <summary>
    /// Applies each collector row as a scan. Only new goods lines take the price from the row.
    /// isFlor ends true if it was already true or any line was new, and row and rowSize are left on
    /// the last row processed.
    /// </summary>
    public static void BillGetDataByCJQ(DataTable goods, DataTable sizes, DataTable table, string billID, string billIDField, string goodsIDField, ref DataRow row, ref DataRow rowSize, ref bool isFlor, string priceField)
    {
        foreach (DataRow scanRow in table.Rows)
        {
            bool isNew = false;
            BillGetDataByBarcodeScan(goods, sizes, scanRow, true, billID, billIDField, goodsIDField, ref row, ref rowSize, ref isNew);
            if (isNew)
            {
                row[priceField] = scanRow[priceField];
            }
            isFlor |= isNew;
        }
    }

    public static void GetDpPriceByBatch(string customerID, string shopID, DataTable goods)
    {
        // Only lines with a goods number and a zero or null DpPrice are filled. Unknown goods get
        // 0.
        foreach (DataRow row in goods.Select("ISNULL(DpPrice, 0) = 0 AND ISNULL(Goods_No, '') <> ''"))
        {
            DataTable data = new RegentServer().Select("Goods", "Goods_No = " + Quote(row["Goods_No"]));
            row["DpPrice"] = data.Rows.Count > 0 ? data.Rows[0]["DpPrice"] : 0;
        }
    }

    // 录入货号：货号须存在且属于供应商，填入货品资料
    public bool BillGoodsNoValidatingEditor(BaseContainerValidateEditorEventArgs e, GridView view, DataTable goods, DataTable sizes, string billID, string billIDField, string goodsIDField, bool isCheck, string supplyNo)
    {
        // The typed number is trimmed before checking. On failure the cell is cleared and false
        // tells the caller to reject the edit.
        DataRow goodsRow = CheckGoodsSupplier(ConvertService.ConvertToString(e.Value).Trim(), supplyNo);
        DataRow row = view.GetFocusedDataRow();
        if (goodsRow == null || row == null)
        {
            e.Value = "";
            return false;
        }
        // Goods fields are copied into the focused line, and an existing goods id is kept.
        GenericCommon.CopyDataRow(row, goodsRow);
        e.Value = row["Goods_No"];
        row[billIDField] = billID;
        if (ConvertService.ConvertToString(row[goodsIDField]) == "")
        {
            row[goodsIDField] = Guid.NewGuid().ToString();
        }
        this.BillGoodsNoValidatingEditorEvent?.Invoke(this, new CommonCustomerEventArgs { Value = row });
        return true;
    }

    #endregion

    #region 打印、导出

    public static void InitButtonItemPrint(string moduleID, ToolbarManager manager, ItemClickEventHandler preview, ItemClickEventHandler printManage)
    {
        // The print drop-down is rebuilt with preview at index 0 and print manage at index 1, the
        // position SetPrintManageButtonEnable relies on.
        PopupMenu popup = ((BarButtonItem)manager.GetBarItem(ToolbarItems.Print)).DropDownControl;
        popup.ClearLinks();
        BarButtonItem previewItem = new BarButtonItem { Caption = "打印预览" };
        previewItem.ItemClick += preview;
        popup.AddItem(previewItem);
        BarButtonItem manageItem = new BarButtonItem { Caption = "打印管理" };
        manageItem.ItemClick += printManage;
        popup.AddItem(manageItem);
    }

    public static void SetPrintManageButtonEnable(FormBill.EditStatus status, PopupMenu popup)
    {
        // Print manage is enabled only in Normal status.
        popup.ItemLinks[1].Item.Enabled = status == FormBill.EditStatus.Normal;
    }

    public static void HidePriceFieldsValueByRightWhenPrint(DataSet ds, Dictionary<string, List<string>> hideFieldList)
    {
        // DpPrice is zeroed without ShowDpPrice and UnitPrice without ShowPurchasePrice, in every
        // table. The table names are recorded per hidden field.
        foreach (string field in new[] { "DpPrice", "UnitPrice" }.Where(f => !AccessRightManager.IsHaveRight(f == "DpPrice" ? "ShowDpPrice" : "ShowPurchasePrice")))
        {
            foreach (DataTable table in ds.Tables)
            {
                GenericCommon.SetDataTableFieldValue(field, 0, table);
            }
            hideFieldList[field] = ds.Tables.Cast<DataTable>().Select(t => t.TableName).ToList();
        }
    }

    public static void BillPrintRePrintUpdate(DataSet ds, string mainTable, string billID)
    {
        DataTable main = ds.Tables[mainTable];
        foreach (DataRow row in main.Rows)
        {
            // Each header row's PrintCount goes up by one, with null counted as 0.
            row["PrintCount"] = ConvertService.ConvertToInt(row["PrintCount"]) + 1;
        }
        // The first column of the main table is taken as the bill id column.
        new RegentServer().Replace(mainTable, main.Columns[0].ColumnName + " = " + Quote(billID), main);
    }

    // 标签导出为 CSV（Excel 可打开）
    public static void LabelExport(DataTable data)
    {
        StringBuilder text = new StringBuilder();
        // Writes a header line of column names, then one line per row.
        ExportHelper.Line(text, data.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
        foreach (DataRow row in data.Rows)
        {
            ExportHelper.Line(text, row.ItemArray);
        }
        ExportHelper.Save("标签导出", text.ToString());
    }

    #endregion
}
