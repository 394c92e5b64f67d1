// Stand-in for DevExpress XtraTab: not served by any registry; works over TabControl.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraTab;

/// <summary>
/// Maps DevExpress tab types onto the WinForms TabControl; BeginInit and EndInit do nothing, and
/// the page-changed event arguments carry no pages.
/// </summary>
public class XtraTabPage : TabPage
{
}

public class XtraTabPageCollection(TabControl owner) : TabControl.TabPageCollection(owner)
{
    public new XtraTabPage this[int index] => (XtraTabPage)base[index];
}

public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

public class TabPageChangedEventArgs : EventArgs
{
}

public class XtraTabControl : TabControl, ISupportInitialize
{
    private XtraTabPage shownPage;

    public event TabPageChangedEventHandler SelectedPageChanged;

    public new XtraTabPageCollection TabPages => new(this);
    public XtraTabPage SelectedTabPage { get => this.SelectedTab as XtraTabPage; set => this.SelectedTab = value; }
    public int SelectedTabPageIndex
    {
        get => this.SelectedIndex;
        set
        {
            this.SelectedIndex = value;
            if (this.SelectedTabPage != this.shownPage)
            {
                this.OnSelectedIndexChanged(EventArgs.Empty);
            }
        }
    }

    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
        base.OnSelectedIndexChanged(e);
        this.shownPage = this.SelectedTabPage;
        this.SelectedPageChanged?.Invoke(this, new());
    }
}
