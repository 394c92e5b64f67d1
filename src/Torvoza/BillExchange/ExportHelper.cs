/*
 * Exports a bill's goods and size quantities as a UTF-8 CSV file whose path is chosen in a save
 * dialog, in one of two layouts. Both layouts begin with a caption line and a line holding the
 * bill number and date. The horizontal layout gives each goods row its own header of size names,
 * then one line per color/length detail with a quantity under each size. The vertical layout
 * writes one shared header, then one line per nonzero size quantity. Size names and their order
 * come from the Sizes rows of the goods' size class, and quantities come from the detail columns
 * S<SizeIndex>.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Regent;

namespace Torvoza.Eip.BillExchange;

public class BillInfo
{
    public DataSet DsMain;
    public string BillDateFieldName;
    public string BillIDFieldName;
    public string BillID;
    public string GoodsDetailIDFieldName;
    public string GoodsDetailTableName;
    public string MainTableName;
    public string SizeDetailTableName;
    public string BillCaption;
}

public static class ExportHelper
{
    private static readonly object[] Caption = { "货号", "货品名称", "颜色编号", "颜色", "内长" };

    public static void BillExportHorz(BillInfo info)
    {
        Save(info.BillCaption + info.BillID, BuildHorz(info));
    }

    public static void BillExportVertical(BillInfo info)
    {
        Save(info.BillCaption + info.BillID, BuildVertical(info));
    }

    internal static void Save(string name, string text)
    {
        using (SaveFileDialog dialog = new SaveFileDialog { Filter = "CSV 文件|*.csv", FileName = name + ".csv" })
        {
            // The true flag writes a UTF-8 byte-order mark. Nothing is written when the dialog is
            // cancelled.
            if (dialog.ShowDialog() == DialogResult.OK)
                File.WriteAllText(dialog.FileName, text, new UTF8Encoding(true));
        }
    }

    private static string BuildHorz(BillInfo info)
    {
        StringBuilder sb = Begin(info);
        foreach (DataRow goods in info.DsMain.Tables[info.GoodsDetailTableName].Select())
        {
            DataRow[] sizes = Sizes(goods);
            // Headers are rebuilt for each goods row because its size class decides the size
            // columns. A header holds five fixed captions, the size names in SizeIndex order, then
            // 数量.
            Line(sb, Caption.Concat(sizes.Select(s => s["Size"])).Concat(new object[] { "数量" }).ToArray());
            foreach (DataRow detail in Details(info, goods))
                Line(sb, Left(goods, detail).Concat(sizes.Select(s => (object)Qty(detail, s))).Concat(new[] { detail["Quantity"] }).ToArray());
        }
        return sb.ToString();
    }

    private static string BuildVertical(BillInfo info)
    {
        StringBuilder sb = Begin(info);
        Line(sb, Caption.Concat(new object[] { "尺码", "数量" }).ToArray());
        foreach (DataRow goods in info.DsMain.Tables[info.GoodsDetailTableName].Select())
        {
            DataRow[] sizes = Sizes(goods);
            foreach (DataRow detail in Details(info, goods))
            {
                // Sizes with a zero or missing quantity are skipped, so a detail row with no
                // quantities produces no line.
                foreach (DataRow size in sizes.Where(s => Qty(detail, s) != 0))
                    Line(sb, Left(goods, detail).Concat(new[] { size["Size"], Qty(detail, size) }).ToArray());
            }
        }
        return sb.ToString();
    }

    private static StringBuilder Begin(BillInfo info)
    {
        DataRow[] main = info.DsMain.Tables[info.MainTableName].Select();
        // The date is read from the first main-table row. With no main row, or a value that is not
        // a DateTime, the date cell is left empty.
        object date = main.Length > 0 ? main[0][info.BillDateFieldName] : null;
        StringBuilder sb = new StringBuilder();
        Line(sb, info.BillCaption);
        Line(sb, "单号", info.BillID, "日期", date is DateTime ? ((DateTime)date).ToString("yyyy-MM-dd") : "");
        return sb;
    }

    private static DataRow[] Sizes(DataRow goods)
    {
        string sizeClass = Convert.ToString(goods["Size_Class"]).Replace("'", "''");
        return new RegentServer().Select("Sizes", "Size_Class = '" + sizeClass + "'").Select("", "SizeIndex");
    }

    private static DataRow[] Details(BillInfo info, DataRow goods)
    {
        string id = Convert.ToString(goods[info.GoodsDetailIDFieldName]).Replace("'", "''");
        // Detail rows are matched to the goods row through the same ID field name in both tables.
        return info.DsMain.Tables[info.SizeDetailTableName].Select(info.GoodsDetailIDFieldName + " = '" + id + "'");
    }

    private static object[] Left(DataRow goods, DataRow detail)
    {
        return new[] { goods["Goods_No"], goods["Goods_Name"], detail["ColorID"], detail["Color"], detail["Long"] };
    }

    private static int Qty(DataRow detail, DataRow size)
    {
        string column = "S" + size["SizeIndex"];
        // For example, SizeIndex 3 reads column S3. A missing column or a DBNull cell counts as 0.
        return detail.Table.Columns.Contains(column) && detail[column] != DBNull.Value ? Convert.ToInt32(detail[column]) : 0;
    }

    internal static void Line(StringBuilder sb, params object[] fields)
    {
        // A field containing a comma, quote, CR or LF is wrapped in quotes with its inner quotes
        // doubled, so a"b becomes "a""b". Null becomes an empty field, and every line ends with
        // CRLF.
        sb.Append(string.Join(",", fields.Select(f => Convert.ToString(f)).Select(s => s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\""))).Append("\r\n");
    }
}
