using System;
using System.Windows.Forms;
using QPSelleVanControl;

// An example host of the QPSelleVan control: it creates the control, loads the box profile that
// lies beside this program, starts the stream of one box and logs the control's events.
internal static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        // The first argument picks the box; without it the fixed ID is used.
        string finderId = args.Length > 0 ? args[0] : "3F6A9C12B4E07D5581C2A9E4F0B7D361";
        var form = new Form { Text = "QPSelleVan host", Width = 1000, Height = 800 };
        var log = new ListBox { Dock = DockStyle.Bottom, Height = 120 };
        var control = new QPSelleVan { Dock = DockStyle.Fill };
        Action<string> write = text => log.Items.Add(DateTime.Now.ToLongTimeString() + "  " + text);

        // The install dir is set and the stream started only once the control reports Initialized,
        // with the dir set first.
        control.Initialized += () =>
        {
            write("initialized");
            control.SetSelleVanInstallDir(Application.StartupPath);
            control.StartStream(finderId);
        };
        control.IxdarelConnected += () => write("box connected");
        control.UnconfiguredIxdarelConnected += () => write("unconfigured box connected");
        control.PasswordIncorrect += () => write("password incorrect");
        control.StreamBusy += () => write("box busy");
        control.IxdarelConnectionError += () => write("connection error");
        control.IxdarelDisconnected += () => write("box disconnected");
        control.IxdarelInputsLoaded += () => write("inputs loaded");
        control.StreamStarted += () => write("stream started");
        control.StreamStopped += () => write("stream stopped");
        // Only this button acts on the stream; the other buttons just log.
        control.BtnStopVideoPressed += () => { write("stop pressed"); control.StopStream(); };
        control.BtnScreenShotPressed += () => write("screenshot pressed");
        control.BtnReturnPressed += () => write("return pressed");
        control.BtnQuickPlayPressed += () => write("quick play pressed");
        control.BtnLaunchSelleVanPressed += () => write("launch pressed");
        control.BtnHelpPressed += () => write("help pressed");
        control.MenuAboutPressed += () => write("about pressed");
        control.BtnMinimizePressed += () => write("minimize pressed");
        control.BtnRestorePressed += () => write("restore pressed");
        // Closing the form raises FormClosing, so this path also deinitializes the control.
        control.BtnClosePressed += () => form.Close();
        form.FormClosing += (sender, e) => control.Deinitialize();

        // WinForms docks from the last-added control, so the log takes the bottom strip first and
        // the Fill control gets the rest.
        form.Controls.Add(control);
        form.Controls.Add(log);
        Application.Run(form);
    }
}
