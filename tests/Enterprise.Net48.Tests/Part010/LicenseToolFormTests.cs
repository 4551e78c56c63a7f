using System;
using System.Configuration;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using LicenseTool;
using LicenseToolStubs;
using Xunit;

namespace Enterprise.Net48.Tests.Part010
{
    /// <summary>The two jobs of the main form, run against the camera and licensing stand-ins.</summary>
    [Collection("Part010")]
    public class LicenseToolFormTests
    {
        public LicenseToolFormTests()
        {
            XDisplay.Ensure();
        }

        [Fact]
        public void ReadFillsTheCameraRow()
        {
            using (CameraStub cam = new CameraStub(0, "admin", "secret"))
            using (MainForm form = new MainForm())
            {
                cam.Licenses.Add("Counting");
                DataGridViewRow row = run(form, cam.Address, "admin", "secret", "", "Read");

                Assert.Equal(cam.Mac, row.Cells["mac"].Value);
                Assert.Equal(cam.Model, row.Cells["model"].Value);
                Assert.Equal(cam.Firmware, row.Cells["firmware"].Value);
                Assert.Equal("1.0.0", row.Cells["plugin"].Value);
                Assert.Equal("Counting", row.Cells["license"].Value);
                Assert.Equal(100, row.Cells["progress"].Value);
                Assert.Equal("", row.ErrorText);
            }
        }

        /// <summary>Activate pressed a second time in the same window gets the same answer.</summary>
        [Fact]
        public void ActivateEndsInTheServersRefusal()
        {
            Uri serverAddr = new Uri(ConfigurationManager.AppSettings["serverAddr"]);
            using (CameraStub cam = new CameraStub(0, "admin", "secret"))
            using (LicensingServerStub srv = new LicensingServerStub(serverAddr.Port))
            using (MainForm form = new MainForm())
            {
                DataGridViewRow row = run(form, cam.Address, "admin", "secret", "KEY-1", "Read", "Activate", "Activate");

                // The server's error_string and negative error, for the GUID without its quotes.
                Assert.Equal(-1, row.Cells["progress"].Value);
                Assert.Equal("licence key KEY-1 is not valid for " + cam.Guid + " (-3)", row.ErrorText);
                Assert.Empty(cam.Licenses);
            }
        }

        /// <summary>Shows the form, types one camera row and the key, and clicks the buttons in turn.</summary>
        static DataGridViewRow run(MainForm form, string addr, string id, string pw, string key, params string[] buttons)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            form.Show();
            DataGridView grid = find<DataGridView>(form, null);
            DataGridViewRow row = grid.Rows[grid.Rows.Add(addr, id, pw)];
            find<TextBox>(form, null).Text = key;

            foreach (string text in buttons)
            {
                Button button = find<Button>(form, text);
                button.PerformClick();
                Stopwatch watch = Stopwatch.StartNew();
                do
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                } while (!button.Enabled && watch.Elapsed < TimeSpan.FromSeconds(30));
            }
            return row;
        }

        static T find<T>(Control parent, string text) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                if (control is T && (text == null || control.Text == text))
                {
                    return (T)control;
                }
                T inner = find<T>(control, text);
                if (inner != null)
                {
                    return inner;
                }
            }
            return null;
        }
    }
}
