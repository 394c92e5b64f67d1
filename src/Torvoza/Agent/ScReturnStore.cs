/*
 * Loads, saves, deletes, posts and prints supplier return bills kept in three tables: a header in
 * ScReturnStore, goods lines in ScReturnStoreGoods keyed by ReturnID, and size lines in
 * ScReturnStoreDetail keyed by ReturnGoodsID. Each method opens its own RegentServer and builds
 * filter strings from the bill number. Save numbers a new bill, then replaces size lines, goods
 * lines and header in that order and rebinds GoodsLabel rows. DeleteByID clears the same tables in
 * the same order. The print and label methods reuse stored rows and add lookup columns.
 */
using System;
using System.Data;
using System.Linq;
using Regent;

namespace Torvoza.Fgs.Agent;

public static class ScReturnStore
{
    public static DataSet SelectByID(string id)
    {
        RegentServer server = new RegentServer();
        DataSet ds = new DataSet();
        // A null id is treated as an empty string. Doubling single quotes keeps an id such as ab'c
        // inside the quoted literal as 'ab''c'.
        string key = "ReturnID = '" + (id ?? "").Replace("'", "''") + "'";
        // Goods lines are read first because the size-line filter is built from their
        // ReturnGoodsID values. The DataSet holds header, goods and size tables in that order.
        DataTable goods = server.Select("ScReturnStoreGoods", key);
        ds.Tables.Add(server.Select("ScReturnStore", key));
        ds.Tables.Add(goods);
        // With no goods lines the IN list holds a single empty string.
        ds.Tables.Add(server.Select("ScReturnStoreDetail", "ReturnGoodsID IN ('" + string.Join("','", goods.Select().Select(r => r["ReturnGoodsID"])) + "')"));
        return ds;
    }

    public static string Save(DataSet ds, bool isModify, string id, string user)
    {
        RegentServer server = new RegentServer();
        // Server time, not local time, supplies both the date in the new number and Operate_Date.
        DateTime now = server.GetServerDateTime();
        DataRow main = ds.Tables["ScReturnStore"].Rows[0];
        string number = id;
        if (!isModify)
        {
            // New numbers are "SR", the server date as yyyyMMdd, then a three-digit counter. The
            // '*' in the LIKE filter is the wildcard.
            string prefix = "SR" + now.ToString("yyyyMMdd");
            // The highest existing suffix for today's prefix is parsed as an int. With no rows,
            // DefaultIfEmpty gives 0. If today's highest suffix is 007, last is 7.
            int last = server.Select("ScReturnStore", "ReturnID LIKE '" + prefix + "*'").Select().Select(r => int.Parse(r["ReturnID"].ToString().Substring(prefix.Length))).DefaultIfEmpty().Max();
            // Continuing that example, 7 + 1 formats as "008" and the number becomes prefix +
            // "008". The first bill of a day gets "001". Past 999, the "000" format yields four
            // digits.
            number = prefix + (last + 1).ToString("000");
            main["Operator"] = user;
            main["Operate_Date"] = now;
            // A Posted or JiZhang value the caller already set is kept. Only DBNull becomes false.
            main["Posted"] = main["Posted"] == DBNull.Value ? false : main["Posted"];
            main["JiZhang"] = main["JiZhang"] == DBNull.Value ? false : main["JiZhang"];
            main["PrintCount"] = 0;
        }
        main["ReturnID"] = number;
        // Supply_Abv is copied from the matching Supplier row. If there is no match it is left
        // unchanged, and if there are several, the last one wins.
        foreach (DataRow supplier in server.Select("Supplier", "Supply_No = '" + main["Supply_No"].ToString().Replace("'", "''") + "'").Rows)
        {
            main["Supply_Abv"] = supplier["Supply_Abv"];
        }
        // Each goods line gets the bill number, so lines of a new bill match the key used by the
        // replaces below.
        foreach (DataRow row in ds.Tables["ScReturnStoreGoods"].Rows)
        {
            row["ReturnID"] = number;
        }
        string key = "ReturnID = '" + number.Replace("'", "''") + "'";
        // The stored goods lines are read before they are replaced. That way, size lines of goods
        // removed in this edit are found and dropped along with the rest.
        DataTable old = server.Select("ScReturnStoreGoods", key);
        server.Replace("ScReturnStoreDetail", "ReturnGoodsID IN ('" + string.Join("','", old.Select().Select(r => r["ReturnGoodsID"])) + "')", ds.Tables["ScReturnStoreDetail"]);
        server.Replace("ScReturnStoreGoods", key, ds.Tables["ScReturnStoreGoods"]);
        server.Replace("ScReturnStore", key, ds.Tables["ScReturnStore"]);
        // Labels are rebound only when the caller supplied a GoodsLabel table.
        if (ds.Tables.Contains("GoodsLabel"))
        {
            DataTable bill = ds.Tables["GoodsLabel"];
            // The filter matches labels already on this bill plus labels whose barcode is in the
            // supplied table.
            string filter = "BillID = '" + number.Replace("'", "''") + "' OR Barcode IN ('" + string.Join("','", bill.Select().Select(r => r["Barcode"].ToString().Replace("'", "''"))) + "')";
            DataTable labels = server.Select("GoodsLabel", filter);
            foreach (DataRow row in labels.Rows)
            {
                // A label stays on, or joins, this bill only if its barcode is in the supplied
                // table. Otherwise BillID is cleared. For example, a label removed from the table
                // during editing is released.
                row["BillID"] = bill.Select("Barcode = '" + row["Barcode"].ToString().Replace("'", "''") + "'").Length > 0 ? number : "";
            }
            server.Replace("GoodsLabel", filter, labels);
        }
        return number;
    }

    /// <summary>
    /// Clears size lines, goods lines and header by passing empty tables to Replace, then releases
    /// every label bound to this bill.
    /// </summary>
    public static void DeleteByID(string id, string user)
    {
        RegentServer server = new RegentServer();
        string key = "ReturnID = '" + id.Replace("'", "''") + "'";
        // Goods lines must be read before they are deleted, because their ids select the size
        // lines to remove.
        DataTable goods = server.Select("ScReturnStoreGoods", key);
        server.Replace("ScReturnStoreDetail", "ReturnGoodsID IN ('" + string.Join("','", goods.Select().Select(r => r["ReturnGoodsID"])) + "')", new DataTable());
        server.Replace("ScReturnStoreGoods", key, new DataTable());
        server.Replace("ScReturnStore", key, new DataTable());
        // The extra BillID <> '' term keeps an empty id from matching unbound labels.
        string filter = "BillID = '" + id.Replace("'", "''") + "' AND BillID <> ''";
        DataTable labels = server.Select("GoodsLabel", filter);
        foreach (DataRow row in labels.Rows)
        {
            row["BillID"] = "";
        }
        server.Replace("GoodsLabel", filter, labels);
    }

    /// <summary>
    /// Marks an existing bill as posted, records the poster and server time, and throws when the
    /// bill does not exist.
    /// </summary>
    public static void Post(string id, string user)
    {
        RegentServer server = new RegentServer();
        string key = "ReturnID = '" + id.Replace("'", "''") + "'";
        DataTable main = server.Select("ScReturnStore", key);
        if (main.Rows.Count == 0)
        {
            throw new Exception("单据不存在");
        }
        main.Rows[0]["Posted"] = true;
        main.Rows[0]["Poster"] = user;
        main.Rows[0]["Post_Date"] = server.GetServerDateTime();
        server.Replace("ScReturnStore", key, main);
    }

    /// <summary>
    /// Sets JiZhang on the header without an existence check. When no header matches, nothing is
    /// written back but an empty replace.
    /// </summary>
    public static void JiZhang(string id, string user)
    {
        RegentServer server = new RegentServer();
        string key = "ReturnID = '" + id.Replace("'", "''") + "'";
        DataTable main = server.Select("ScReturnStore", key);
        foreach (DataRow row in main.Rows)
        {
            row["JiZhang"] = true;
        }
        server.Replace("ScReturnStore", key, main);
    }

    /// <summary>
    /// Builds print data from SelectByID and copies Goods_No, Goods_Name and DpPrice from each size
    /// line's goods line onto that size line.
    /// </summary>
    public static DataSet GetPrintDataByID(string id)
    {
        DataSet ds = SelectByID(id);
        DataTable goods = ds.Tables["ScReturnStoreGoods"], detail = ds.Tables["ScReturnStoreDetail"];
        foreach (string name in new[] { "Goods_No", "Goods_Name", "DpPrice" })
        {
            if (!detail.Columns.Contains(name))
            {
                // The added column takes its type from the goods table's column of the same name.
                detail.Columns.Add(name, goods.Columns[name].DataType);
            }
            foreach (DataRow row in detail.Rows)
            {
                // Takes the first goods line with the same ReturnGoodsID. A size line with no such
                // goods line makes [0] throw.
                row[name] = goods.Select("ReturnGoodsID = '" + row["ReturnGoodsID"] + "'")[0][name];
            }
        }
        // AcceptChanges leaves the filled rows marked unchanged.
        ds.AcceptChanges();
        return ds;
    }

    /// <summary>
    /// Returns one row per label bound to the bill, with Color, Goods_Name and Size looked up, and
    /// Quantity fixed at 1 so each label prints once.
    /// </summary>
    public static DataSet SelectGoodsLabelDataByID(string id)
    {
        RegentServer server = new RegentServer();
        DataTable labels = server.Select("GoodsLabel", "BillID = '" + (id ?? "").Replace("'", "''") + "' AND BillID <> ''");
        labels.Columns.Add("Color");
        labels.Columns.Add("Size");
        labels.Columns.Add("Goods_Name");
        labels.Columns.Add("Quantity", typeof(int));
        foreach (DataRow row in labels.Rows)
        {
            foreach (DataRow color in server.Select("Color", "ColorID = '" + row["ColorID"] + "'").Rows)
            {
                row["Color"] = color["Color"];
            }
            foreach (DataRow goods in server.Select("Goods", "Goods_No = '" + row["Goods_No"] + "'").Rows)
            {
                row["Goods_Name"] = goods["Goods_Name"];
                // The size name depends on the goods' Size_Class together with the label's
                // SizeIndex, so it is looked up inside the goods loop.
                foreach (DataRow size in server.Select("Sizes", "Size_Class = '" + goods["Size_Class"] + "' AND SizeIndex = " + row["SizeIndex"]).Rows)
                {
                    row["Size"] = size["Size"];
                }
            }
            row["Quantity"] = 1;
        }
        labels.AcceptChanges();
        DataSet ds = new DataSet();
        ds.Tables.Add(labels);
        return ds;
    }
}
