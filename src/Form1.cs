/*
 * Shows a fixed-size window with an analog clock of the local time and the time since Windows
 * started, refreshed once a second. A WinForms timer ticks on the UI thread and calls
 * UpdateUptime, which rebuilds the uptime and boot-time strings from GetTickCount64. It then
 * invalidates the form, so OnPaint redraws everything from those strings plus a fresh reading of
 * the clock. Pens, brushes and fonts are created with the form and released in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace UptimeMonitor
{
    public class Form1 : Form
    {
        // Clock geometry — client coordinates
        /// <summary>
        /// The centre and radius put the face at 20..110 on both axes, so the text column starting
        /// near x=132 clears the clock and its rim.
        /// </summary>
        private const float Cx = 65f;
        private const float Cy = 65f;
        private const float R = 45f; // outer radius

        /// <summary>
        /// Built once in the constructor, so a machine rename while the window is open is not
        /// shown.
        /// </summary>
        private readonly string _computerText;
        private readonly System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Counts timer ticks so the handler can act on every sixtieth one.
        /// </summary>
        private int _tickCount;
        private IContainer components;

        [DllImport("kernel32", EntryPoint = "GetTickCount64")]
        private static extern ulong GetTickCount64(); // ms since boot

        // ── GDI+ objects (allocated once, reused every paint) ──
        private readonly SolidBrush _faceBrush = new SolidBrush(Color.FromArgb(30, 30, 46));
        private readonly Pen _rimPen = new Pen(Color.FromArgb(137, 180, 250), 5f);
        /// <summary>
        /// Pen widths scale with R; with R = 45 they are about 3.2 for tick marks, 7.5 for the hour
        /// hand, 5.6 for minutes and 4.1 for seconds.
        /// </summary>
        private readonly Pen _tickPen = new Pen(Color.FromArgb(108, 112, 134), R / 14f);
        private readonly Pen _hourPen = new Pen(Color.FromArgb(205, 214, 244), R / 6f) { StartCap = LineCap.Round, EndCap = LineCap.Round };
        private readonly Pen _minPen = new Pen(Color.FromArgb(166, 227, 161), R / 8f) { StartCap = LineCap.Round, EndCap = LineCap.Round };
        private readonly Pen _secPen = new Pen(Color.FromArgb(243, 139, 168), R / 11f) { StartCap = LineCap.Round, EndCap = LineCap.Round };
        private readonly SolidBrush _dotBrush = new SolidBrush(Color.FromArgb(205, 214, 244));
        private readonly Pen _sepPen = new Pen(Color.FromArgb(49, 50, 68), 1f);
        private readonly Font _titleFont = new Font("Segoe UI", 10f, FontStyle.Bold);
        private readonly Font _uptimeFont = new Font("Segoe UI", 20f, FontStyle.Bold);
        private readonly Font _smallFont = new Font("Segoe UI", 9f);
        private readonly Font _footerFont = new Font("Segoe UI", 8f);

        /// <summary>
        /// Written by UpdateUptime and read by OnPaint, which both run on the UI thread, so no
        /// locking is needed.
        /// </summary>
        private string _uptimeText = "";
        private string _bootText = "";

        public Form1()
        {
            InitializeComponent();

            // Each repaint is drawn off-screen first, which avoids flicker when the whole form is
            // invalidated every second.
            DoubleBuffered = true;
            _computerText = "Computer:  " + Environment.MachineName;

            // Extract the icon from the executable so it shows in the title bar
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);

            // 1-Hz refresh timer
            _timer = new System.Windows.Forms.Timer { Interval = 1000 };
            _timer.Tick += (_, _) =>
            {
                UpdateUptime();
                // Invalidate only queues a repaint; OnPaint runs later and uses the strings just
                // set.
                Invalidate();

                // Force a full (gen-2) GC every 60 s so CLR releases memory back to OS
                if (++_tickCount % 60 == 0)
                {
                    GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, blocking: true, compacting: true);
                    GC.WaitForPendingFinalizers();
                }
            };
            _timer.Start();
            // Fills the strings now so the first paint, which comes before the first tick a second
            // later, is not blank.
            UpdateUptime();
        }

        private void UpdateUptime()
        {
            ulong bootMs = GetTickCount64();
            // For example, bootMs 90,061,000 gives totalSec 90061, days 1, hh 3661/3600 = 1, mm
            // 61/60 = 1 and ss 1, shown as "1d  01h 01m 01s".
            ulong totalSec = bootMs / 1000UL;
            ulong days = totalSec / 86400UL;
            ulong hh = totalSec % 86400UL / 3600UL;
            ulong mm = totalSec % 3600UL / 60UL;
            ulong ss = totalSec % 60UL;

            // The day part appears only once uptime reaches 24 hours; below that, the text starts
            // at the zero-padded hours.
            _uptimeText = days > 0UL
                ? $"{days}d  {hh:D2}h {mm:D2}m {ss:D2}s"
                : $"{hh:D2}h {mm:D2}m {ss:D2}s";

            // Boot time is worked out on each tick as local now minus uptime, so a change to the
            // system clock moves it.
            _bootText = $"Boot time:  {(DateTime.Now - TimeSpan.FromMilliseconds(bootMs)):yyyy-MM-dd  HH:mm:ss}";
        }

        // ─────────────────────────────────────────────────
        //  Paint
        // ─────────────────────────────────────────────────
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // The clock covers 20..110 on both axes. Text rectangles from x 132 sit to its right,
            // and the line at y 164 separates them from the centred footer.
            DrawClock(g, Cx, Cy, R);

            // Computer name above the title
            TextRenderer.DrawText(g, _computerText, _smallFont, new Rectangle(136, 20, 268, 22),
                Color.FromArgb(137, 180, 250), TextFormatFlags.Left | TextFormatFlags.VerticalCenter);

            TextRenderer.DrawText(g, "SYSTEM UPTIME", _titleFont, new Rectangle(136, 48, 268, 24),
                Color.FromArgb(205, 214, 244), TextFormatFlags.Left | TextFormatFlags.VerticalCenter);

            TextRenderer.DrawText(g, _uptimeText, _uptimeFont, new Rectangle(132, 76, 278, 44),
                Color.FromArgb(166, 227, 161), TextFormatFlags.Left | TextFormatFlags.VerticalCenter);

            TextRenderer.DrawText(g, _bootText, _smallFont, new Rectangle(136, 126, 268, 22),
                Color.FromArgb(108, 112, 134), TextFormatFlags.Left | TextFormatFlags.VerticalCenter);

            g.DrawLine(_sepPen, 20, 164, 400, 164);

            TextRenderer.DrawText(g, $"v{BuildInfo.Version}  —  updates every second", _footerFont, new Rectangle(0, 172, 420, 24),
                Color.FromArgb(88, 91, 112), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        private void DrawClock(Graphics g, float cx, float cy, float r)
        {
            // Draws from the centre out to len times the radius. Because screen y grows downward,
            // −π/2 points to 12 o'clock and angles run clockwise.
            void Hand(Pen pen, double angle, float len) =>
                g.DrawLine(pen, cx, cy, cx + (float)Math.Cos(angle) * r * len, cy + (float)Math.Sin(angle) * r * len);

            DateTime now = DateTime.Now;

            g.FillEllipse(_faceBrush, cx - r, cy - r, r * 2f, r * 2f);
            g.DrawEllipse(_rimPen, cx - r, cy - r, r * 2f, r * 2f);

            for (int i = 0; i < 12; i++)
            {
                // For i = 3, a = π/2 − π/2 = 0, which gives the 3 o'clock mark; each mark runs
                // from 0.82r to 0.95r, about 36.9 to 42.8 px from the centre.
                double a = 2 * Math.PI * i / 12 - Math.PI / 2;
                g.DrawLine(_tickPen,
                    cx + (float)Math.Cos(a) * r * 0.82f, cy + (float)Math.Sin(a) * r * 0.82f,
                    cx + (float)Math.Cos(a) * r * 0.95f, cy + (float)Math.Sin(a) * r * 0.95f);
            }

            // At 3:30 the hour fraction is 3.5/12, giving 2π·0.2917 − π/2 ≈ 0.26 rad, halfway to
            // 4. The minute and second hands use whole values, so they step rather than sweep.
            Hand(_hourPen, 2 * Math.PI * (((now.Hour % 12) + now.Minute / 60.0) / 12) - Math.PI / 2, 0.52f);
            Hand(_minPen, 2 * Math.PI * (now.Minute / 60.0) - Math.PI / 2, 0.72f);
            Hand(_secPen, 2 * Math.PI * (now.Second / 60.0) - Math.PI / 2, 0.82f);

            // With r = 45 the dot is 15 px across and covers the point where the hands meet.
            float dot = r / 6f;
            g.FillEllipse(_dotBrush, cx - dot, cy - dot, dot * 2f, dot * 2f);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stopping the timer first means no further tick queues a repaint while the pens
                // and fonts are released.
                _timer.Stop();
                _faceBrush.Dispose(); _rimPen.Dispose(); _tickPen.Dispose();
                _hourPen.Dispose(); _minPen.Dispose(); _secPen.Dispose();
                _dotBrush.Dispose(); _sepPen.Dispose();
                _titleFont.Dispose(); _uptimeFont.Dispose(); _smallFont.Dispose(); _footerFont.Dispose();
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Text = $"System Uptime  v{BuildInfo.Version}";
            ClientSize = new Size(420, 210);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.FromArgb(30, 30, 46);
        }
    }
}
