/*
 * Runs the filter against ScReturnStore, sorts the matches by ReturnID and copies them into a list
 * table with Chinese column captions. A Posted value of true becomes 审核 and anything else becomes
 * empty. ReturnID is also repeated under its own name.
 */
using System;
using System.Data;
using Regent;

namespace Torvoza.Fgs.DAL;

public class ScReturnStoreFind
{
    public DataTable Query(string filter)
    {
        DataTable result = new DataTable("ScReturnStoreFind");
        result.Columns.Add("单号");
        result.Columns.Add("手工单号");
        result.Columns.Add("供应商编号");
        result.Columns.Add("日期", typeof(DateTime));
        result.Columns.Add("单据状态");
        result.Columns.Add("ReturnID");
        foreach (DataRow row in new RegentServer().Select("ScReturnStore", filter).Select("", "ReturnID"))
        {
            result.Rows.Add(row["ReturnID"], row["Manual_ID"], row["Supply_No"], row["Return_Date"], true.Equals(row["Posted"]) ? "审核" : "", row["ReturnID"]);
        }
        result.AcceptChanges();
        return result;
    }
}
