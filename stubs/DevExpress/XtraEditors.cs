// Stand-in for DevExpress XtraEditors (TextEdit, CheckEdit, XtraMessageBox, ...): not served by any registry; over WinForms.
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors;

public enum ImageLocation { Default, MiddleCenter, MiddleLeft, MiddleRight, TopCenter, BottomCenter }
public enum SplitPanelVisibility { Both, Panel1, Panel2 }
public enum SplitFixedPanel { None, Panel1, Panel2 }

public class XtraForm : Form
{
    /// <summary>
    /// Only stored: setting ForeColor or Font here does not restyle the form, unlike DevExpress,
    /// where the form appearance is applied.
    /// </summary>
    public AppearanceObject Appearance { get; } = new();
}

public class XtraUserControl : UserControl
{
    public bool EnableIXtraResizeableControlInterfaceProxy { get; set; }
}

public class TextEdit : TextBox
{
    private object editValue;
    private bool pushing;

    public TextEdit()
    {
        this.Properties.Changed = this.Properties.Buttons.Changed = this.ApplyProperties;
        this.DataBindings.CollectionChanged += BoundTable.ClearWhenCleared;
    }

    public event EventHandler EditValueChanged;

    public RepositoryItem Properties { get; } = new();
    public bool EnterMoveNextControl { get; set; }

    public object EditValue
    {
        get => this.editValue;
        set
        {
            this.pushing = true;
            this.Text = this.Format(value);
            this.pushing = false;
            this.ChangeValue(this.Accept(value));
        }
    }

    internal virtual string Format(object value) => Convert.ToString(value);

    internal virtual object Parse(string text) => text;

    internal virtual object Accept(object value) => value;

    internal virtual void ApplyProperties() => this.ReadOnly = this.Properties.ReadOnly;

    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);
        if (!this.pushing)
        {
            this.ChangeValue(this.Parse(this.Text));
            this.DataBindings["EditValue"]?.WriteValue();
        }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (this.EnterMoveNextControl && e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            this.TopLevelControl?.SelectNextControl(this, true, true, true, true);
        }
    }

    private void ChangeValue(object value)
    {
        if (!object.Equals(value, this.editValue))
        {
            this.editValue = value;
            this.EditValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

// 绑定的表被清空（没有当前行）时，编辑器显示为空
internal static class BoundTable
{
    internal static void ClearWhenCleared(object sender, CollectionChangeEventArgs e)
    {
        if (e.Element is Binding { DataSource: DataTable table } binding)
        {
            table.TableCleared += (s, a) => binding.Control.GetType().GetProperty(binding.PropertyName).SetValue(binding.Control, null);
        }
    }
}

public class ButtonEdit : TextEdit
{
    public event ButtonPressedEventHandler ButtonClick;

    protected virtual void OnClickButton(EditorButton b) => this.ButtonClick?.Invoke(this, new(b));

    internal override void ApplyProperties()
    {
        base.ApplyProperties();
        this.Controls.Clear();
        foreach (EditorButton b in this.Properties.Buttons)
        {
            if (b.Visible)
            {
                // Kind is ignored: a button with no caption always shows "...", whereas DevExpress
                // draws a glyph matching Kind, such as an arrow for DropDown.
                SimpleButton button = new() { Text = string.IsNullOrEmpty(b.Caption) ? "..." : b.Caption, Dock = DockStyle.Right, Width = 20, TabStop = false, Enabled = b.Enabled && !this.Properties.ReadOnly };
                button.Click += (s, e) => this.OnClickButton(b);
                this.Controls.Add(button);
            }
        }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        foreach (EditorButton b in this.Properties.Buttons)
        {
            if (b.Visible && b.Enabled && !this.Properties.ReadOnly && b.Shortcut?.Key == e.KeyData)
            {
                this.OnClickButton(b);
            }
        }
        base.OnKeyDown(e);
    }
}

public class DateEdit : TextEdit
{
    public DateTime DateTime { get => this.EditValue as DateTime? ?? DateTime.MinValue; set => this.EditValue = value; }

    internal override string Format(object value) => value is DateTime d ? d.ToShortDateString() : base.Format(value);

    internal override object Parse(string text) => DateTime.TryParse(text, out DateTime d) ? d : null;

    internal override object Accept(object value) => value is DateTime ? value : this.Parse(this.Text);
}

public class MemoEdit : TextEdit
{
    public MemoEdit() => (this.Multiline, this.ScrollBars) = (true, ScrollBars.Vertical);
}

public class CheckEdit : CheckBox
{
    private bool pushing;

    public CheckEdit()
    {
        this.Properties.Changed = () => (this.AutoCheck, this.Text) = (!this.Properties.ReadOnly, this.Properties.Caption);
        this.DataBindings.CollectionChanged += BoundTable.ClearWhenCleared;
    }

    public event EventHandler EditValueChanged;

    public RepositoryItem Properties { get; } = new();

    public object EditValue
    {
        get => this.Checked;
        set
        {
            this.pushing = true;
            this.Checked = value is not (null or DBNull) && Convert.ToBoolean(value);
            this.pushing = false;
        }
    }

    protected override void OnCheckedChanged(EventArgs e)
    {
        base.OnCheckedChanged(e);
        this.EditValueChanged?.Invoke(this, e);
        if (!this.pushing)
        {
            this.DataBindings["EditValue"]?.WriteValue();
        }
    }
}

public class SimpleButton : Button
{
}

public class PanelControl : Panel, ISupportInitialize
{
    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
}

public class SplitContainerControl : SplitContainer
{
    private int position;

    public bool Horizontal { get => this.Orientation == Orientation.Vertical; set => this.Orientation = value ? Orientation.Vertical : Orientation.Horizontal; }
    public new SplitFixedPanel FixedPanel { get => (SplitFixedPanel)base.FixedPanel; set => base.FixedPanel = (FixedPanel)value; }
    public int SplitterPosition { get => this.position; set { this.position = value; this.PerformLayout(); } }

    public SplitPanelVisibility PanelVisibility
    {
        get => this.Panel2Collapsed ? SplitPanelVisibility.Panel1 : this.Panel1Collapsed ? SplitPanelVisibility.Panel2 : SplitPanelVisibility.Both;
        set => (this.Panel1Collapsed, this.Panel2Collapsed) = (value == SplitPanelVisibility.Panel2, value == SplitPanelVisibility.Panel1);
    }

    protected override void OnLayout(LayoutEventArgs e)
    {
        base.OnLayout(e);
        int length = this.Orientation == Orientation.Vertical ? this.Width : this.Height;
        int distance = this.FixedPanel == SplitFixedPanel.Panel2 ? length - this.position - this.SplitterWidth : this.position;
        if (distance >= this.Panel1MinSize && distance <= length - this.Panel2MinSize - this.SplitterWidth && distance != this.SplitterDistance)
        {
            this.SplitterDistance = distance;
        }
    }
}

public static class XtraMessageBox
{
    public static DialogResult Show(string text) => Show(text, "");

    public static DialogResult Show(string text, string caption) => Show(text, caption, MessageBoxButtons.OK);

    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => Show(text, caption, buttons, MessageBoxIcon.None);

    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show(null, text, caption, buttons, icon);

    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => Open(null, text, caption, buttons, defaultButton);

    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Open(owner, text, caption, buttons, MessageBoxDefaultButton.Button1);

    /// <summary>
    /// The icon argument never reaches this method, so no icon is shown, unlike the DevExpress
    /// XtraMessageBox, which draws it.
    /// </summary>
    private static DialogResult Open(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
    {
        using XtraMessageBoxForm form = new(text, caption, buttons, defaultButton);
        return form.ShowDialog(owner);
    }
}

public class XtraMessageBoxForm : XtraForm
{
    public XtraMessageBoxForm(string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
    {
        this.Text = caption;
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.StartPosition = FormStartPosition.CenterParent;
        Size size = TextRenderer.MeasureText(text, this.Font, new(480, 0), TextFormatFlags.WordBreak) + new Size(8, 4);
        this.Controls.Add(new Label { Text = text, Bounds = new(new(16, 16), size) });
        string answers = new[] { "1", "12", "345", "672", "67", "42" }[(int)buttons];
        this.ClientSize = new(Math.Max(size.Width, answers.Length * 81) + 32, size.Height + 72);
        for (int i = 0; i < answers.Length; i++)
        {
            DialogResult answer = (DialogResult)(answers[i] - '0');
            SimpleButton button = new() { DialogResult = answer, Text = Localizer.Active.GetLocalizedString((StringId)("00145623"[(int)answer] - '0')), Location = new(this.ClientSize.Width - (answers.Length - i) * 81 - 12, this.ClientSize.Height - 36) };
            this.Controls.Add(button);
            if (answer == DialogResult.Cancel || answers.Length == 1)
            {
                this.CancelButton = button;
            }
            if (i == Math.Min((int)defaultButton >> 8, answers.Length - 1))
            {
                this.Shown += (s, e) => button.Select();
            }
        }
    }
}
