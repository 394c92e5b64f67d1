/*
 * Collects query conditions for repair return bills from two date editors and two text boxes
 * placed at fixed pixel positions, and turns them into one filter string. GetFilter starts from
 * the always-true 1 = 1 so that each filled-in condition can be appended with AND. When nothing is
 * entered, the string matches every row.
 */
using System.Data;
using System.Drawing;
using DevExpress.XtraEditors;

namespace Torvoza.Eip;

// 维修返仓单查询条件：日期、供应商、单号
public class ScReturnStoreFilter : XtraUserControl
{
    private readonly DateEdit deDateFrom = new DateEdit { Location = new Point(70, 8), Width = 120 };
    private readonly DateEdit deDateTo = new DateEdit { Location = new Point(230, 8), Width = 120 };
    private readonly TextEdit txtSupply_No = new TextEdit { Location = new Point(70, 38), Width = 120 };
    private readonly TextEdit txtReturnID = new TextEdit { Location = new Point(230, 38), Width = 120 };

    public ScReturnStoreFilter()
    {
        this.Controls.Add(new System.Windows.Forms.Label { Text = "日期从", Location = new Point(10, 11), AutoSize = true });
        this.Controls.Add(this.deDateFrom);
        this.Controls.Add(new System.Windows.Forms.Label { Text = "到", Location = new Point(205, 11), AutoSize = true });
        this.Controls.Add(this.deDateTo);
        this.Controls.Add(new System.Windows.Forms.Label { Text = "供应商", Location = new Point(10, 41), AutoSize = true });
        this.Controls.Add(this.txtSupply_No);
        this.Controls.Add(new System.Windows.Forms.Label { Text = "单号", Location = new Point(195, 41), AutoSize = true });
        this.Controls.Add(this.txtReturnID);
    }

    public object FilterData { get; set; }

    public DataTable FilterTable { get; set; }

    public string ModuleID { get; set; }

    public string UserID { get; set; }

    public string GetFilter()
    {
        string filter = "1 = 1";
        if (this.deDateFrom.EditValue != null)
        {
            // The date is formatted as MM/dd/yyyy between # marks, which drops the time part.
            filter += " AND Return_Date >= #" + this.deDateFrom.DateTime.ToString("MM/dd/yyyy") + "#";
        }
        if (this.deDateTo.EditValue != null)
        {
            // The upper bound is the day after the chosen date, compared with <, so rows at any
            // time on the chosen day are included.
            filter += " AND Return_Date < #" + this.deDateTo.DateTime.AddDays(1).ToString("MM/dd/yyyy") + "#";
        }
        if (this.txtSupply_No.Text.Trim() != "")
        {
            // Quotes are doubled so input containing ' stays one literal. The supplier must match
            // exactly after trimming.
            filter += " AND Supply_No = '" + this.txtSupply_No.Text.Trim().Replace("'", "''") + "'";
        }
        if (this.txtReturnID.Text.Trim() != "")
        {
            // The bill number matches any ReturnID that contains the entered text.
            filter += " AND ReturnID LIKE '%" + this.txtReturnID.Text.Trim().Replace("'", "''") + "%'";
        }
        return filter;
    }
}
