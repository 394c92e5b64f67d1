/*
 * Loads a report layout from a path with backslashes changed to the platform separator, binds the
 * data set to it and shows a preview dialog.
 */
using System.Data;
using System.IO;
using DevExpress.XtraReports.UI;

namespace ReportManager;

public static class SizeManager
{
    public static void Preview(string path, DataSet ds)
    {
        using (XtraReport report = new XtraReport())
        {
            report.LoadLayout(path.Replace('\\', Path.DirectorySeparatorChar));
            report.DataSource = ds;
            report.ShowPreviewDialog();
        }
    }
}
