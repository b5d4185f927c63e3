/*
 * Checks the installer by calling non-public static methods of SetupBootstrapper through
 * reflection. Installing copies files into a folder under local application data and points the
 * current user's screen saver values at the copied .scr file. It also saves the given name as a
 * setting. The tests check the folder contents, those registry values and the loaded settings, and
 * also that installation fails with a message when the Control Panel\Desktop key is absent.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

public class SetupTests
{
    static readonly string Dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FlipNest");
    /// <summary>
    /// An exception thrown inside the invoked method arrives wrapped in a
    /// TargetInvocationException, which is why the tests read InnerException.
    /// </summary>
    static object Call(string name, params object[] args) { return typeof(SetupBootstrapper).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args); }

    [Fact]
    public void InstallCopiesTheFilesAndMakesTheClockTheScreenSaver()
    {
        // Creating the key and disposing the handle at once ensures the install precondition
        // holds.
        Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop").Dispose();
        Registry.CurrentUser.DeleteSubKeyTree(Program.Key, false);
        Assert.StartsWith("# Flip Clock", (string)Call("Res", "README.md"));
        // Mono cannot activate WScript.Shell, so Install stops at the desktop shortcuts, after the files and registry values.
        var e = Assert.Throws<TargetInvocationException>(() => Call("InstallFiles", "  Robin Park "));
        Assert.Equal("Unmanaged activation is not supported", e.InnerException.Message);
        string[] files = { "Flip Clock.scr", "Flip Clock.ico", "Flip Clock Settings.cmd", "Launch Flip Clock.vbs", "README.md", "LICENSE.txt", "TERMS.txt", "Uninstall Flip Clock.ps1", "preview.png", "settings-preview.png" };
        // Sorted names are compared, so the folder must hold exactly these files and no others.
        Assert.Equal(files.OrderBy(f => f), Directory.GetFiles(Dir).Select(Path.GetFileName).OrderBy(f => f));
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Flip Clock.scr")), File.ReadAllBytes(Path.Combine(Dir, "Flip Clock.scr")));
        using (RegistryKey k = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop"))
            Assert.Equal(new object[] { Path.Combine(Dir, "Flip Clock.scr"), "1", "300" }, new[] { k.GetValue("SCRNSAVE.EXE"), k.GetValue("ScreenSaveActive"), k.GetValue("ScreenSaveTimeOut") });
        // Clearing both fields first proves that the name and the enabled Show name flag come from
        // what the install saved.
        Program.Name = ""; Program.ShowName = false;
        Program.Load();
        Assert.Equal("Robin Park", Program.Name);
        Assert.True(Program.ShowName);
    }

    [Fact]
    public void InstallStopsWithoutTheControlPanelDesktopKey()
    {
        Registry.CurrentUser.DeleteSubKeyTree(@"Control Panel\Desktop", false);
        var e = Assert.Throws<TargetInvocationException>(() => Call("InstallFiles", ""));
        Assert.Equal("Cannot configure screen saver", e.InnerException.Message);
    }
}
