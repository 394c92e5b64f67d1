// Stand-in for the DevExpress report engine (DevExpress.XtraReports): not served by any registry.
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DevExpress.XtraReports.UI
{
    /// <summary>
    /// Prints the tables of a DataSet DataSource as monospaced text instead of rendering a designed
    /// layout: first the title, then for each table its bracketed name, a column-name row and
    /// pipe-joined rows. The layout file is only checked for existence and used for its name.
    /// </summary>
    public class XtraReport : Component
    {
        private string layoutFile;
        private List<string> lines;
        private int lineIndex;

        public object DataSource { get; set; }

        public void LoadLayout(string fileName)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("报表格式文件不存在: " + fileName, fileName);
            this.layoutFile = fileName;
        }

        public void ShowPreviewDialog()
        {
            using (PrintPreviewDialog dialog = this.CreatePreview())
            {
                dialog.ShowDialog();
            }
        }

        private PrintPreviewDialog CreatePreview()
        {
            this.lines = new List<string> { Path.GetFileName(this.layoutFile), "" };
            // Any DataSource other than a DataSet gives only the title lines.
            foreach (DataTable table in (this.DataSource as DataSet ?? new DataSet()).Tables)
            {
                this.lines.Add("[" + table.TableName + "]");
                this.lines.Add(string.Join(" | ", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                this.lines.AddRange(table.Select().Select(r => string.Join(" | ", r.ItemArray)));
                this.lines.Add("");
            }
            PrintDocument document = new PrintDocument { DocumentName = Path.GetFileName(this.layoutFile) };
            document.BeginPrint += (s, e) => this.lineIndex = 0;
            document.PrintPage += this.Document_PrintPage;
            PrintPreviewDialog dialog = new PrintPreviewDialog { Document = document, Text = "打印预览", Width = 800, Height = 600 };
            // Mono 无打印机时不生成预览页, 此时自行画好页面交给预览控件
            FieldInfo pages = typeof(PrintPreviewControl).GetField("page_infos", BindingFlags.NonPublic | BindingFlags.Instance);
            if (pages != null && !document.PrinterSettings.IsValid)
                pages.SetValue(dialog.PrintPreviewControl, this.RenderPages());
            return dialog;
        }

        private PreviewPageInfo[] RenderPages()
        {
            List<PreviewPageInfo> pages = new List<PreviewPageInfo>();
            PrintPageEventArgs e;
            this.lineIndex = 0;
            do
            {
                Bitmap image = new Bitmap(827, 1169);
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.White);
                    this.Document_PrintPage(this, e = new PrintPageEventArgs(g, new Rectangle(100, 100, 627, 969), new Rectangle(0, 0, 827, 1169), null));
                }
                pages.Add(new PreviewPageInfo(image, new Size(827, 1169)));
            }
            while (e.HasMorePages);
            return pages.ToArray();
        }

        private void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            using (Font font = new Font(FontFamily.GenericMonospace, 9))
            {
                float height = font.GetHeight(e.Graphics);
                for (float y = e.MarginBounds.Top; this.lineIndex < this.lines.Count && y + height <= e.MarginBounds.Bottom; y += height)
                    e.Graphics.DrawString(this.lines[this.lineIndex++], font, Brushes.Black, e.MarginBounds.Left, y);
                e.HasMorePages = this.lineIndex < this.lines.Count;
            }
        }
    }
}
