/*
 * Builds one SysCommandForm that holds several Tools.Windows controls in a FlowLayoutPanel, each
 * set up with sample values, adds an About item to the form's system menu whose click writes to
 * the console, and runs the form.
 */
using System;
using System.Windows.Forms;
using Tools.Windows.Components;
using Tools.Windows.SystemMenu;

// Shows the Tools.Windows controls in one form.
static class Program
{
    /// <summary>
    /// Windows Forms needs its UI thread to be a single-threaded apartment, so Main carries this
    /// attribute before any control is created.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
        var form = new SysCommandForm { Text = "Tools.Windows controls", Width = 520, Height = 420 };
        var flow = new FlowLayoutPanel { Dock = DockStyle.Fill };
        var bits = new ByteBits { Byte = 0x5A };
        var mux = new MuxRelayBits(6);
        mux.InitializeComponentLocal();
        var hms = new HMSbox { Seconds = 3723 };
        var objectBox = new ObjectBox { Text = "object", Width = 150 };
        var combo = new Tools.Windows.Components.ComboBox { Width = 150 };
        combo.Items.AddRange(new object[] { "first", "---", "second" });
        var tree = new ExpTree { Width = 220, Height = 120 };
        tree.ShowTree(Environment.CurrentDirectory);
        var console = new ConsoleTextBoxOutput { Dock = DockStyle.None, Width = 480, Height = 80 };
        flow.Controls.AddRange(new Control[] { bits, mux, hms, objectBox, combo, new PasswordControl(), tree, console });
        form.Controls.Add(flow);
        new SystemMenuManager(form, form).AddTextItem("About").Clicked += (s, e) => Console.WriteLine("About clicked");
        form.Shown += (s, e) => Console.WriteLine("Console output shows here.");
        // Application.Run blocks in the message loop until the form is closed.
        Application.Run(form);
    }
}
