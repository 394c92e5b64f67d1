// Stand-in for the maker's application server and its SQL database, which cannot be had: every table lives in one DataSet kept in one XML file (with its schema); Select copies rows out, Replace writes rows back.
using System;
using System.Data;
using System.IO;

namespace Regent;

public class RegentServer
{
    private static readonly object Sync = new object();
    private static DataSet data;
    private static string loaded;

    public static string DataFile { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Torvoza.xml");

    public DateTime GetServerDateTime()
    {
        return DateTime.Now;
    }

    public DataTable Select(string table, string filter)
    {
        lock (Sync)
        {
            DataTable source = Load().Tables[table];
            DataTable copy = source.Clone();
            foreach (DataRow row in source.Select(filter))
            {
                copy.ImportRow(row);
            }
            return copy;
        }
    }

    public void Replace(string table, string filter, DataTable rows)
    {
        lock (Sync)
        {
            DataTable target = Load().Tables[table];
            foreach (DataRow row in target.Select(string.IsNullOrEmpty(filter) ? "1=0" : filter))
            {
                target.Rows.Remove(row);
            }
            foreach (DataColumn column in rows.Columns)
            {
                if (column.Expression == "" && !target.Columns.Contains(column.ColumnName))
                {
                    target.Columns.Add(column.ColumnName, column.DataType);
                }
            }
            foreach (DataRow row in rows.Select())
            {
                DataRow added = target.NewRow();
                foreach (DataColumn column in target.Columns)
                {
                    if (rows.Columns.Contains(column.ColumnName))
                    {
                        added[column] = row[column.ColumnName];
                    }
                }
                target.Rows.Add(added);
            }
            target.AcceptChanges();
            data.WriteXml(DataFile, XmlWriteMode.WriteSchema);
        }
    }

    private static DataSet Load()
    {
        if (data == null || loaded != DataFile)
        {
            data = new DataSet();
            data.ReadXml(DataFile, XmlReadMode.ReadSchema);
            loaded = DataFile;
        }
        return data;
    }
}
