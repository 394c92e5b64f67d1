/*
 * Shows a modal print-management dialog. It lists the .repx layout files in
 * PrintSchema\ReportSchema under the startup folder whose names begin with the module ID. Beside
 * the list, a tree shows each table in the data set and its column names. The list stays empty
 * when the folder is missing. The dialog only displays this information and closes with its button
 * or Escape.
 */
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace ReportManager;

public static class PrintManager
{
    public static void ShowBillPrintManageForm(string moduleID, DataSet ds)
    {
        string folder = Path.Combine(Application.StartupPath, "PrintSchema", "ReportSchema");
        using (Form form = new Form { Text = "打印管理", Width = 560, Height = 420, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, ShowInTaskbar = false })
        {
            ListBox layouts = new ListBox { Dock = DockStyle.Left, Width = 220 };
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, moduleID + "*.repx"))
                    layouts.Items.Add(Path.GetFileName(file));
            }
            TreeView fields = new TreeView { Dock = DockStyle.Fill };
            foreach (DataTable table in ds.Tables)
            {
                TreeNode node = fields.Nodes.Add(table.TableName);
                foreach (DataColumn column in table.Columns)
                    node.Nodes.Add(column.ColumnName);
            }
            fields.ExpandAll();
            Button close = new Button { Text = "关闭", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            form.CancelButton = close;
            // The Fill tree comes first in the collection, so the left list and the bottom button
            // dock before it and the tree takes the remaining space.
            form.Controls.AddRange(new Control[] { fields, layouts, close });
            form.ShowDialog();
        }
    }
}
