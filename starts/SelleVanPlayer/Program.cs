using System;
using System.Windows;
using ObreVel.Converters;
using ObreVel.Core;
using ObreVel.Favorites;
using ObreVel.Managers;
using ObreVel.Pages;
using ObreVel.Screens;
using ObreVel.Utilities;
using ObreVel.Windows;

// The full player: sets up what QPSelleVan.Initialize sets up for the control, then shows the
// main window.
internal static class Program
{
    [STAThread]
    private static void Main()
    {
        // The trailing separator is removed so that appending "\\SBProfile.xml" below gives no
        // doubled separator.
        string installDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        string basePath = Utils.GetLocationSDKPath();
        var app = new Application();
        var directory = new TalneVioXAML();

        // These resources are added before any window loads, so that lookups by these keys in its
        // XAML resolve. The keys must match what the XAML uses.
        app.Resources.Add("PathConverter", new PathConverter());
        app.Resources.Add("IndexConverter", new IndexConverter());
        app.Resources.Add("AutoPreviewModes", new AutoPreviewModes());
        app.Resources.Add("SortModes", new SortModes());
        app.Resources.Add("IxdarelDirectory", directory);
        app.Resources.Add("FavoritesDirectory", new FavoritesBar());

        var options = new OptionsManager(basePath + "\\GlobalOptions.xml");
        PagePlayVideo.PlayersManager.SetOptionsManager(options);
        // The skin is set before the window is created so that its style can be found.
        new SkinManager().SetSkin(basePath + "\\skin\\");
        directory.LoadProfile(installDir + "\\SBProfile.xml");
        directory.IxdarelList.IxdarelAutoUpdateProperties = true;
        directory.IxdarelList.IxdarelAutoSessionOpen = true;

        var language = new LanguageManager();
        language.LoadFromFile(basePath + "\\Language.xml");
        var window = new SelleVanWindow { Width = 800, Height = 600 };
        // A window built in code takes its skin style only once initialized; until then it has
        // no template to apply.
        window.BeginInit();
        window.EndInit();
        window.ApplyTemplate();
        window.languageManager = language;
        // A skin whose template has no PART_screenPlayer gives null here.
        var screenPlayer = (ScreenPlayer)window.Template.FindName("PART_screenPlayer", window);
        screenPlayer.ApplyTemplate();
        ((ScreenVideo)screenPlayer.GetChild("PART_ScreenVideo")).SelleVanInstallDir = installDir;
        options.LoadFromFile();

        app.Run(window);

        // These run after the window closes. The directory is disposed last because UpdateProfile
        // still uses it.
        options.SaveToFile();
        directory.UpdateProfile();
        PagePlayVideo.PlayersManager.ReleasePlayers();
        directory.DisposeManagedResources();
    }
}
