/*
 * Draws a full-screen or embedded flip clock and animates each changed column with a folding-card
 * effect. A 100 ms timer calls Invalidate, and in preview mode it also resizes the form to its
 * host window's client area. OnPaint formats the current or fixed time into two or three column
 * strings and compares them with the previous paint to start a flip. It then lays out the cards,
 * the colon dots and the optional AM/PM, date, name and quote lines. All settings are read from
 * static Program members on every paint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal class Clock : Form {
    /// <summary>
    /// The seconds column cycles through these six colors by second modulo the array length; for
    /// example, second 14 selects index 2.
    /// </summary>
    private static readonly Color[] SecondColors = {
        Color.FromArgb(255, 92, 92), Color.FromArgb(255, 190, 70), Color.FromArgb(245, 230, 80),
        Color.FromArgb(85, 220, 145), Color.FromArgb(75, 190, 255), Color.FromArgb(170, 120, 255)
    };
    private Timer timer = new Timer();
    private bool preview;
    private IntPtr parent;
    private Point origin;
    private DateTime started = DateTime.Now;
    /// <summary>
    /// old holds the strings from the last paint and starts empty, so the first paint starts no
    /// flip. flipFrom and changed are indexed by column and sized for the three-column layout.
    /// </summary>
    private string[] old = new string[0], flipFrom = new string[3];
    private DateTime[] changed = new DateTime[3];

    [DllImport("user32.dll")] private static extern IntPtr SetParent(IntPtr child, IntPtr parent);
    [DllImport("user32.dll")] private static extern int GetWindowLong(IntPtr h, int index);
    [DllImport("user32.dll")] private static extern int SetWindowLong(IntPtr h, int index, int value);
    [DllImport("user32.dll")] private static extern bool GetClientRect(IntPtr h, out RECT r);
    [StructLayout(LayoutKind.Sequential)] private struct RECT { public int L, T, R, B; }

    /// <summary>
    /// A non-zero host puts the form in preview mode. The form is then not topmost, and key, click
    /// and mouse-move input do not close the application.
    /// </summary>
    public Clock(Screen screen, IntPtr host) {
        preview = host != IntPtr.Zero; parent = host;
        FormBorderStyle = FormBorderStyle.None; BackColor = Program.Background; DoubleBuffered = true;
        ShowInTaskbar = false; StartPosition = FormStartPosition.Manual; Bounds = screen.Bounds;
        TopMost = !preview; origin = Cursor.Position;
        timer.Interval = 100; timer.Tick += delegate {
            if (preview && GetClientRect(parent, out RECT r)) Size = new Size(r.R, r.B);
            Invalidate();
        }; timer.Start();
        KeyDown += delegate { if (!preview) Application.Exit(); };
        MouseDown += delegate { if (!preview) Application.Exit(); };
        // Mouse movement exits only after one second has passed and the cursor has moved more than
        // 8 pixels on either axis from where it was at construction.
        MouseMove += delegate { if (!preview && (DateTime.Now - started).TotalSeconds > 1 && (Math.Abs(Cursor.Position.X - origin.X) > 8 || Math.Abs(Cursor.Position.Y - origin.Y) > 8)) Application.Exit(); };
    }
    protected override void OnShown(EventArgs e) {
        base.OnShown(e);
        if (preview) {
            // Reparents the form into the host window, then ORs 0x40000000 into the style at index
            // -16 and masks off its top bit before filling the host's client rectangle.
            SetParent(Handle, parent); SetWindowLong(Handle, -16, (GetWindowLong(Handle, -16) | 0x40000000) & 0x7fffffff);
            if (GetClientRect(parent, out RECT r)) Bounds = new Rectangle(0, 0, r.R, r.B);
        } else Activate();
    }
    /// <summary>
    /// Scales a gray level by Brightness as a percentage; for example, n 170 at Brightness 50 gives
    /// (85, 85, 85).
    /// </summary>
    private Color Gray(int n) { int v = (int)(n * Program.Brightness / 100f); return Color.FromArgb(v, v, v); }
    /// <summary>
    /// Scales each channel by Brightness percent times factor and caps it at 255; for example, R
    /// 200 at Brightness 80 and factor 1 gives 160.
    /// </summary>
    private Color Dim(Color c, float factor) { float e = Program.Brightness / 100f * factor; return Color.FromArgb(Math.Min(255, (int)(c.R * e)), Math.Min(255, (int)(c.G * e)), Math.Min(255, (int)(c.B * e))); }
    /// <summary>
    /// Linear mix per channel; for example, base 20 and accent 255 at amount .16 give 20*.84 +
    /// 255*.16 = 57.6, which truncates to 57.
    /// </summary>
    private static Color Blend(Color baseColor, Color accent, float amount) { return Color.FromArgb((int)(baseColor.R * (1 - amount) + accent.R * amount), (int)(baseColor.G * (1 - amount) + accent.G * amount), (int)(baseColor.B * (1 - amount) + accent.B * amount)); }
    /// <summary>
    /// Builds the rounded rectangle from four arcs with diameter 2*radius, going clockwise from the
    /// top-left corner, and closes the figure.
    /// </summary>
    private static GraphicsPath Rounded(float x, float y, float w, float h, float radius) {
        GraphicsPath p = new GraphicsPath(); float d = radius * 2f;
        p.AddArc(x, y, d, d, 180, 90); p.AddArc(x + w - d, y, d, d, 270, 90); p.AddArc(x + w - d, y + h - d, d, d, 0, 90); p.AddArc(x, y + h - d, d, d, 90, 90); p.CloseFigure(); return p;
    }
    private void DrawValue(Graphics g, string value, Font font, RectangleF box, RectangleF clip, StringFormat fmt, Color color, float hinge, float scale) {
        var state = g.Save(); g.SetClip(clip, CombineMode.Intersect);
        // The translate, scale, translate sequence squeezes the text vertically about the hinge
        // line, so rows on the hinge stay fixed while the rest folds toward it. A scale near 1
        // skips the transform.
        if (scale < .999f) { g.TranslateTransform(0, -hinge, MatrixOrder.Append); g.ScaleTransform(1, scale, MatrixOrder.Append); g.TranslateTransform(0, hinge, MatrixOrder.Append); }
        // Restoring the saved state undoes both the clip and the transform, so each call leaves
        // the Graphics unchanged.
        using (var b = new SolidBrush(color)) g.DrawString(value, font, b, box, fmt); g.Restore(state);
    }
    protected override void OnPaint(PaintEventArgs e) {
        base.OnPaint(e); var g = e.Graphics; g.Clear(Dim(Program.Background, 1));
        g.SmoothingMode = SmoothingMode.AntiAlias; g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        DateTime now = Program.PreviewTime == DateTime.MinValue ? DateTime.Now : Program.PreviewTime;
        // The "%h" form makes a lone "h" a custom 12-hour specifier without a leading zero.
        string[] v = Program.Seconds ? new[] { now.ToString(Program.Hour24 ? "HH" : "%h"), now.ToString("mm"), now.ToString("ss") } : new[] { now.ToString(Program.Hour24 ? "HH" : "%h"), now.ToString("mm") };
        // The old.Length guard also covers a switch from two to three columns, when the new column
        // has no earlier value.
        for (int j = 0; j < v.Length; j++) if (old.Length > j && v[j] != old[j]) { flipFrom[j] = old[j]; changed[j] = now; }
        old = v;
        float sw = ClientSize.Width, sh = ClientSize.Height, count = v.Length;
        bool showMeridiem = !Program.Hour24 && Program.ShowAmPm;
        float textScale = Program.TextFont / 100f;
        float dateSize = Math.Max(16, sh * .027f) * textScale;
        float nameSize = Math.Max(22, sh * .045f) * textScale;
        float quoteSize = Math.Max(14, sh * .023f) * textScale;
        bool hasName = Program.ShowName && !string.IsNullOrWhiteSpace(Program.Name);
        // textHeight reserves vertical space below the digits for the enabled text lines; pos
        // later advances by matching steps.
        float textHeight = (Program.ShowDate || hasName || Program.ShowQuote) ? Math.Max(14, sh * .025f) : 0;
        if (showMeridiem) textHeight += Math.Max(8, sh * .075f * textScale) * 1.7f;
        if (Program.ShowDate) textHeight += dateSize * 2.1f;
        if (hasName) textHeight += nameSize * 2.1f;
        if (Program.ShowQuote) textHeight += quoteSize * 2.8f;
        // In landscape, the total width is count cells plus (count-1) gaps of .24 cell, with extra
        // margin. For example, sw 1920 with three columns gives 1920 / 4.2 ≈ 457 before applying
        // the Size percentage. If the cell is smaller than 2 pixels, only the background is
        // painted.
        float slotHeight = Math.Max(1, sh - textHeight); float cell = (Program.Portrait ? Math.Min(sw * .82f, slotHeight / (count * 1.02f)) : Math.Min(sw / (count * 1.24f + (count - 1) * .24f), Math.Min(slotHeight / .95f, sh * .95f))) * Program.Size / 100f; if (cell < 2) return;
        float height = cell * .95f, gap = Program.Portrait ? cell * .045f : cell * .24f;
        float totalWidth = Program.Portrait ? cell : count * cell + (count - 1) * gap, totalHeight = Program.Portrait ? count * height + (count - 1) * gap : height;
        float left = (sw - totalWidth) / 2, top = Math.Max(0, (sh - textHeight - totalHeight) / 2);
        using (StringFormat fmt = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap })
        using (var font = new Font("Arial", cell * .78f * (Program.DigitFont / 100f), FontStyle.Bold, GraphicsUnit.Pixel))
        using (var measureFont = new Font("Arial", 1f, FontStyle.Bold, GraphicsUnit.Pixel)) {
            for (int q = 0; q < v.Length; q++) {
                float x = left + (Program.Portrait ? 0 : q * (cell + gap)), y = top + (Program.Portrait ? q * (height + gap) : 0);
                RectangleF box = new RectangleF(x, y, cell, height), half = new RectangleF(x, y, cell, height / 2), lower = new RectangleF(x, y + height / 2, cell, height / 2);
                Color valueColor = Program.Seconds && q == v.Length - 1 ? SecondColors[now.Second % SecondColors.Length] : Dim(Program.Digits, 1f);
                Color flapColor = Dim(Blend(Program.Cards, valueColor, .16f), 1f);
                // The divider pen mixes near-black with the column's value color and is at least 2
                // pixels wide.
                using (var rule = new Pen(Dim(Blend(Color.FromArgb(4, 4, 4), valueColor, .16f), 1f), Math.Max(2, cell * .008f))) {
                    if (Program.Flaps) {
                        using (var card = Rounded(x, y, cell, height, cell * .05f)) using (var fill = new LinearGradientBrush(box, Dim(Color.FromArgb(45, 45, 45), 1), Dim(Color.FromArgb(21, 21, 21), 1), LinearGradientMode.Vertical)) g.FillPath(fill, card);
                        // Clips to the card and then to the lower half, so the darker lower
                        // gradient keeps the rounded bottom corners.
                        var saved = g.Save(); using (var card = Rounded(x, y, cell, height, cell * .05f)) { g.SetClip(card); g.SetClip(lower, CombineMode.Intersect); using (var fill = new LinearGradientBrush(lower, Dim(Color.FromArgb(27, 27, 27), 1), Dim(Color.FromArgb(15, 15, 15), 1), LinearGradientMode.Vertical)) g.FillRectangle(fill, lower); } g.Restore(saved);
                        using (var outline = new Pen(flapColor, Math.Max(1, cell * .006f)))
                        using (var card = Rounded(x, y, cell, height, cell * .05f))
                            g.DrawPath(outline, card);
                    }
                    // Measure digits together (not per digit), or glyph-level kerning pad differently and fight centering.
                    float fitRatio = Math.Min(cell / g.MeasureString("00", measureFont).Width, height / g.MeasureString("00", measureFont).Height);
                    using (var valueFont = new Font(font.FontFamily, Math.Min(font.Size, fitRatio), FontStyle.Bold, GraphicsUnit.Pixel)) {
                    // A flip lasts .46 s; for example, 0.23 s after a change gives progress .5.
                    float progress = (float)(now - changed[q]).TotalSeconds / .46f;
                    if (flipFrom[q] != null && progress >= 0 && progress < 1) {
                        float hinge = y + height / 2;
                        // In the first half, the old lower half stays still while the old upper
                        // half folds down to the hinge. A hinge shadow fades with it; for example,
                        // progress .25 gives scale .5 and alpha 32.
                        if (progress < .5f) {
                            DrawValue(g, flipFrom[q], valueFont, box, lower, fmt, valueColor, hinge, 1);
                            DrawValue(g, flipFrom[q], valueFont, box, half, fmt, valueColor, hinge, 1 - progress * 2);
                            float shade = 1 - progress * 2;
                            if (shade > .08f) using (var s = new SolidBrush(Color.FromArgb((int)(65 * shade), 0, 0, 0))) g.FillRectangle(s, x, y + height / 2 - height * .025f, cell, height * .05f);
                        } else {
                            DrawValue(g, flipFrom[q], valueFont, box, lower, fmt, valueColor, hinge, 1);
                            DrawValue(g, v[q], valueFont, box, half, fmt, valueColor, hinge, 1);
                            DrawValue(g, v[q], valueFont, box, lower, fmt, valueColor, hinge, (progress - .5f) * 2);
                        }
                    } else DrawValue(g, v[q], valueFont, box, box, fmt, valueColor, y + height / 2, 1);
                    }
                    if (Program.Flaps) {
                        g.DrawLine(rule, x, y + height / 2, x + cell, y + height / 2);
                    }
                }
            }
            // The colon dots are drawn in landscape only, on even seconds, centered in each gap
            // and placed .13 card heights above and below the middle.
            if (!Program.Portrait) { int pulse = now.Second % 2; float dotSize = Math.Max(3, cell * .055f); if (pulse == 0) for (int q = 0; q < v.Length - 1; q++) { float dotX = left + (q + 1) * cell + q * gap + gap / 2, dotY = top + height / 2; using (var dot = new SolidBrush(Dim(Program.Digits, 1))) { g.FillEllipse(dot, dotX - dotSize / 2, dotY - height * .13f - dotSize / 2, dotSize, dotSize); g.FillEllipse(dot, dotX - dotSize / 2, dotY + height * .13f - dotSize / 2, dotSize, dotSize); } } }
            // pos starts below the cards at the same top margin that textHeight reserved.
            float pos = top + totalHeight + Math.Max(14, sh * .025f);
            if (showMeridiem) pos += Math.Max(8, cell * .085f) * 1.7f;
            using (var n = new Font("Segoe UI", dateSize, FontStyle.Regular, GraphicsUnit.Pixel))
            using (var text = new SolidBrush(Gray(170))) {
                if (showMeridiem) {
                    int lastColumn = v.Length - 1;
                    // AM/PM sits centered under the last column, whether that column is laid out
                    // in a row or a stack.
                    float meridiemX = left + (Program.Portrait ? 0 : lastColumn * (cell + gap)), columnY = top + (Program.Portrait ? lastColumn * (height + gap) : 0);
                    float meridiemSize = Math.Max(8, cell * .085f) * textScale, meridiemY = columnY + height + Math.Max(3, cell * .025f);
                    using (var meridiemFont = new Font("Arial", meridiemSize, FontStyle.Bold, GraphicsUnit.Pixel))
                    using (var meridiemBrush = new SolidBrush(Gray(170))) g.DrawString(now.Hour < 12 ? "AM" : "PM", meridiemFont, meridiemBrush, new RectangleF(meridiemX, meridiemY, cell, meridiemSize * 1.5f), fmt);
                }
                if (Program.ShowDate) { g.DrawString(now.ToString("dddd, MMMM dd, yyyy").ToUpper(), n, text, new RectangleF(sw * .04f, pos, sw * .92f, dateSize * 1.8f), fmt); pos += dateSize * 2.1f; }
                if (hasName) {
                    using (var nameFont = new Font("Segoe UI", nameSize, FontStyle.Regular, GraphicsUnit.Pixel))
                    using (var nameBrush = new SolidBrush(Dim(Program.NameColor, 1f))) {
                        g.DrawString(Program.Name.Trim(), nameFont, nameBrush, new RectangleF(sw * .04f, pos, sw * .92f, nameSize * 1.8f), fmt);
                    }
                    pos += nameSize * 2.1f;
                }
                if (Program.ShowQuote) using (var small = new Font("Segoe UI", quoteSize, FontStyle.Italic, GraphicsUnit.Pixel))
                using (var faint = new SolidBrush(Gray(155))) {
                    // The quote box is limited to 2.6 line heights, and longer text ends with an
                    // ellipsis at a word boundary.
                    using (StringFormat quoteFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisWord })
                    g.DrawString(Program.GetHourlyQuote(now), small, faint, new RectangleF(sw * .06f, pos, sw * .88f, quoteSize * 2.6f), quoteFormat);
                }
            }
        }
    }
    /// <summary>
    /// The timer is disposed with the form so that no further ticks call Invalidate.
    /// </summary>
    protected override void Dispose(bool disposing) { if (disposing) timer.Dispose(); base.Dispose(disposing); }
}
