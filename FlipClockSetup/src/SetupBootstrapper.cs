/*
 * Installs a screen saver whose files are embedded in the assembly as manifest resources. A dark,
 * fixed-size dialog lets the user read the readme and the license text and optionally enter a
 * name. It enables Install only while the agreement box is ticked. Install copies each listed
 * resource into a folder under local app data, points the current user's screen saver registry
 * values at the copied .scr, stores a trimmed name if one was given, creates two desktop shortcuts
 * through the WScript.Shell COM object and opens the screen saver settings page. Main sets Scale
 * from the screen DPI before any Px call, and all layout sizes pass through Px.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal static class SetupBootstrapper
{
    /// <summary>
    /// Builds the path again on each access, so every caller gets the same folder under
    /// LocalApplicationData.
    /// </summary>
    private static string Dir { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FlipNest"); } }
    /// <summary>
    /// Ratio of screen DPI to 96, never below 1; at 144 DPI it is 1.5, so a design width of 520
    /// becomes 780 pixels.
    /// </summary>
    private static float Scale = 1;
    private static readonly string[] Files = new string[] { "Flip Clock.scr", "Flip Clock.ico", "Flip Clock Settings.cmd", "Launch Flip Clock.vbs", "README.md", "LICENSE.txt", "TERMS.txt", "Uninstall Flip Clock.ps1", "preview.png", "settings-preview.png" };
    /// <summary>
    /// Rounds to the nearest pixel, e.g. Px(101) at scale 1.25 gives 126.25, which becomes 126.
    /// </summary>
    private static int Px(float n) { return (int)Math.Round(n * Scale); }
    /// <summary>
    /// Maps a file name to its resource name by turning spaces and dots into underscores, so
    /// "LICENSE.txt" looks up "payload_LICENSE_txt"; InstallFiles builds keys the same way.
    /// </summary>
    private static string Res(string f)
    {
        using (Stream st = Assembly.GetExecutingAssembly().GetManifestResourceStream("payload_" + f.Replace(' ', '_').Replace('.', '_')))
        {
            if (st == null) throw new InvalidDataException("Missing " + f);
            using (StreamReader r = new StreamReader(st)) return r.ReadToEnd();
        }
    }
    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        // Must run before any Px call below; the floor of 1 keeps the layout from shrinking below
        // its design size on low-DPI screens.
        using (Graphics dg = Graphics.FromHwnd(IntPtr.Zero)) Scale = Math.Max(1f, dg.DpiX / 96f);
        using (Form f = new Form())
        {
        f.Text = "Flip Clock Setup";
        f.StartPosition = FormStartPosition.CenterScreen;
        f.FormBorderStyle = FormBorderStyle.FixedDialog;
        f.MaximizeBox = false; f.MinimizeBox = false;
        f.ClientSize = new Size(Px(520), Px(340));
        f.BackColor = Color.FromArgb(23, 25, 30);
        f.ForeColor = Color.White;
        f.Font = new Font("Segoe UI", 10);
        // Reuses the icon embedded in the running executable's own file.
        f.Icon = Icon.ExtractAssociatedIcon(Assembly.GetExecutingAssembly().Location);
        Label t = new Label { Text = "Install Flip Clock", Font = new Font("Segoe UI", 21, FontStyle.Bold), AutoSize = true, Location = new Point(Px(24), Px(20)) };
        Label d = new Label { Text = "Install the flip clock, settings, and desktop shortcuts.", AutoSize = true, Location = new Point(Px(28), Px(69)) };
        // The control multiplies its font size and sweep geometry by DpiScale, so it needs the
        // same Scale as the dialog.
        SweepLabel sn = new SweepLabel { Text = "Designed and Developed by Alex Morgan", Location = new Point(Px(28), Px(101)), Size = new Size(Px(465), Px(27)), Font = new Font("Segoe UI", 12), DpiScale = Scale };
        LinkLabel r = new LinkLabel { Text = "Read README", AutoSize = true, Location = new Point(Px(28), Px(132)), LinkColor = Color.FromArgb(150, 195, 255) };
        // The resource is read again on every click rather than cached.
        r.LinkClicked += delegate { Show(f, "Flip Clock README", Res("README.md")); };
        LinkLabel lic = new LinkLabel { Text = "View License & Terms", AutoSize = true, Location = new Point(Px(145), Px(132)), LinkColor = Color.FromArgb(150, 195, 255) };
        // Shows both documents in one viewer, with a heading line between them.
        lic.LinkClicked += delegate { Show(f, "License and Terms", Res("LICENSE.txt") + "\r\n\r\nTERMS AND CONDITIONS\r\n\r\n" + Res("TERMS.txt")); };
        Label ln = new Label { Text = "Name to show on the clock (optional)", AutoSize = true, Location = new Point(Px(28), Px(169)) };
        TextBox nameBox = new TextBox { Location = new Point(Px(28), Px(195)), Size = new Size(Px(460), Px(28)), MaxLength = 40 };
        CheckBox agree = new CheckBox { Text = "I agree to the License and Terms", AutoSize = true, Location = new Point(Px(28), Px(237)) };
        Button install = new Button { Text = "Install", Location = new Point(Px(368), Px(285)), Size = new Size(Px(120), Px(34)), BackColor = Color.FromArgb(65, 111, 90), ForeColor = Color.White, FlatStyle = FlatStyle.Flat, Enabled = false };
        // Install is clickable only while the box is checked.
        agree.CheckedChanged += delegate { install.Enabled = agree.Checked; };
        install.Click += delegate
        {
            // The dialog closes only after a full install; on any exception the message is shown
            // and the dialog stays open for another try, with files copied before the failure left
            // in place.
            try { InstallFiles(nameBox.Text); MessageBox.Show(f, "Flip Clock is installed. Choose Flip Clock and click Apply in Screen Saver Settings.", "Setup complete", MessageBoxButtons.OK, MessageBoxIcon.Information); f.Close(); }
            catch (Exception x) { MessageBox.Show(f, x.Message, "Setup error", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        };
        f.Controls.AddRange(new Control[] { t, d, sn, r, lic, ln, nameBox, agree, install });
        f.AcceptButton = install;
        Application.Run(f);
        }
    }
    /// <summary>
    /// Modal read-only text viewer centred on the owner, with a Close button docked along the
    /// bottom.
    /// </summary>
    private static void Show(IWin32Window owner, string title, string body)
    {
        using (Form f = new Form())
        {
        f.Text = title;
        f.StartPosition = FormStartPosition.CenterParent;
        f.Size = new Size(Px(700), Px(560));
        RichTextBox tx = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, Text = body, BackColor = Color.FromArgb(30, 32, 37), ForeColor = Color.White, Font = new Font("Segoe UI", 11) };
        Button x = new Button { Text = "Close", Dock = DockStyle.Bottom, Height = Px(44) };
        x.Click += delegate { f.Close(); };
        f.Controls.Add(tx); f.Controls.Add(x);
        f.ShowDialog(owner);
        }
    }
    /// <summary>
    /// Files are copied first so the registry value and shortcuts written afterwards point at files
    /// that exist; File.Create overwrites copies from an earlier install.
    /// </summary>
    private static void InstallFiles(string n)
    {
        Directory.CreateDirectory(Dir);
        Assembly a = Assembly.GetExecutingAssembly();
        foreach (string file in Files)
        {
            string key = "payload_" + file.Replace(' ', '_').Replace('.', '_');
            using (Stream src = a.GetManifestResourceStream(key))
            {
                // A missing resource stops the loop, so only the files before it in Files are
                // copied.
                if (src == null) throw new InvalidDataException("Missing installer file: " + file);
                using (FileStream dst = File.Create(Path.Combine(Dir, file))) src.CopyTo(dst);
            }
        }
        // Opened writable; OpenSubKey returns null when the key is absent, which is turned into an
        // error.
        using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", true))
        {
            if (k == null) throw new InvalidOperationException("Cannot configure screen saver");
            k.SetValue("SCRNSAVE.EXE", Path.Combine(Dir, "Flip Clock.scr"), Microsoft.Win32.RegistryValueKind.String);
            k.SetValue("ScreenSaveActive", "1", Microsoft.Win32.RegistryValueKind.String);
            // Values are written as strings; 300 seconds gives a five-minute idle timeout.
            k.SetValue("ScreenSaveTimeOut", "300", Microsoft.Win32.RegistryValueKind.String);
        }
        // A blank or whitespace-only name writes nothing, so any name stored earlier stays
        // unchanged.
        if (!string.IsNullOrWhiteSpace(n))
        {
            using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\FlipNest"))
            {
                k.SetValue("Name", n.Trim(), Microsoft.Win32.RegistryValueKind.String);
                k.SetValue("ShowName", 1, Microsoft.Win32.RegistryValueKind.DWord);
            }
        }
        string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        Shortcut(Path.Combine(desktop, "Flip Clock.lnk"), Path.Combine(Dir, "Launch Flip Clock.vbs"));
        Shortcut(Path.Combine(desktop, "Flip Clock Settings.lnk"), Path.Combine(Dir, "Flip Clock Settings.cmd"));
        // Opens the screen saver page of Display settings so the user can apply the choice.
        System.Diagnostics.Process.Start("control.exe", "desk.cpl,,@screensaver");
    }
    /// <summary>
    /// Creates a .lnk through late-bound COM calls on WScript.Shell, giving it the install folder
    /// as working directory and the copied .ico as icon, then releases both COM objects.
    /// </summary>
    private static void Shortcut(string path, string target)
    {
        Type t = Type.GetTypeFromProgID("WScript.Shell");
        object sh = Activator.CreateInstance(t);
        object s = t.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, sh, new object[] { path });
        Type st = s.GetType();
        st.InvokeMember("TargetPath", BindingFlags.SetProperty, null, s, new object[] { target });
        st.InvokeMember("WorkingDirectory", BindingFlags.SetProperty, null, s, new object[] { Dir });
        st.InvokeMember("IconLocation", BindingFlags.SetProperty, null, s, new object[] { Path.Combine(Dir, "Flip Clock.ico") });
        st.InvokeMember("Save", BindingFlags.InvokeMethod, null, s, null);
        Marshal.FinalReleaseComObject(s); Marshal.FinalReleaseComObject(sh);
    }
}
/// <summary>
/// Draws its Text as grey glyphs with a soft white band sliding left to right through the letters.
/// </summary>
class SweepLabel : Control
{
    /// <summary>
    /// Band width in unscaled pixels; it is multiplied by DpiScale wherever it is drawn.
    /// </summary>
    private const float Band = 115f;
    /// <summary>
    /// 25 ms ticks give about 40 repaints per second.
    /// </summary>
    private readonly Timer timer = new Timer { Interval = 25 };
    /// <summary>
    /// Starts one band width to the left of the control, so the band enters from outside.
    /// </summary>
    private float offset = -Band;
    public float DpiScale = 1f;
    public SweepLabel()
    {
        // Double buffering with all painting done in WM_PAINT keeps these frequent repaints from
        // flickering.
        SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        BackColor = Color.FromArgb(23, 25, 30);
        // At scale 1 and a width of 465, the band moves 3 pixels per tick from -115 to past 465,
        // about 194 ticks or 4.9 seconds, then jumps back off the left edge.
        timer.Tick += delegate { offset += 3f * DpiScale; if (offset > Width) offset = -Band * DpiScale; Invalidate(); };
        timer.Start();
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        Font fnt = Font;
        using (GraphicsPath path = new GraphicsPath())
        {
            // The em size is the font size multiplied by DpiScale, and the text starts 2 scaled
            // pixels down.
            path.AddString(Text, fnt.FontFamily, (int)fnt.Style, fnt.Size * DpiScale, new PointF(0f, 2f * DpiScale), StringFormat.GenericDefault);
            using (SolidBrush gray = new SolidBrush(Color.FromArgb(148, 157, 169))) e.Graphics.FillPath(gray, path);
            GraphicsState state = e.Graphics.Save();
            // Clipping to the glyph outline confines the band to the letters; Save and Restore
            // drop the clip afterwards.
            e.Graphics.SetClip(path);
            RectangleF bandRect = new RectangleF(offset, 0, Band * DpiScale, Height);
            using (LinearGradientBrush sweep = new LinearGradientBrush(bandRect, Color.FromArgb(0, 255, 255, 255), Color.White, LinearGradientMode.Horizontal))
            {
                ColorBlend blend = new ColorBlend();
                blend.Colors = new Color[] { Color.FromArgb(0, 255, 255, 255), Color.FromArgb(90, 255, 255, 255), Color.White, Color.FromArgb(90, 255, 255, 255), Color.FromArgb(0, 255, 255, 255) };
                // Transparent at both edges, 90 alpha at 18% and 82%, fully white at the centre;
                // with offset 100 at scale 1 the brightest column is x = 157.5.
                blend.Positions = new float[] { 0f, .18f, .5f, .82f, 1f };
                sweep.InterpolationColors = blend;
                e.Graphics.FillRectangle(sweep, bandRect);
            }
            e.Graphics.Restore(state);
        }
    }
    /// <summary>
    /// Disposing the timer stops its ticks, so no more Invalidate calls follow.
    /// </summary>
    protected override void Dispose(bool d) { if (d) timer.Dispose(); base.Dispose(d); }
}
