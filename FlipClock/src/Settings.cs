/*
 * Builds a resizable settings window: the left column edits display options, and the right column
 * hosts a live clock preview and color pickers. Each control writes its new value straight into
 * static Program members the moment it changes, through a setter delegate passed to small builder
 * helpers. Only the two bottom buttons call Program.Save. Layout stays fluid because SizeChanged
 * and ControlAdded handlers stretch every child of the two flow panels to the column width, with
 * floors of 280 and 360 pixels. The form owns the preview Clock and disposes it with itself.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

class Settings : Form
{
 /// <summary>
 /// Preview clock drawn into the black panel, kept in a field so Dispose can release it.
 /// </summary>
 Clock live;
 public Settings()
 {
  Text = "Flip Clock Settings";
  Icon = Program.AppIcon;
  ClientSize = new Size(1180, 900);
  MinimumSize = new Size(900, 650);
  FormBorderStyle = FormBorderStyle.Sizable;
  MaximizeBox = true;
  StartPosition = FormStartPosition.CenterScreen;
  AutoScaleMode = AutoScaleMode.Dpi;
  BackColor = Color.FromArgb(23, 25, 30);
  ForeColor = Color.White;
  Font = new Font("Segoe UI", 10);

  // Two columns split 40/60; the top row takes all remaining height and the bottom row is a fixed
  // 64 px strip for the buttons.
  TableLayoutPanel root = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2, Padding = new Padding(18), BackColor = BackColor };
  root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
  root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
  root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
  root.RowStyles.Add(new RowStyle(SizeType.Absolute, 64));

  // Each column is a scrolling Panel holding an auto-sizing, top-docked FlowLayoutPanel, so the
  // flow grows downward and the outer pane supplies the vertical scrollbar.
  Panel leftPane = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = BackColor };
  Panel rightPane = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = BackColor };
  FlowLayoutPanel left = new FlowLayoutPanel { Dock = DockStyle.Top, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Padding = new Padding(8), BackColor = BackColor };
  FlowLayoutPanel right = new FlowLayoutPanel { Dock = DockStyle.Top, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Padding = new Padding(8), BackColor = BackColor };
  leftPane.Controls.Add(left);
  rightPane.Controls.Add(right);
  root.Controls.Add(leftPane, 0, 0);
  root.Controls.Add(rightPane, 1, 0);
  // Subtracting the scrollbar width plus 4 keeps the flow from forcing horizontal scrolling; for
  // example, a 500 px pane with a 17 px scrollbar gives 479, while a 250 px pane clamps to 280.
  leftPane.SizeChanged += (s, e) => left.Width = Math.Max(280, leftPane.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 4);
  rightPane.SizeChanged += (s, e) => right.Width = Math.Max(360, rightPane.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 4);
  // Restretches every child whenever the flow resizes: client width minus padding (16) minus 12,
  // so a 479 px client gives 451.
  left.SizeChanged += (s, e) => { int inner = Math.Max(280, left.ClientSize.Width - left.Padding.Horizontal - 12); foreach (Control c in left.Controls) c.Width = inner; };
  right.SizeChanged += (s, e) => { int inner = Math.Max(360, right.ClientSize.Width - right.Padding.Horizontal - 12); foreach (Control c in right.Controls) c.Width = inner; };
  // Children added later get the same ClientSize-based width, replacing the flow.Width-based width
  // that AddFlow set just before adding.
  left.ControlAdded += (s, e) => e.Control.Width = Math.Max(280, left.ClientSize.Width - left.Padding.Horizontal - 12);
  right.ControlAdded += (s, e) => e.Control.Width = Math.Max(360, right.ClientSize.Width - right.Padding.Horizontal - 12);
  // Sets the initial widths without the Math.Max floor; later pane resizes go through the clamped
  // handlers above.
  left.Width = leftPane.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 4;
  right.Width = rightPane.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 4;

  AddFlow(left, new Label { Text = "Flip Clock", Font = new Font("Segoe UI", 30, FontStyle.Bold), ForeColor = Color.White, TextAlign = ContentAlignment.MiddleLeft }, 72);
  AddFlow(left, new Label { Text = "Customize your clock", Font = new Font("Segoe UI", 13), ForeColor = Color.Gainsboro, TextAlign = ContentAlignment.MiddleLeft }, 30);
  AddFlow(left, new Label { Text = "Designed and Developed By\nDr. Alex Example", ForeColor = Color.Silver, TextAlign = ContentAlignment.MiddleLeft }, 56);
  AddFlow(left, new Label { Text = "DISPLAY", Font = new Font("Segoe UI", 10, FontStyle.Bold), ForeColor = Color.Silver, TextAlign = ContentAlignment.BottomLeft }, 28);
  ComboBox format = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 240 };
  format.Items.AddRange(new object[] { "12 hour", "24 hour" });
  // Index 1 means 24-hour, the same mapping the SelectedIndexChanged handler uses.
  format.SelectedIndex = Program.Hour24 ? 1 : 0;
  AddFlow(left, MakeField("Time format", format), 90);
  CheckBox am = AddCheck(left, "Show AM / PM", Program.ShowAmPm, v => Program.ShowAmPm = v);
  // The AM/PM box is disabled while 24-hour format is selected, but Program.ShowAmPm keeps
  // whatever value it had.
  am.Enabled = !Program.Hour24;
  format.SelectedIndexChanged += delegate
  {
   Program.Hour24 = format.SelectedIndex == 1;
   am.Enabled = !Program.Hour24;
  };
  AddCheck(left, "Portrait orientation", Program.Portrait, v => Program.Portrait = v);
  AddCheck(left, "Show flip cards", Program.Flaps, v => Program.Flaps = v);
  AddCheck(left, "Show seconds", Program.Seconds, v => Program.Seconds = v);
  AddCheck(left, "Show date", Program.ShowDate, v => Program.ShowDate = v);
  AddCheck(left, "Show on all displays", Program.All, v => Program.All = v);
  CheckBox showName = AddCheck(left, "Show name", Program.ShowName, v => Program.ShowName = v);
  AddCheck(left, "Show quote", Program.ShowQuote, v => Program.ShowQuote = v);
  // Limited to 40 characters; every keystroke writes Program.Name, and the box is enabled only
  // while "Show name" is checked.
  TextBox name = new TextBox { Text = Program.Name, MaxLength = 40 };
  name.TextChanged += delegate { Program.Name = name.Text; };
  name.Enabled = Program.ShowName;
  showName.CheckedChanged += delegate { name.Enabled = showName.Checked; };
  AddFlow(left, MakeField("Your name", name), 90);
  AddFlow(left, new Label { Text = "SIZE & TYPE", Font = new Font("Segoe UI", 10, FontStyle.Bold), ForeColor = Color.Silver, TextAlign = ContentAlignment.BottomLeft }, 28);
  // Brightness and clock size use the default 15–100 range; the two font sliders below use 60–150.
  AddSlider(left, "Brightness", Program.Brightness, v => Program.Brightness = v);
  AddSlider(left, "Clock size", Program.Size, v => Program.Size = v);
  AddSlider(left, "Time digit font", Program.DigitFont, v => Program.DigitFont = v, 60, 150);
  AddSlider(left, "Date / name / quote font", Program.TextFont, v => Program.TextFont = v, 60, 150);

  AddFlow(right, new Label { Text = "LIVE PREVIEW", Font = new Font("Segoe UI", 12, FontStyle.Bold), ForeColor = Color.Silver, TextAlign = ContentAlignment.MiddleLeft }, 30);
  Panel panel = new Panel { Height = 450, BackColor = Color.Black, Margin = new Padding(0, 0, 0, 14) };
  AddFlow(right, panel, 450);
  right.SizeChanged += (s, e) => panel.Width = Math.Max(320, right.ClientSize.Width - right.Padding.Horizontal - 24);
  // When Program.ScreenshotPreview is set, PreviewTime is pinned to one fixed moment; otherwise it
  // is DateTime.MinValue.
  Program.PreviewTime = Program.ScreenshotPreview ? new DateTime(2026, 11, 21, 9, 41, 42) : DateTime.MinValue;
  // The Clock receives the primary screen and the panel's native handle; reading Handle forces the
  // panel's window to be created.
  live = new Clock(Screen.PrimaryScreen, panel.Handle);
  live.Show();

  // Four rows of 46 px add up to the 184 px height passed to AddFlow below.
  TableLayoutPanel grid = new TableLayoutPanel { ColumnCount = 2, RowCount = 4, Height = 184, Margin = new Padding(0, 4, 0, 0), BackColor = BackColor };
  grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 34));
  grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 66));
  for (int i = 0; i < 4; i++) grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 46));
  AddColor(grid, 0, "Digits", () => Program.Digits, v => Program.Digits = v);
  AddColor(grid, 1, "Flip cards", () => Program.Cards, v => Program.Cards = v);
  AddColor(grid, 2, "Background", () => Program.Background, v => Program.Background = v);
  AddColor(grid, 3, "Name text", () => Program.NameColor, v => Program.NameColor = v);
  AddFlow(right, new Label { Text = "COLOR OPTIONS", Font = new Font("Segoe UI", 10, FontStyle.Bold), ForeColor = Color.Silver, TextAlign = ContentAlignment.MiddleLeft }, 30);
  AddFlow(right, grid, 184);

  // RightToLeft flow puts the first-added Save button at the right edge, with Full screen preview
  // to its left.
  FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, WrapContents = false, Padding = new Padding(0, 10, 8, 0), BackColor = BackColor };
  Button save = new Button { Text = "Save", Size = new Size(130, 38) };
  // Persists the settings, then closes the form, whose disposal also releases the preview clock.
  save.Click += delegate { Program.Save(); Close(); };
  buttons.Controls.Add(save);
  Button full = new Button { Text = "Full screen preview", Size = new Size(190, 38) };
  // Saves first, then starts this same executable with the "/s" argument; the settings window
  // stays open.
  full.Click += delegate { Program.Save(); Process.Start(new ProcessStartInfo(Application.ExecutablePath, "/s") { UseShellExecute = false }); };
  buttons.Controls.Add(full);
  root.Controls.Add(buttons, 0, 1);
  root.SetColumnSpan(buttons, 2);

  Controls.Add(root);
 }

 /// <summary>
 /// Width starts from flow.Width with a 280 floor; the flow's ControlAdded handler then replaces
 /// it, so children in the right column get the 360 floor. Labels have AutoSize turned off so the
 /// given height sticks.
 /// </summary>
 void AddFlow(FlowLayoutPanel flow, Control control, int height)
 {
  control.Width = Math.Max(280, flow.Width - flow.Padding.Horizontal - 12);
  control.Height = height;
  control.Margin = new Padding(2, 2, 2, 4);
  if (control is Label) control.AutoSize = false;
  flow.Controls.Add(control);
 }
 /// <summary>
 /// The row is created 98 px tall, but AddFlow resizes it to the height its caller passes (90
 /// here). The input's 420 px starting width gets replaced by the row's SizeChanged handler.
 /// </summary>
 Panel MakeField(string title, Control input)
 {
  Panel row = new Panel { Height = 98, BackColor = BackColor };
  Label label = new Label { Text = title, Location = new Point(0, 0), Height = 22, ForeColor = Color.Gainsboro };
  label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
  input.Location = new Point(0, 52);
  input.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
  input.Width = 420;
  row.Controls.Add(label);
  row.Controls.Add(input);
  row.SizeChanged += delegate { label.Width = row.ClientSize.Width; input.Width = row.ClientSize.Width; };
  return row;
 }
 /// <summary>
 /// Returns the checkbox so callers can tie other controls to it, as the AM/PM and name fields do.
 /// </summary>
 CheckBox AddCheck(FlowLayoutPanel flow, string text, bool value, Action<bool> change)
 {
  CheckBox c = new CheckBox { Text = text, Checked = value, Height = 34, AutoSize = false, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleLeft };
  c.CheckedChanged += delegate { change(c.Checked); };
  AddFlow(flow, c, 34);
  return c;
 }
 /// <summary>
 /// The stored value is clamped into range because TrackBar throws if Value lies outside
 /// Minimum..Maximum. With the default range, a stored 10 shows the thumb at 15 while the label
 /// still reads 10% until the slider moves.
 /// </summary>
 void AddSlider(FlowLayoutPanel flow, string text, int value, Action<int> change, int minimum = 15, int maximum = 100)
 {
  Panel row = new Panel { Height = 72, BackColor = BackColor };
  Label l = new Label { Text = text + "   " + value + "%", Location = new Point(0, 0), Height = 23, ForeColor = Color.Gainsboro };
  TrackBar t = new TrackBar { Minimum = minimum, Maximum = maximum, Value = Math.Max(minimum, Math.Min(maximum, value)), TickStyle = TickStyle.None, Location = new Point(0, 24), Height = 42, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
  row.Controls.Add(l); row.Controls.Add(t);
  row.SizeChanged += delegate { l.Width = row.ClientSize.Width; t.Width = row.ClientSize.Width; };
  // Each move writes the value back through the setter and refreshes the percentage label.
  t.ValueChanged += delegate { change(t.Value); l.Text = text + "   " + t.Value + "%"; };
  AddFlow(flow, row, 72);
 }
 /// <summary>
 /// The button's background shows the current color, with black text when brightness is above 0.5
 /// and white otherwise; pure white (brightness 1.0) gets black text.
 /// </summary>
 void AddColor(TableLayoutPanel grid, int row, string text, Func<Color> get, Action<Color> set)
 {
  Label l = new Label { Text = text, AutoSize = false, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.Gainsboro };
  Button b = new Button { Text = "Choose color", Dock = DockStyle.Fill, Margin = new Padding(4, 5, 4, 5), BackColor = get(), ForeColor = get().GetBrightness() > 0.5 ? Color.Black : Color.White, UseVisualStyleBackColor = false };
  b.Click += delegate
  {
   // The dialog opens on the current value; only OK writes through the setter and recolors the
   // button, and Cancel changes nothing. The using block disposes the dialog.
   using (ColorDialog d = new ColorDialog { Color = get(), FullOpen = true })
   if (d.ShowDialog(this) == DialogResult.OK) { set(d.Color); b.BackColor = d.Color; b.ForeColor = d.Color.GetBrightness() > .5 ? Color.Black : Color.White; }
  };
  grid.Controls.Add(l, 0, row); grid.Controls.Add(b, 1, row);
 }
 /// <summary>
 /// Releases the preview clock before the base form disposes its own controls.
 /// </summary>
 protected override void Dispose(bool disposing)
 {
  if (disposing && live != null) live.Dispose();
  base.Dispose(disposing);
 }
}
