/*
 * Checks the screen saver through its entry point, which is reached by reflection because it is
 * not public. The tests also check its full-screen forms, its preview image, its hourly quote and
 * its registry-backed settings. The settings key under the current user is shared by every test,
 * so parallel runs are turned off for the assembly, and each test writes the values it needs
 * before calling in. Main here forwards arguments to the program's Main. Pump runs the message
 * loop until a condition holds or three seconds pass, and the settings tests reuse both helpers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScreenSaverTests
{
    internal static void Main(params string[] args)
    {
        // The args array is wrapped in an object array so reflection passes it as the single
        // string[] parameter instead of spreading it into separate arguments.
        typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
    }
    internal static void Pump(Func<bool> done)
    {
        // DoEvents runs until done returns true or the deadline passes, so a condition that never
        // holds ends the wait instead of hanging; callers assert the condition themselves
        // afterwards.
        for (DateTime end = DateTime.Now.AddSeconds(3); !done() && DateTime.Now < end; ) Application.DoEvents();
    }

    [Fact]
    public void FullScreenShowsTheSavedSettingsOnEveryScreenAndEndsOnAClick()
    {
        // Passing false means a missing key is not an error; wiping the key keeps values left by
        // other tests out of this one.
        Registry.CurrentUser.DeleteSubKeyTree(Program.Key, false);
        // Background is stored as an ARGB integer, which is how the form colours are compared
        // below.
        using (RegistryKey k = Registry.CurrentUser.CreateSubKey(Program.Key)) { k.SetValue("All", 1); k.SetValue("Name", "Sam Lee"); k.SetValue("Background", Color.Navy.ToArgb()); }
        var shown = new List<Rectangle>();
        EventHandler idle = null;
        idle = delegate
        {
            // The handler removes itself first so it runs on only the first idle after the forms
            // appear; otherwise every later idle would click again.
            Application.Idle -= idle;
            foreach (Form f in Application.OpenForms) { Assert.Equal(Color.Navy.ToArgb(), f.BackColor.ToArgb()); shown.Add(f.Bounds); }
            // OnMouseDown is protected, so a left click at 0,0 is raised on the first open form by
            // reflection; the test expects this to close every form and let Main return.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Application.OpenForms[0], new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
        };
        Application.Idle += idle;
        // Main blocks in the message loop until the click ends it, which is why the checks run
        // inside the idle handler while the forms are still open.
        Main();
        Assert.Equal("Sam Lee", Program.Name);
        // Sorting both sides by width makes the comparison ignore the order in which the forms
        // opened; with All set to 1, one form per screen is expected.
        Assert.Equal(Screen.AllScreens.Select(s => s.Bounds).OrderBy(b => b.Width), shown.OrderBy(b => b.Width));
        Assert.Empty(Application.OpenForms.Cast<Form>());
    }

    [Fact]
    public void TestModeWritesThePreviewWithoutReadingTheSavedSettings()
    {
        // A brightness of 15 is saved, yet the in-memory 100 must survive the call, which shows
        // that /test does not load the saved settings.
        using (RegistryKey k = Registry.CurrentUser.CreateSubKey(Program.Key)) k.SetValue("Brightness", 15);
        Program.Brightness = 100;
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "preview.png");
        // Deleting the old image first means the bitmap opened below can only be one written by
        // this run.
        File.Delete(file);
        Main("/test");
        Assert.Equal(100, Program.Brightness);
        using (var bmp = new Bitmap(file))
        {
            Assert.Equal(new Size(1280, 800), bmp.Size);
            // At 42 seconds the seconds card is drawn in the first of the second colours.
            Assert.Contains(Enumerable.Range(0, bmp.Width / 4).SelectMany(x => Enumerable.Range(0, bmp.Height / 4).Select(y => bmp.GetPixel(x * 4, y * 4))), c => c.R == 255 && c.G == 92 && c.B == 92);
        }
    }

    [Fact]
    public void TheQuoteStaysForAnHourAndChangesWithEachHourAndDay()
    {
        DateTime day = new DateTime(2026, 3, 4);
        // Maps a day to the quotes returned at each of its 24 whole hours.
        Func<DateTime, string[]> hours = d => Enumerable.Range(0, 24).Select(h => Program.GetHourlyQuote(d.AddHours(h))).ToArray();
        string[] today = hours(day);
        // Twenty-four distinct values means no two hours of one day share a quote.
        Assert.Equal(24, today.Distinct().Count());
        // 9:59 gives the same quote as 9:00, so only the hour, not the minute, selects it.
        Assert.Equal(today[9], Program.GetHourlyQuote(day.AddHours(9).AddMinutes(59)));
        // The arrays are compared whole, so this passes if at least one hour differs on the next
        // day.
        Assert.NotEqual(today, hours(day.AddDays(1)));
    }

    [Fact]
    public void LoadClampsOutOfRangeValues()
    {
        // Two values sit below their range and two above it; the expected results show 5 raised to
        // 15, 500 cut to 100, 10 raised to 60 and 999 cut to 150.
        using (RegistryKey k = Registry.CurrentUser.CreateSubKey(Program.Key)) { k.SetValue("Brightness", 5); k.SetValue("Size", 500); k.SetValue("DigitFont", 10); k.SetValue("TextFont", 999); }
        Program.Load();
        Assert.Equal(new[] { 15, 100, 60, 150 }, new[] { Program.Brightness, Program.Size, Program.DigitFont, Program.TextFont });
    }

    [Fact]
    public void SaveAndLoadRoundTripEverySetting()
    {
        // Colours are taken as ARGB integers because Color equality also compares whether a colour
        // is a named one, and a loaded colour may not be.
        Func<object[]> all = () => new object[] { Program.Hour24, Program.Portrait, Program.Flaps, Program.Seconds, Program.All, Program.ShowAmPm, Program.ShowDate, Program.ShowName, Program.ShowQuote, Program.Digits.ToArgb(), Program.Cards.ToArgb(), Program.Background.ToArgb(), Program.NameColor.ToArgb(), Program.Brightness, Program.Size, Program.DigitFont, Program.TextFont, Program.Name };
        // The booleans are split into two groups with opposite values, and the fonts differ from
        // Size by 50, so a swapped or unsaved field changes the snapshot.
        Action<bool, Color, int> set = (b, c, n) =>
        {
            Program.Hour24 = Program.Portrait = Program.All = b; Program.Flaps = Program.Seconds = Program.ShowAmPm = Program.ShowDate = Program.ShowName = Program.ShowQuote = !b;
            Program.Digits = Program.Cards = Program.Background = Program.NameColor = c;
            Program.Brightness = Program.Size = n; Program.DigitFont = Program.TextFont = n + 50; Program.Name = "N" + n;
        };
        set(true, Color.Orange, 40);
        object[] saved = all();
        Program.Save();
        set(false, Color.Teal, 90);
        Program.Load();
        Assert.Equal(saved, all());
    }
}
