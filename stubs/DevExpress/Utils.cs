// Stand-in for DevExpress.Utils, .Data and XtraEditors.Repository: not served by any registry; plain types.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.Utils
{
    public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
    }

    public class AppearanceObject
    {
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public AppearanceOptions Options { get; } = new();
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }

    public class KeyShortcut(Keys key)
    {
        public Keys Key { get; } = key;
    }
}

namespace DevExpress.Utils.Localization
{
    public abstract class XtraLocalizer<T>
    {
        public abstract string GetLocalizedString(T id);
    }
}

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : ISupportInitialize
    {
        private bool readOnly;
        private string caption;
        private RepositoryItem calendar;
        internal Action Changed;

        public bool ReadOnly { get => this.readOnly; set { this.readOnly = value; this.Changed?.Invoke(); } }
        public string Caption { get => this.caption; set { this.caption = value; this.Changed?.Invoke(); } }
        public EditorButtonCollection Buttons { get; } = new();
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
        public RepositoryItem CalendarTimeProperties => this.calendar ??= new();

        /// <summary>
        /// Empty here, so each property change fires Changed at once; a DevExpress RepositoryItem
        /// holds back updates between BeginInit and EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit() => this.Changed?.Invoke();
    }
}
