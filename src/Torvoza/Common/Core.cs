/*
 * Reads settings and rights directly from server tables on every call. MaxSizeCount is the largest
 * SizeIndex in Sizes, or 0 when the table is empty. GetOption returns the first Value for the
 * option, or "" when there is none. SetAccessRight enables each of six toolbar items only if the
 * current user holds the right named by the module ID, a dot and the item name, for example
 * M.Post.
 */
using System.Data;
using System.Linq;
using Regent;
using Regent.Common;
using Torvoza.Common;
using Torvoza.Controls;

namespace Torvoza.Core;

public static class CacheManager
{
    public static int MaxSizeCount
    {
        get { return new RegentServer().Select("Sizes", "").AsEnumerable().Select(r => r.Field<int>("SizeIndex")).DefaultIfEmpty(0).Max(); }
    }

    public static string GetOption(string optionID)
    {
        DataTable table = new RegentServer().Select("Option", "OptionID = '" + optionID + "'");
        return table.Rows.Count > 0 ? ConvertService.ConvertToString(table.Rows[0]["Value"]) : "";
    }
}

public static class AccessRightManager
{
    public static bool IsHaveRight(string rightID)
    {
        return new RegentServer().Select("UserRight", "UserID = '" + GlobalObject.UserID + "' AND RightID = '" + rightID + "'").Rows.Count > 0;
    }

    public static void SetAccessRight(ToolbarManager manager, string moduleID)
    {
        foreach (ToolbarItems item in new[] { ToolbarItems.New, ToolbarItems.Modify, ToolbarItems.Delete, ToolbarItems.Post, ToolbarItems.Print, ToolbarItems.Export })
        {
            manager.SetBarItemAccessRight(item, IsHaveRight(moduleID + "." + item));
        }
    }
}
