/*
 * Builds and runs the repair return bill form. The first argument sets the shared user ID and
 * falls back to admin when absent. An optional second argument is handed to the form as the bill
 * number to open.
 */
using System;
using System.Windows.Forms;
using Torvoza.Common;
using Torvoza.Eip;

namespace Host;

// ERP 外壳中打开维修返仓单的部分：Host.exe [用户] [单号]
public static class Program
{
    // 外壳：处理程序出错时提示错误，程序继续运行
    static Program()
    {
        Application.ThreadException += (s, e) => ExceptionHelper.ShowMessage(e.Exception.Message, "错误", e.Exception.ToString());
    }

    public static FormScReturnStore CreateForm(string[] args)
    {
        GlobalObject.UserID = args.Length > 0 ? args[0] : "admin";
        FormScReturnStore form = new FormScReturnStore();
        if (args.Length > 1)
        {
            form.BillID = args[1];
        }
        return form;
    }

    [STAThread]
    public static void Main(string[] args)
    {
        Application.EnableVisualStyles();
        Application.Run(CreateForm(args));
    }
}
