/*
 * Holds the screensaver's settings in static fields and loads and saves them under a per-user
 * registry key. It also builds the window icon in memory and picks an hourly quote from a list
 * that is reshuffled each day. Main reads the first argument as the mode. /c opens the Settings
 * form. /p runs a Clock inside the window handle it is given. /test renders a fixed scene to
 * preview.png. Any other mode, or no argument, runs the full-screen Clock, with one more per
 * secondary screen when All is set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

static class Program {
    /// <summary>
    /// These initial values apply only when the registry key is absent. If the key exists but has
    /// no Seconds value, Load falls back to 0, so Seconds ends up false.
    /// </summary>
    public static bool Hour24=false, Portrait=false, Flaps=true, Seconds=true, All=false, ShowAmPm=true, ShowDate=true, ShowName=true, ShowQuote=true;
    public static Color Digits=Color.FromArgb(235,235,235), Cards=Color.FromArgb(27,27,27), Background=Color.Black, NameColor=Color.FromArgb(175,175,175);
    /// <summary>
    /// Load clamps Brightness and Size to 15–100 and DigitFont and TextFont to 60–150. Values
    /// assigned directly, as /test does with Size, are not clamped.
    /// </summary>
    public static int Brightness=100, Size=85, DigitFont=110, TextFont=100;
    public static string Name="";
    /// <summary>
    /// Key is a path relative to HKEY_CURRENT_USER. AppIcon is built once, when the class is
    /// initialized.
    /// </summary>
    public static string Key="Software\\FlipNest"; public static Icon AppIcon=CreateAppIcon();
    /// <summary>
    /// Draws a 64×64 transparent image in layers: a dark disc with an outline, a card, a seam, a
    /// small red dot and a centered "9". It then turns the image into an icon.
    /// </summary>
    private static Icon CreateAppIcon(){
        using(var bmp=new Bitmap(64,64,PixelFormat.Format32bppArgb))
        using(var g=Graphics.FromImage(bmp)){
            g.SmoothingMode=SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using(var path=new GraphicsPath()){
                // All four 90° arcs share the bounding box 3,3,58,58 and run 180→270→0→90, so
                // together they form a full circle 58 px across, inset 3 px.
                path.AddArc(3,3,58,58,180,90);
                path.AddArc(3,3,58,58,270,90);
                path.AddArc(3,3,58,58,0,90);
                path.AddArc(3,3,58,58,90,90);
                path.CloseFigure();
                using(var fill=new SolidBrush(Color.FromArgb(26,28,33)))g.FillPath(fill,path);
                using(var edge=new Pen(Color.FromArgb(85,92,104),2))g.DrawPath(edge,path);
            }
            // The card spans y 12 to 52, so the line drawn next at y 32 splits it into the two
            // halves of a flip card.
            using(var card=new SolidBrush(Color.FromArgb(44,47,54)))g.FillRectangle(card,10,12,44,40);
            using(var split=new Pen(Color.FromArgb(8,9,11),2))g.DrawLine(split,10,32,54,32);
            using(var dot=new SolidBrush(Color.FromArgb(255,92,92)))g.FillEllipse(dot,48,43,7,7);
            using(var font=new Font("Arial",25,FontStyle.Bold,GraphicsUnit.Pixel))
            using(var brush=new SolidBrush(Color.FromArgb(240,240,242)))
            using(var format=new StringFormat{Alignment=StringAlignment.Center,LineAlignment=StringAlignment.Center})
                g.DrawString("9",font,brush,new RectangleF(10,6,44,48),format);
            // GetHicon is called while the bitmap is still alive, inside the using blocks.
            return Icon.FromHandle(bmp.GetHicon());
        }
    }
    /// <summary>
    /// Each day this list is shuffled, and the hour of the day indexes into the result. The list is
    /// longer than 24 entries, so no quote repeats within a single day.
    /// </summary>
    static readonly string[] Quotes={
        "Make today count in your own way.","Small steps still move you forward.","A calm start can shape a good day.","Keep showing up for what matters.","Progress grows from patient effort.",
        "Choose curiosity over hesitation.","Give your best to this moment.","Good things take steady work.","Let your next step be a brave one.","There is room to begin again.",
        "Make space for what gives you joy.","Your effort is building something.","A little kindness travels far.","Stay open to a better idea.","Keep going at a pace you can sustain.",
        "Today is a chance to learn.","Focus on what you can shape.","Let patience do its quiet work.","Bring care to the details.","You can make a fresh start anytime.",
        "Notice how far you have come.","Create more than you criticize.","A thoughtful pause can help.","Keep your promises to yourself.","Let your actions reflect your values.",
        "There is strength in steady practice.","Make the ordinary feel meaningful.","Listen well, then move with purpose.","Your ideas deserve room to grow.","One clear choice can change your day.",
        "Be generous with encouragement.","Stay grounded and keep reaching.","A good question opens a door.","Let persistence meet opportunity.","Take the next step with confidence.",
        "Find beauty in the unfinished.","Keep your attention on the present.","Build a life that feels like yours.","Every skill begins with practice.","Give yourself time to improve.",
        "Make room for wonder.","Thoughtful work adds up.","A hopeful outlook invites possibility.","Choose what helps you grow.","The best pace is one you can keep.",
        "Stay kind while you get stronger.","Let your purpose guide your effort.","Good ideas grow when shared.","Begin with what you already have.","Your perspective brings something new.",
        "A small win is still a win.","Keep learning from each season.","Give today a little more attention.","Be patient with the process.","Make courage a daily practice.",
        "There is value in trying again.","Let gratitude sharpen your view.","Make your next choice a thoughtful one.","Keep room in your plans for joy.","A steady heart can do hard things.",
        "Trust the work you have put in.","Every day holds a useful moment.","Lead with care and clear intent.","Keep building on what works.","Use your time for what matters.",
        "Give new beginnings a fair chance.","Your consistency is a quiet strength.","Make something worth remembering.","Stay curious about the way forward.","A kind word can lift a day.",
        "Look for the lesson, then continue.","Let your values set the direction.","You are allowed to take your time.","Choose progress over perfect timing.","Bring a little light wherever you go.",
        "A clear mind makes room for ideas.","Keep the important things close.","Your next chapter starts with a step.","Be proud of honest effort.","Let good habits carry you forward.",
        "Make time for people who matter.","A fresh perspective can change everything.","Stay steady through changing days.","Create with care and finish with pride.","Keep faith with your own growth.",
        "Every attempt teaches you something.","Make today a little more meaningful.","Small acts can make a big difference.","Keep your focus gentle and clear.","Let hope have a practical plan.",
        "Celebrate the work, not just the result.","Take care of the person doing the work.","A good day can start right now.","Choose patience when the road is long.","Your best ideas need room to breathe.",
        "Stay open, stay thoughtful, keep moving.","Put care into what you can control.","Let experience make you wiser, not weary.","Every hour is a chance to begin well.","Keep making the life you want to live."
    };
    /// <summary>
    /// The cache is keyed by date and hour, so repeated calls only redo the shuffle when either one
    /// changes.
    /// </summary>
    static DateTime cachedQuoteDate=DateTime.MinValue; static int cachedQuoteHour=-1; static string cachedQuote="";
    public static DateTime PreviewTime=DateTime.MinValue;
    public static bool ScreenshotPreview=false;
    /// <summary>
    /// Builds the identity order 0..n-1 and applies a Fisher–Yates shuffle using a Random seeded
    /// from the date. Every call on the same date therefore yields the same order. The hour then
    /// selects one slot from it.
    /// </summary>
    public static string GetHourlyQuote(DateTime now) {
        if(cachedQuoteDate==now.Date && cachedQuoteHour==now.Hour) return cachedQuote;
        var day=new int[Quotes.Length];
        for(int i=0;i<day.Length;i++) day[i]=i;
        // In the default unchecked context, the cast keeps the low 32 bits of the midnight tick
        // count, so the seed depends only on the calendar date.
        int seed=(int)now.Date.Ticks;
        var random=new Random(seed);
        // Walks from the last index down to 1 and swaps each slot with a random index r between 0
        // and i, inclusive.
        for(int i=day.Length-1;i>0;i--){int r=random.Next(i+1);int t=day[i];day[i]=day[r];day[r]=t;}
        cachedQuoteDate=now.Date; cachedQuoteHour=now.Hour;
        // At 14:05, for example, this returns the quote found at position 14 of today's shuffled
        // order.
        cachedQuote=Quotes[day[now.Hour%day.Length]];
        return cachedQuote;
    }
    /// <summary>
    /// If the key is missing, every field keeps its current value. Otherwise each value is read
    /// with its own fallback. Flags are stored as 0/1 integers and colors as ARGB integers. A
    /// stored value that Convert.ToInt32 cannot parse throws. A missing Name becomes the empty
    /// string.
    /// </summary>
    public static void Load(){using(RegistryKey k=Registry.CurrentUser.OpenSubKey(Key)){if(k==null)return;Hour24=Convert.ToInt32(k.GetValue("Hour24",0))!=0;Portrait=Convert.ToInt32(k.GetValue("Portrait",0))!=0;Flaps=Convert.ToInt32(k.GetValue("Flaps",1))!=0;Seconds=Convert.ToInt32(k.GetValue("Seconds",0))!=0;All=Convert.ToInt32(k.GetValue("All",0))!=0;ShowAmPm=Convert.ToInt32(k.GetValue("ShowAmPm",1))!=0;ShowDate=Convert.ToInt32(k.GetValue("ShowDate",1))!=0;ShowName=Convert.ToInt32(k.GetValue("ShowName",1))!=0;ShowQuote=Convert.ToInt32(k.GetValue("ShowQuote",1))!=0;Digits=Color.FromArgb(Convert.ToInt32(k.GetValue("Digits",Digits.ToArgb())));Cards=Color.FromArgb(Convert.ToInt32(k.GetValue("Cards",Cards.ToArgb())));Background=Color.FromArgb(Convert.ToInt32(k.GetValue("Background",Background.ToArgb())));NameColor=Color.FromArgb(Convert.ToInt32(k.GetValue("NameColor",NameColor.ToArgb())));Brightness=Math.Max(15,Math.Min(100,Convert.ToInt32(k.GetValue("Brightness",100))));Size=Math.Max(15,Math.Min(100,Convert.ToInt32(k.GetValue("Size",85))));DigitFont=Math.Max(60,Math.Min(150,Convert.ToInt32(k.GetValue("DigitFont",110))));TextFont=Math.Max(60,Math.Min(150,Convert.ToInt32(k.GetValue("TextFont",100))));Name=Convert.ToString(k.GetValue("Name",""))??"";}}
    /// <summary>
    /// CreateSubKey opens the key or creates it. Each field is written in the same format Load
    /// reads back: flags as 1 or 0, colors as ToArgb integers.
    /// </summary>
    public static void Save(){using(RegistryKey k=Registry.CurrentUser.CreateSubKey(Key)){k.SetValue("Hour24",Hour24?1:0);k.SetValue("Portrait",Portrait?1:0);k.SetValue("Flaps",Flaps?1:0);k.SetValue("Seconds",Seconds?1:0);k.SetValue("All",All?1:0);k.SetValue("Brightness",Brightness);k.SetValue("Size",Size);k.SetValue("DigitFont",DigitFont);k.SetValue("TextFont",TextFont);k.SetValue("ShowAmPm",ShowAmPm?1:0);k.SetValue("ShowDate",ShowDate?1:0);k.SetValue("ShowName",ShowName?1:0);k.SetValue("ShowQuote",ShowQuote?1:0);k.SetValue("Digits",Digits.ToArgb());k.SetValue("Cards",Cards.ToArgb());k.SetValue("Background",Background.ToArgb());k.SetValue("NameColor",NameColor.ToArgb());k.SetValue("Name",Name);}}
    [STAThread] static void Main(string[] args) {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        // /test skips Load, so stored settings cannot change the screenshot.
        if(args.Length==0 || args[0].ToLowerInvariant()!="/test")
            Load();
        // The mode is lowercased and checked with StartsWith, so forms such as "/C:1234" still
        // match /c.
        string mode=args.Length==0?"/s":args[0].ToLowerInvariant();
        if(mode.StartsWith("/c")){Application.Run(new Settings());return;}
        // The parent handle comes either after a colon in the first argument or from the second
        // argument. A handle that does not parse, or that equals 0, exits without showing
        // anything.
        if(mode.StartsWith("/p")){string h=mode.Contains(":")?mode.Substring(mode.IndexOf(':')+1):(args.Length>1?args[1]:"0");long n;if(long.TryParse(h,out n)&&n!=0)Application.Run(new Clock(Screen.PrimaryScreen,new IntPtr(n)));return;}
        // Pins the time, name and display options, then shows the form. DoEvents processes pending
        // messages before the form is resized to 1280×800 (landscape, since p is false) and drawn
        // into the bitmap. The PNG is saved next to the executable.
        if(mode=="/test"){ScreenshotPreview=true;PreviewTime=new DateTime(2026,11,21,9,41,42);Name="Jordan Avery Lane";ShowName=ShowDate=ShowQuote=Seconds=Hour24=true;ShowAmPm=false;Size=70;bool p=Portrait=false;using(var f=new Clock(Screen.PrimaryScreen,IntPtr.Zero)){f.Show();Application.DoEvents();using(var bmp=new Bitmap(p?800:1280,p?1280:800)){f.Bounds=new Rectangle(0,0,bmp.Width,bmp.Height);f.DrawToBitmap(bmp,new Rectangle(Point.Empty,bmp.Size));bmp.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"preview.png"));}f.Close();}return;}
        // Secondary-screen clocks are only shown. Just main is passed to Application.Run, so the
        // message loop ends when main closes.
        var main=new Clock(Screen.PrimaryScreen,IntPtr.Zero);if(All)foreach(var s in Screen.AllScreens)if(!s.Primary)new Clock(s,IntPtr.Zero).Show();
        // The cursor stays hidden while the loop runs, and the finally block restores it even if
        // Run throws.
        Cursor.Hide();try{Application.Run(main);}finally{Cursor.Show();}
    }}
