using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Regent;
using Torvoza.Controls;
using Torvoza.Eip;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScReturnStoreTests;

// Opens the form as Host does, over a copy of the seed database, and plays the user: keys, clicks, message box answers.
public static class Ui
{
    /// <summary>
    /// Static and shared by all tests, which is why test parallelization is off for the assembly.
    /// </summary>
    public static readonly List<string> Messages = new List<string>();
    private static readonly Queue<string> Answers = new Queue<string>();
    /// <summary>
    /// A Windows Forms timer ticks only in its creating thread's message loop, so each thread keeps
    /// its own.
    /// </summary>
    [ThreadStatic]
    private static System.Windows.Forms.Timer timer;

    public static FormScReturnStore Open(params string[] args)
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        // Each Open works on its own copy, so no test sees another's bills.
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Torvoza.xml"), file);
        RegentServer.DataFile = file;
        // The form reads its print layouts beside the program, which here is the test host.
        string folder = Path.Combine(Application.StartupPath, "PrintSchema", "ReportSchema");
        Directory.CreateDirectory(folder);
        // The folder outlives a test run, so the layout file is overwritten.
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintSchema", "ReportSchema", "ScReturnStore.repx"), Path.Combine(folder, "ScReturnStore.repx"), true);
        return Start(args);
    }

    public static FormScReturnStore Start(params string[] args)
    {
        // Leftover answers from an earlier form must not answer this form's dialogs.
        Messages.Clear();
        Answers.Clear();
        Dialogs.Clear();
        if (timer == null)
        {
            timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) => AnswerDialogs();
            timer.Start();
        }
        FormScReturnStore form = Host.Program.CreateForm(args);
        form.Show();
        // The form is ready once the supplier picker has data, and tests type into it straight
        // away.
        Pump(() => Get<SelectControl>(form, "bteSupply_No").DataSource != null);
        return form;
    }

    // Answers the open message box with the queued button text, else its first button; other dialogs by the given action.
    public static readonly Queue<Action<Form>> Dialogs = new Queue<Action<Form>>();
    // A dialog is answered a tick after it shows; one left open 5 s later is closed, so its test fails and does not hang.
    private static readonly Dictionary<Form, int> Ticks = new Dictionary<Form, int>();

    private static void AnswerDialogs()
    {
        foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
        {
            // A new dialog starts at 0.
            Ticks.TryGetValue(dialog, out int ticks);
            Ticks[dialog] = ++ticks;
            if (ticks == 100)
            {
                dialog.Close();
            }
            // Each dialog is handled once, at the second tick (50–100 ms after it shows), not
            // again while it closes.
            if (ticks != 2)
            {
                continue;
            }
            XtraMessageBoxForm box = dialog as XtraMessageBoxForm;
            if (box == null)
            {
                (Dialogs.Count > 0 ? Dialogs.Dequeue() : f => f.Close())(dialog);
                continue;
            }
            Messages.Add(box.Controls.OfType<Label>().First().Text);
            string answer = Answers.Count > 0 ? Answers.Dequeue() : null;
            // With no queued answer the first button is clicked. A queued text that matches no
            // button throws, failing the test.
            box.Controls.OfType<SimpleButton>().First(b => answer == null || b.Text == answer).PerformClick();
        }
    }

    public static void Pump(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        // Asserts again so that the 10 s timeout fails the test instead of returning quietly.
        Assert.True(done());
    }

    public static T Get<T>(object target, string name)
    {
        // GetField does not return private fields declared on base classes, so each base type is
        // searched.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null)
            {
                return (T)field.GetValue(target);
            }
        }
        throw new MissingFieldException(name);
    }

    // Answers the next file dialog with the path.
    public static void FileDialog(string path)
    {
        Dialogs.Enqueue(f =>
        {
            f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            f.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
        });
    }

    public static void Click(FormScReturnStore form, ToolbarItems item, params string[] answers)
    {
        foreach (string answer in answers)
        {
            Answers.Enqueue(answer);
        }
        Press(Get<ToolbarManager>(form, "_BarManager").GetBarItem(item));
    }

    // Clicks a tool bar or menu item; a user can click only an enabled one.
    public static void Press(DevExpress.XtraBars.BarItem item)
    {
        Assert.True(item.Enabled, item.Caption);
        item.PerformClick();
        Application.DoEvents();
    }

    public static void Key(Control control, Keys key)
    {
        control.Focus();
        // Focused first, so key handlers see the control as a user leaves it.
        Call(control, typeof(Control), "OnKeyDown", new KeyEventArgs(key));
    }

    // Raises a control's event through its protected On... method, as the control does on user input.
    public static void Call(object target, Type type, string method, EventArgs e)
    {
        type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { e });
        Application.DoEvents();
    }

    public static void Type(Control control, string text)
    {
        // Enter commits the typed text, as a user's Enter does.
        control.Text = text;
        Key(control, Keys.Enter);
    }

    public static void Scan(FormScReturnStore form, string barcode)
    {
        Type(Get<TextEdit>(Get<GoodsIntegrateInputer>(form, "goodsIntegrateInputer1").barcodeScan1, "_TxtBarcode"), barcode);
    }

    // Types a value into a grid cell as a user does: edit the cell, type, leave it.
    public static void TypeCell(DataGridView grid, string field, string text)
    {
        grid.Focus();
        // The column is chosen by its bound field, not by its caption.
        grid.CurrentCell = grid.CurrentRow.Cells.Cast<DataGridViewCell>().First(c => c.OwningColumn.DataPropertyName == field);
        grid.BeginEdit(true);
        grid.EditingControl.Text = text;
        grid.EndEdit();
        Application.DoEvents();
    }

    public static DataTable Table(string name, string filter = "")
    {
        // Reads the data file directly, bypassing the form.
        return new RegentServer().Select(name, filter);
    }

    // New bill for the supplier with the scanned labels, saved; returns its number.
    public static string NewBill(FormScReturnStore form, string supplier, params string[] labels)
    {
        Click(form, ToolbarItems.New);
        Type(Get<SelectControl>(form, "bteSupply_No"), supplier);
        foreach (string label in labels)
        {
            Scan(form, label);
        }
        Click(form, ToolbarItems.Save);
        return Get<TextEdit>(form, "txtReturnID").Text;
    }
}

// Each test gets the form opened as Host opens it, over a fresh copy of the seed.
public abstract class FormTest : IDisposable
{
    /// <summary>
    /// xUnit makes one instance per test, so each test opens its own form and Dispose closes it.
    /// </summary>
    protected readonly FormScReturnStore form = Ui.Open();

    public void Dispose()
    {
        this.form.Dispose();
    }
}
