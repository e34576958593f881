using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Bralario.Infrastructure;
using Xunit;

namespace Bralario.Tests.Connector
{
    public class ConfigureJobTests
    {
        /// <summary>
        /// Job 1: "configure 26" shows the setup dialog; once it is filled in and confirmed, the
        /// accounts package chooses the company and the settings are written to the exe's config
        /// file. The connector runs in its own application domain (its own config file), on an X
        /// display (Xvfb is started when there is none); a helper in that domain types into the
        /// dialog.
        /// </summary>
        [Fact]
        public void Configure_WritesWhatTheDialogAndTheCompanyGiveToTheConfigFile()
        {
            var dir = ConnectorKit.Install(new Dictionary<string, string> { { "Guid", "1" }, { "COMPANY_NAME", "" }, { "SELECTED_COMPANY", "" } });
            using (var display = XDisplay.Ensure())
            {
                var setup = new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = ConnectorKit.ConfigFile(dir) };
                var domain = AppDomain.CreateDomain("connector-configure", null, setup);
                var filler = (DialogFiller)domain.CreateInstanceFromAndUnwrap(typeof(DialogFiller).Assembly.Location, typeof(DialogFiller).FullName);
                filler.FillWhenShown(Path.Combine(dir, "Accounts"), "AB12CD34-0000-4000-8000-000000000001", "manager", "letmein");
                domain.ExecuteAssembly(Path.Combine(dir, ConnectorKit.ExeName), new[] { "configure", "26" });
                Assert.True(filler.Filled);
                AppDomain.Unload(domain);
            }

            Assert.Equal("AB12CD34-0000-4000-8000-000000000001", ConnectorKit.Setting(dir, "Guid"));
            Assert.Equal(Path.Combine(dir, "Accounts", "Demo/ACCDATA"), ConnectorKit.Setting(dir, "SELECTED_COMPANY"));
            Assert.Equal(Path.Combine(dir, "Accounts"), ConnectorKit.Setting(dir, "BASE_PATH"));
            Assert.Equal("demo_trading_ltd", ConnectorKit.Setting(dir, "COMPANY_NAME"));
            Assert.Equal("manager", ConnectorKit.Setting(dir, "USER_NAME"));
            Assert.Equal("26", ConnectorKit.Setting(dir, "SAGE_VERSION"));
            Assert.Equal("letmein", ConnectorKit.Setting(dir, "PASSWORD_ENC").Decrypt());
            ConnectorKit.Uninstall(dir);
        }

        /// <summary>
        /// Runs in the connector's application domain: waits for the setup dialog, fills its four
        /// boxes (top to bottom: location, key, user, password) and presses Ok.
        /// </summary>
        public class DialogFiller : MarshalByRefObject
        {
            public bool Filled { get; private set; }

            public void FillWhenShown(string location, string key, string user, string password)
            {
                new Thread(() =>
                {
                    for (int i = 0; i < 600 && !Filled; i++)
                    {
                        Thread.Sleep(100);
                        Form dialog = null;
                        try
                        {
                            dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Sage Configuration" && f.Visible);
                        }
                        catch (InvalidOperationException)
                        {
                        }
                        if (dialog == null) continue;
                        dialog.Invoke((Action)(() =>
                        {
                            var boxes = dialog.Controls.OfType<TextBox>().OrderBy(box => box.Top).ToList();
                            boxes[0].Text = location;
                            boxes[1].Text = key;
                            boxes[2].Text = user;
                            boxes[3].Text = password;
                            dialog.Controls.OfType<Button>().Single().PerformClick();
                        }));
                        Filled = true;
                    }
                }) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// The X display Windows Forms needs: the one in DISPLAY, else a private Xvfb.
        /// </summary>
        private class XDisplay : IDisposable
        {
            private Process _xvfb;

            public static XDisplay Ensure()
            {
                var display = new XDisplay();
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                {
                    return display;
                }
                var number = Enumerable.Range(90 + Process.GetCurrentProcess().Id % 400, 100).First(n => !File.Exists("/tmp/.X11-unix/X" + n) && !File.Exists("/tmp/.X" + n + "-lock"));
                display._xvfb = Process.Start(new ProcessStartInfo("Xvfb", ":" + number + " -nolisten tcp -screen 0 1024x768x24") { UseShellExecute = false });
                for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + number); i++)
                {
                    Thread.Sleep(100);
                }
                Environment.SetEnvironmentVariable("DISPLAY", ":" + number);
                return display;
            }

            public void Dispose()
            {
                if (_xvfb != null)
                {
                    Environment.SetEnvironmentVariable("DISPLAY", null);
                    if (!_xvfb.HasExited) _xvfb.Kill();
                    _xvfb.WaitForExit(5000);
                }
            }
        }
    }
}
