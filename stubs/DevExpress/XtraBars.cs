// Stand-in for DevExpress XtraBars: not served by any registry; each link is a ToolStripItem whose Tag is the BarItemLink.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars;

public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
public enum BarDockStyle { None, Top, Bottom, Left, Right, Standalone }
public enum BarButtonStyle { Default, Check, DropDown }
public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

public class ItemClickEventArgs(BarItem item, BarItemLink link) : EventArgs
{
    public BarItem Item { get; } = item;
    public BarItemLink Link { get; } = link;
}

public class BarItem : Component
{
    internal readonly List<BarItemLink> Links = [];
    private string caption;
    private int imageIndex = -1;
    private bool enabled = true;
    private BarItemVisibility visibility;

    public event ItemClickEventHandler ItemClick;

    public string Caption { get => this.caption; set { this.caption = value; this.Refresh(); } }
    public int ImageIndex { get => this.imageIndex; set { this.imageIndex = value; this.Refresh(); } }
    public bool Enabled { get => this.enabled; set { this.enabled = value; this.Refresh(); } }
    public BarItemVisibility Visibility { get => this.visibility; set { this.visibility = value; this.Refresh(); } }
    public string Name { get; set; }

    public void PerformClick() => this.OnItemClick(null);

    internal void OnItemClick(BarItemLink link) => this.ItemClick?.Invoke(this, new(this, link));

    internal virtual ToolStripItem CreateToolStripItem(BarItemLink link)
    {
        ToolStripItem item = this.NewItem(link.Strip is Bar);
        if (item is ToolStripSplitButton split)
        {
            split.ButtonClick += (s, e) => this.OnItemClick(link);
        }
        else
        {
            item.Click += (s, e) => this.OnItemClick(link);
        }
        return item;
    }

    internal virtual ToolStripItem NewItem(bool inBar) => inBar ? new ToolStripButton() : new ToolStripMenuItem();

    internal void Refresh() => this.Links.ForEach(l => l.Refresh());
}

public class BarButtonItem : BarItem
{
    private PopupMenu dropDown;

    public PopupMenu DropDownControl
    {
        get => this.dropDown;
        set
        {
            this.dropDown = value;
            this.Links.ForEach(l => l.Create());
        }
    }

    /// <summary>
    /// Only stored here: a split button appears for any DropDownControl on a Bar link, while
    /// DevExpress shows the drop-down arrow only for BarButtonStyle.DropDown.
    /// </summary>
    public BarButtonStyle ButtonStyle { get; set; }

    internal override ToolStripItem NewItem(bool inBar) => inBar && this.dropDown != null ? new ToolStripSplitButton { DropDown = this.dropDown.Menu } : base.NewItem(inBar);
}

public class BarStaticItem : BarItem
{
    internal override ToolStripItem NewItem(bool inBar) => new ToolStripLabel();
}

public class BarItemLink
{
    internal readonly ToolStrip Strip;
    private bool visible = true;

    internal BarItemLink(BarItem item, ToolStrip strip)
    {
        this.Item = item;
        this.Strip = strip;
        this.Create();
        item.Links.Add(this);
    }

    public BarItem Item { get; }
    public string Caption => this.Item.Caption;
    public bool Visible { get => this.visible; set { this.visible = value; this.Refresh(); } }

    internal ToolStripItem ToolStripItem { get; private set; }

    internal void Create()
    {
        ToolStripItem old = this.ToolStripItem;
        this.ToolStripItem = this.Item.CreateToolStripItem(this);
        this.ToolStripItem.Tag = this;
        int index = this.Strip.Items.IndexOf(old);
        if (index >= 0)
        {
            this.Strip.Items.Insert(index, this.ToolStripItem);
            this.Strip.Items.Remove(old);
        }
        this.Refresh();
    }

    internal void Refresh()
    {
        ToolStripItem t = this.ToolStripItem;
        t.Text = this.Item.Caption;
        t.Enabled = this.Item.Enabled;
        t.Visible = this.visible && this.Item.Visibility is BarItemVisibility.Always or BarItemVisibility.OnlyInRuntime;
        t.ImageIndex = this.Item.ImageIndex;
    }
}

public class BarItemLinkCollection(ToolStrip strip) : ReadOnlyCollection<BarItemLink>([])
{
    internal BarItemLink Insert(BarItemLink before, BarItem item)
    {
        BarItemLink link = new(item, strip);
        int index = this.IndexOf(before);
        this.Items.Insert(index < 0 ? this.Count : index, link);
        strip.Items.Insert(index < 0 ? strip.Items.Count : strip.Items.IndexOf(before.ToolStripItem), link.ToolStripItem);
        return link;
    }

    internal void Remove(BarItemLink link)
    {
        this.Items.Remove(link);
        strip.Items.Remove(link.ToolStripItem);
        link.Item.Links.Remove(link);
    }

    internal void Clear() => this.ToList().ForEach(this.Remove);
}

public class Bar : ToolStrip
{
    public Bar() => this.ItemLinks = new(this);

    public string BarName { get; set; }
    public ImageList Images { get => this.ImageList; set => this.ImageList = value; }
    public BarItemLinkCollection ItemLinks { get; }

    /// <summary>
    /// Standalone leaves the strip undocked here; in DevExpress a standalone bar sits inside a
    /// StandaloneBarDockControl.
    /// </summary>
    public BarDockStyle DockStyle { get => (BarDockStyle)this.Dock; set => this.Dock = value == BarDockStyle.Standalone ? 0 : (DockStyle)value; }

    public BarItemLink AddItem(BarItem item) => this.ItemLinks.Insert(null, item);

    public BarItemLink InsertItem(BarItemLink before, BarItem item) => this.ItemLinks.Insert(before, item);

    public void ClearLinks() => this.ItemLinks.Clear();
}

public class PopupMenu : Component, ISupportInitialize
{
    public PopupMenu() => this.ItemLinks = new(this.Menu);

    public ContextMenuStrip Menu { get; } = new();
    public BarItemLinkCollection ItemLinks { get; }

    public BarItemLink AddItem(BarItem item) => this.ItemLinks.Insert(null, item);

    public void ClearLinks() => this.ItemLinks.Clear();

    public void ShowPopup(Point screenPosition) => this.Menu.Show(screenPosition);

    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
}
