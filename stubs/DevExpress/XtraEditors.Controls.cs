// Stand-in for DevExpress XtraEditors.Controls (editor buttons, localizer): not served by any registry.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Localization;

namespace DevExpress.XtraEditors.Controls;

public enum StringId { XtraMessageBoxOkButtonText, XtraMessageBoxCancelButtonText, XtraMessageBoxYesButtonText, XtraMessageBoxNoButtonText, XtraMessageBoxAbortButtonText, XtraMessageBoxRetryButtonText, XtraMessageBoxIgnoreButtonText }
public enum ButtonPredefines { Glyph, Ellipsis, Combo, DropDown, OK, Close, Delete, Plus, Minus, Search, Clear }
public enum EditValueChangedFiringMode { Default, Buffered }
public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);

public class Localizer : XtraLocalizer<StringId>
{
    public static XtraLocalizer<StringId> Active { get; set; } = new Localizer();

    /// <summary>
    /// Always returns these fixed Chinese texts whatever the UI culture, where the DevExpress
    /// default localizer gives English ones.
    /// </summary>
    public override string GetLocalizedString(StringId id) => "确定 取消 是 否 中止 重试 忽略".Split(' ')[(int)id];
}

public class EditorButton(ButtonPredefines kind = ButtonPredefines.Ellipsis)
{
    /// <summary>
    /// Keeps only caption, enabled, visible and shortcut and drops the other arguments, unlike
    /// DevExpress, which stores them on the button.
    /// </summary>
    public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation, Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip, object tag, object superTip, bool enableImageTransparency) : this(kind)
    {
        (this.Caption, this.Enabled, this.Visible, this.Shortcut) = (caption, enabled, visible, shortcut);
    }

    public ButtonPredefines Kind { get; set; } = kind;
    public string Caption { get; set; }
    public KeyShortcut Shortcut { get; set; }
    public bool Visible { get; set; } = true;
    public bool Enabled { get; set; } = true;
}

public class EditorButtonCollection : Collection<EditorButton>
{
    internal Action Changed;

    public void AddRange(EditorButton[] buttons) => Array.ForEach(buttons, this.Add);

    protected override void InsertItem(int index, EditorButton item)
    {
        base.InsertItem(index, item);
        this.Changed?.Invoke();
    }
}

public class ButtonPressedEventArgs(EditorButton b) : EventArgs
{
    public EditorButton Button { get; } = b;
}

public class BaseContainerValidateEditorEventArgs(object value) : EventArgs
{
    public object Value { get; set; } = value;
    public bool Valid { get; set; } = true;
    public string ErrorText { get; set; }
}
