/*
 * Supplies the base forms for bill screens and the manager that drives their toolbar. FormBill
 * carries the current edit status. FormBillNormalEx lays out a list tab and a bill tab with a
 * navigation bar on top and a status bar at the bottom. ToolbarManager creates one bar button per
 * ToolbarItems value, remembers them, and enables them from the edit status and from access rights
 * granted or denied per item.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;

namespace Torvoza.Controls;

public class FormBill : XtraForm
{
    public enum EditStatus
    {
        Normal,
        Edit,
        New
    }

    /// <summary>
    /// SetBarItemStatusChargeModify reads this through the form that hosts the toolbar.
    /// </summary>
    public EditStatus CurrentEditStatus { get; set; }
}

public class FormBillNormalEx : FormBill
{
    protected Bar barNavigation = new Bar();
    protected Bar barStatus = new Bar();
    protected ImageList imageList1 = new ImageList();
    protected XtraTabControl xtraTabControl1 = new XtraTabControl();
    protected XtraTabPage xtraTabPage1 = new XtraTabPage();
    protected XtraTabPage xtraTabPage2 = new XtraTabPage();
    protected PopupMenu popupMenu1 = new PopupMenu();
    protected PopupMenu popupMenuContext = new PopupMenu();

    public FormBillNormalEx()
    {
        this.barNavigation.BarName = "Navigation";
        this.barNavigation.DockStyle = BarDockStyle.Top;
        this.barStatus.BarName = "Status";
        this.barStatus.DockStyle = BarDockStyle.Bottom;
        this.xtraTabPage1.Text = "列表";
        this.xtraTabPage2.Text = "单据";
        this.xtraTabControl1.Dock = DockStyle.Fill;
        this.xtraTabControl1.TabPages.AddRange(new XtraTabPage[] { this.xtraTabPage1, this.xtraTabPage2 });
        this.Controls.Add(this.xtraTabControl1);
        this.Controls.Add(this.barNavigation);
        this.Controls.Add(this.barStatus);
    }

    public DataTable DataSource { get; set; }

    public bool ShowContextMenu { get; set; } = true;

    /// <summary>
    /// Both report properties return "" here; derived forms override them.
    /// </summary>
    public virtual string FindReportDll
    {
        get { return ""; }
    }

    public virtual string FindReportModuleID
    {
        get { return ""; }
    }
}

/// <summary>
/// The order of these values must match the caption list in ToolbarManager, because a value's
/// number indexes it. Charge, value 10, takes the eleventh caption.
/// </summary>
public enum ToolbarItems
{
    New,
    Modify,
    Delete,
    Save,
    Cancel,
    Find,
    Post,
    Print,
    Barcode,
    Export,
    Charge
}

public class ToolbarManager
{
    private const string Captions = "新增,修改,删除,保存,取消,查找,审核,打印,条码,导出,记账";

    /// <summary>
    /// _Items holds every button created so far. Items in _Denied stay disabled whatever the edit
    /// status.
    /// </summary>
    private readonly Dictionary<ToolbarItems, BarItem> _Items = new Dictionary<ToolbarItems, BarItem>();
    private readonly HashSet<ToolbarItems> _Denied = new HashSet<ToolbarItems>();
    private readonly Bar _Bar;
    private readonly ImageList _ImageList;

    public ToolbarManager(Bar bar, ImageList imageList, Bar statusBar)
    {
        this._Bar = bar;
        this._ImageList = imageList;
        this.StatusBar = statusBar;
        bar.Images = imageList;
    }

    public Bar StatusBar { get; private set; }

    /// <summary>
    /// Adds every item except Charge, which InsertToolBarItem can place later.
    /// </summary>
    public void InitToolbarNormal()
    {
        foreach (ToolbarItems item in new[] { ToolbarItems.New, ToolbarItems.Modify, ToolbarItems.Delete, ToolbarItems.Save, ToolbarItems.Cancel, ToolbarItems.Find, ToolbarItems.Post, ToolbarItems.Print, ToolbarItems.Barcode, ToolbarItems.Export })
        {
            this._Bar.AddItem(this.CreateItem(item));
        }
        // The cast holds because CreateItem gives Export a drop-down PopupMenu.
        PopupMenu export = ((BarButtonItem)this._Items[ToolbarItems.Export]).DropDownControl;
        export.AddItem(new BarButtonItem { Caption = "横向导出" });
        export.AddItem(new BarButtonItem { Caption = "竖向导出" });
    }

    private BarItem CreateItem(ToolbarItems item)
    {
        // The image is found by a key equal to the enum name, and a missing key gives index -1.
        // Example: Save, value 3, takes the fourth caption.
        BarButtonItem barItem = new BarButtonItem { Caption = Captions.Split(',')[(int)item], Name = item.ToString(), ImageIndex = this._ImageList.Images.IndexOfKey(item.ToString()) };
        if (item == ToolbarItems.Print || item == ToolbarItems.Export)
        {
            barItem.DropDownControl = new PopupMenu();
            barItem.ButtonStyle = BarButtonStyle.DropDown;
        }
        // Creating an item again replaces the remembered button for it.
        this._Items[item] = barItem;
        return barItem;
    }

    /// <summary>
    /// Puts a new item just before an existing one. If before is not on the bar, nothing is
    /// inserted. If before was never created, the lookup throws.
    /// </summary>
    public void InsertToolBarItem(ToolbarItems before, ToolbarItems item)
    {
        BarItem beforeItem = this._Items[before];
        foreach (BarItemLink link in this._Bar.ItemLinks)
        {
            if (link.Item == beforeItem)
            {
                this._Bar.InsertItem(link, this.CreateItem(item));
                return;
            }
        }
    }

    public BarItem GetBarItem(ToolbarItems item)
    {
        return this._Items[item];
    }

    /// <summary>
    /// Save, Cancel and Barcode are enabled only while editing or creating; every other item only
    /// in Normal. Denied items stay off.
    /// </summary>
    public void SetBarItemStatus(FormBill.EditStatus status)
    {
        bool normal = status == FormBill.EditStatus.Normal;
        foreach (KeyValuePair<ToolbarItems, BarItem> pair in this._Items)
        {
            bool editItem = pair.Key == ToolbarItems.Save || pair.Key == ToolbarItems.Cancel || pair.Key == ToolbarItems.Barcode;
            // With status Edit, normal is false. Save gives true != false and is enabled. New
            // gives false != false and is disabled.
            pair.Value.Enabled = editItem != normal && !this._Denied.Contains(pair.Key);
        }
    }

    // 只在单据已进入修改时
    public void SetBarItemStatusChargeModify()
    {
        // The bar's form is cast to FormBill to read its status, and nothing changes in Normal.
        if (((FormBill)this._Bar.FindForm()).CurrentEditStatus == FormBill.EditStatus.Normal)
        {
            return;
        }
        foreach (KeyValuePair<ToolbarItems, BarItem> pair in this._Items)
        {
            // Only Save and Cancel stay enabled, unless they are denied.
            pair.Value.Enabled = (pair.Key == ToolbarItems.Save || pair.Key == ToolbarItems.Cancel) && !this._Denied.Contains(pair.Key);
        }
    }

    /// <summary>
    /// Granting a right does not re-enable the item; the next status update does.
    /// </summary>
    public void SetBarItemAccessRight(ToolbarItems item, bool hasRight)
    {
        if (hasRight)
        {
            this._Denied.Remove(item);
        }
        else
        {
            this._Denied.Add(item);
            this._Items[item].Enabled = false;
        }
    }
}
