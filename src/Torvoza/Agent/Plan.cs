/*
 * Returns the Plan rows whose Goods_No equals the given number, with single quotes doubled.
 */
using System.Data;
using Regent;

namespace Torvoza.Fgs.Agent;

public static class Plan
{
    public static DataTable SelectPlanByGoodsNo(string goodsNo)
    {
        return new RegentServer().Select("Plan", "Goods_No = '" + goodsNo.Replace("'", "''") + "'");
    }
}
