/*
 * Looks up Goods rows for a goods number and returns a copy holding only the columns named in
 * fields. fields is a comma list whose names are trimmed, and an unknown name makes ToTable throw.
 */
using System;
using System.Data;
using Regent;

namespace Torvoza.Fgs.Agent;

public static class Price
{
    public static DataTable GetPriceByRetail(string goodsNo, string customerID, string supplyNo, string priceType, string fields)
    {
        DataTable goods = new RegentServer().Select("Goods", "Goods_No = '" + goodsNo.Replace("'", "''") + "'");
        return new DataView(goods).ToTable("Goods", false, Array.ConvertAll(fields.Split(','), f => f.Trim()));
    }
}
