using BrateLor;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ObveRia.Tests
{
    /// <summary>What a user does with the window, through FormMain, the Vna classes and the stand-ins.</summary>
    public class FormMainTests
    {
        [Theory]
        [InlineData("S2", "S2VNA   SN:000001   1.0.0", 2)]
        [InlineData("S4", "S4VNA   SN:000001   1.0.0", 4)]
        public void StartShowsTheAnalyzerOnceReadyAndItsPorts(string family, string info, int ports)
        {
            Window.Run(Program.CreateVna(new[] { family }), (window, scpi) =>
            {
                window.WaitFor(() => window.VnaInfo == "VNA NOT READY");
                Assert.False(window.Calibrate.Enabled);

                window.WaitUntilReady();
                Assert.Equal(info, window.VnaInfo);
                Assert.Equal(ports, window.Find<ComboBox>("comboBoxPortNumber").Items.Count);
                Assert.True(window.Calibrate.Enabled);
            });
        }

        [Fact]
        public void FindListsTheAttachedSensors()
        {
            Window.Run(new VnaS2(), (window, scpi) =>
            {
                window.WaitUntilReady();
                Assert.False(window.Calibrate.Enabled);

                System.Environment.SetEnvironmentVariable("PWRSNSR_RESOURCES", Window.Sensors);
                window.Find<Button>("buttonFind").PerformClick();
                var sensors = window.Find<ComboBox>("comboBoxPowerSensor");
                Assert.Equal(new[] { "USB::SENSOR1", "USB::SENSOR2" }, sensors.Items.Cast<string>());
                Assert.True(window.Calibrate.Enabled);
            }, sensors: "");
        }

        [Fact]
        public void ChoosingAPortCalibratesThatPort()
        {
            Window.Run(new VnaS4(), (window, scpi) =>
            {
                window.WaitUntilReady();
                window.Find<ComboBox>("comboBoxPortNumber").SelectedIndex = 2;
                window.StartCalibration(scpi);
                window.WaitFor(() => window.Progress == "Calibration Complete");

                Assert.Equal(7, ((double[])scpi.SOURce[1].POWer.PORT[3].CORRection.DATA).Length);
                Assert.Empty((double[])scpi.SOURce[1].POWer.PORT[1].CORRection.DATA);
            });
        }

        [Fact]
        public void CalibrateRestoresTheStateThenWritesTheCorrection()
        {
            Window.Run(new VnaS2(), (window, scpi) =>
            {
                window.WaitUntilReady();
                window.StartCalibration(scpi);
                window.WaitFor(() => window.Progress == "Calibration Complete");

                // The sensor reads the set power less the bench cable's 0.5 dB plus 1 dB per GHz.
                double[] expected = { 3, 1e9, 1.5, 1.5e9, 2.0, 2e9, 2.5 };
                double[] data = scpi.SOURce[1].POWer.PORT[1].CORRection.DATA;
                Assert.Equal(expected, data, new Tolerance());
                Assert.True((bool)scpi.SOURce[1].POWer.PORT[1].CORRection.STATe);
                Assert.True((bool)scpi.SENSe[1].CORRection.STATe);
                // The run left the analyzer at 2 GHz with span 0; the stored state brings back the sweep.
                Assert.Equal(1e9, (double)scpi.SENSe[1].FREQuency.STARt);
                Assert.Equal(2e9, (double)scpi.SENSe[1].FREQuency.STOP);
                Assert.Equal(0, window.Unanswered);
            });
        }

        [Fact]
        public void CancelDuringARunWritesNoCorrection()
        {
            Window.Run(new VnaS2(), (window, scpi) =>
            {
                window.WaitUntilReady();
                window.StartCalibration(scpi, points: 50);
                window.WaitFor(() => window.Progress.StartsWith("Calibrating"));
                window.Calibrate.PerformClick();
                window.WaitFor(() => window.Progress == "Calibration Canceled");

                Assert.Empty((double[])scpi.SOURce[1].POWer.PORT[1].CORRection.DATA);
                Assert.False((bool)scpi.SOURce[1].POWer.PORT[1].CORRection.STATe);
                Assert.Equal(1e9, (double)scpi.SENSe[1].FREQuency.STARt);
                Assert.Equal(50, (long)scpi.SENSe[1].SWEep.POINts);
                Assert.Equal("&Calibrate", window.Calibrate.Text);
            });
        }

        [Fact]
        public void ClosingDuringARunAsksThenCancels()
        {
            Window.Run(new VnaS2(), (window, scpi) =>
            {
                window.WaitUntilReady();
                window.StartCalibration(scpi, points: 50);
                window.WaitFor(() => window.Progress.StartsWith("Calibrating"));

                window.Answer(DialogResult.No);
                window.Form.Close();
                Assert.True(window.Form.Visible);

                var progress = window.Find<Label>("progressBarLabel");
                window.Answer(DialogResult.Yes);
                window.Form.Close();
                window.WaitFor(() => window.Form.IsDisposed || !window.Form.Visible);
                Assert.Equal("Calibration Canceled", progress.Text);
                // The worker stops at its next point, and its end must not reach the next test.
                window.WaitFor(() => !window.Worker.IsBusy);
                Assert.False((bool)scpi.SOURce[1].POWer.PORT[1].CORRection.STATe);
                Assert.Equal(1e9, (double)scpi.SENSe[1].FREQuency.STARt);
            });
        }
    }

    class Tolerance : System.Collections.Generic.IEqualityComparer<double>
    {
        public bool Equals(double x, double y) => System.Math.Abs(x - y) < 1e-4;
        public int GetHashCode(double value) => 0;
    }
}
