/*
 * Tests Form1 by making it as start-up does, then showing it or drawing it to a bitmap and
 * checking its title, size, border, text fields, painted pixels and timer refresh. Private text
 * fields are read by reflection using their names, so renaming them in Form1 breaks these tests.
 * The readout test compares against /proc/uptime, which must exist.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace UptimeMonitor
{
    /// <summary>
    /// One test for each thing the window does, each through a Form1 made the way Program makes
    /// it. The forms share one class so that they are never made on two threads at once.
    /// </summary>
    public class Form1Tests
    {
        static Form1Tests()
        {
            // Runs once before any test, so styles are set before the first window exists, which
            // SetCompatibleTextRenderingDefault requires.
            ApplicationConfiguration.Initialize();
        }

        /// <summary>
        /// A wrong field name makes GetField return null, and GetValue then throws.
        /// </summary>
        private static string Field(Form1 form, string name) =>
            (string)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        [Fact]
        public void Start_OpensFixedWindowTitledWithVersion()
        {
            using (var form = new Form1())
            {
                form.Show();
                Assert.Equal("System Uptime  v" + BuildInfo.Version, form.Text);
                Assert.Equal(new Size(420, 210), form.ClientSize);
                Assert.Equal(FormBorderStyle.FixedSingle, form.FormBorderStyle);
            }
        }

        [Fact]
        public void Readout_ShowsNameUptimeAndBootTime()
        {
            using (var form = new Form1())
            {
                DateTime now = DateTime.Now;
                double expected = double.Parse(File.ReadAllText("/proc/uptime").Split(' ')[0], CultureInfo.InvariantCulture);

                string uptime = Field(form, "_uptimeText");
                // Allows an optional days part followed by two spaces, then zero-padded hours,
                // minutes and seconds, e.g. 1d  03h 04m 05s.
                Match m = Regex.Match(uptime, @"^(?:(\d+)d  )?(\d\d)h (\d\d)m (\d\d)s$");
                Assert.True(m.Success, uptime);
                int days = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0;
                int hh = int.Parse(m.Groups[2].Value), mm = int.Parse(m.Groups[3].Value), ss = int.Parse(m.Groups[4].Value);
                Assert.True(hh < 24 && mm < 60 && ss < 60);
                // 1d 03h 04m 05s gives ((24+3)*60+4)*60+5 = 97445 seconds; two seconds of slack
                // cover time passing between reads.
                double total = ((days * 24 + hh) * 60 + mm) * 60 + ss;
                Assert.InRange(total, expected - 2, expected + 2);
                // The days part must appear exactly when the total reaches 86400 seconds.
                Assert.Equal(total >= 86400, m.Groups[1].Success);

                string boot = Field(form, "_bootText");
                Assert.StartsWith("Boot time:  ", boot);
                // Skips the 12-character label and parses the rest in the exact format.
                DateTime bootTime = DateTime.ParseExact(boot.Substring(12), "yyyy-MM-dd  HH:mm:ss", CultureInfo.InvariantCulture);
                Assert.InRange((now.AddSeconds(-expected) - bootTime).TotalSeconds, -2, 2);

                Assert.EndsWith(Environment.MachineName, Field(form, "_computerText"));
            }
        }

        [Fact]
        public void ClockAndFooter_ArePainted()
        {
            using (var form = new Form1())
            using (var bitmap = new Bitmap(420, 210))
            {
                form.DrawToBitmap(bitmap, new Rectangle(0, 0, 420, 210));
                // Compares whole ARGB values at three sample points.
                Assert.Equal(Color.FromArgb(205, 214, 244).ToArgb(), bitmap.GetPixel(65, 65).ToArgb());
                Assert.Equal(Color.FromArgb(137, 180, 250).ToArgb(), bitmap.GetPixel(65, 20).ToArgb());
                Assert.Equal(Color.FromArgb(49, 50, 68).ToArgb(), bitmap.GetPixel(200, 164).ToArgb());
            }
        }

        [Fact]
        public void Refresh_TimerUpdatesTextAndCloseDisposes()
        {
            var form = new Form1();
            form.Show();
            string first = Field(form, "_uptimeText");
            DateTime until = DateTime.Now.AddSeconds(3);
            // Pumps messages so the form's timer can fire, stopping on a change or after three
            // seconds.
            while (Field(form, "_uptimeText") == first && DateTime.Now < until)
            {
                Application.DoEvents();
            }

            Assert.NotEqual(first, Field(form, "_uptimeText"));
            form.Close();
            // Closing a shown, non-modal form disposes it.
            Assert.True(form.IsDisposed);
        }
    }
}
