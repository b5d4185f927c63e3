/*
 * Checks the settings window and the preview mode. The first test finds controls by type and
 * caption anywhere under a Settings form and changes them. It checks that each change goes
 * straight into Program's static fields, and that Save hides the window and writes the values to
 * the registry. The second test hosts a Clock in a panel by handle and uses Pump to wait until its
 * size follows the panel. It then calls the entry point with preview arguments that must start
 * nothing.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Walks the tree depth-first, yielding each child before its descendants, so controls nested
    /// inside panels are found too.
    /// </summary>
    static IEnumerable<Control> All(Control c) { return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x))); }

    [Fact]
    public void TheControlsWriteThroughAndSavePersistsThem()
    {
        Registry.CurrentUser.DeleteSubKeyTree(Program.Key, false);
        // Known starting values make the effect of each control visible in the assertions below.
        Program.Hour24 = false; Program.ShowName = Program.Seconds = true; Program.Brightness = 100; Program.Name = "";
        using (var s = new Settings())
        {
            s.Show();
            var controls = All(s).ToList();
            CheckBox am = controls.OfType<CheckBox>().Single(c => c.Text == "Show AM / PM"), showName = controls.OfType<CheckBox>().Single(c => c.Text == "Show name");
            TextBox name = controls.OfType<TextBox>().Single();
            // Choosing the second entry of the only combo box turns Hour24 on, and the AM/PM box
            // is expected to be disabled as a result.
            controls.OfType<ComboBox>().Single().SelectedIndex = 1;
            Assert.True(Program.Hour24);
            Assert.False(am.Enabled);
            controls.OfType<CheckBox>().Single(c => c.Text == "Show seconds").Checked = false;
            name.Text = "Sam Lee";
            showName.Checked = false;
            // Clearing Show name disables the name box, but the name typed before stays in
            // Program.Name.
            Assert.False(name.Enabled);
            controls.OfType<TrackBar>().First().Value = 40;
            Assert.Equal(new object[] { false, "Sam Lee", false, 40 }, new object[] { Program.Seconds, Program.Name, Program.ShowName, Program.Brightness });
            controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            Assert.False(s.Visible);
        }
        // Most fields are overwritten with other values before Load, so the final check can only
        // pass if the values came from the registry.
        Program.Hour24 = Program.Seconds = Program.ShowName = true; Program.Brightness = 100; Program.Name = "";
        Program.Load();
        Assert.Equal(new object[] { true, false, "Sam Lee", false, 40 }, new object[] { Program.Hour24, Program.Seconds, Program.Name, Program.ShowName, Program.Brightness });
    }

    [Fact]
    public void APreviewFillsItsHostAndFollowsItsSize()
    {
        using (var host = new Form())
        using (var panel = new Panel { Size = new Size(400, 300) })
        {
            host.Controls.Add(panel);
            host.Show();
            // The clock is given the panel's window handle as its host.
            using (var clock = new Clock(Screen.PrimaryScreen, panel.Handle))
            {
                clock.Show();
                // The size change reaches the clock through the message loop, so Pump waits for it
                // before asserting.
                ScreenSaverTests.Pump(() => clock.ClientSize == panel.ClientSize);
                Assert.Equal(panel.ClientSize, clock.ClientSize);
                panel.Size = new Size(360, 200);
                ScreenSaverTests.Pump(() => clock.ClientSize == panel.ClientSize);
                Assert.Equal(panel.ClientSize, clock.ClientSize);
            }
        }
        // A handle of 0, or one that is not a number, starts nothing.
        ScreenSaverTests.Main("/p", "0");
        ScreenSaverTests.Main("/p:host");
        Assert.Empty(Application.OpenForms.Cast<Form>());
    }
}
