/*
 * Tests the error-code mapping, the text decoding and the parsing of the analyzer's identification
 * string, then drives the calibration's failure paths through a real form. The calibration tests
 * use Window.Run, which runs each one on the shared UI thread and answers the form's message boxes
 * from a queue. Each calibration test checks what the analyzer is left with after the run ends.
 */
using BrateLor;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace ObveRia.Tests
{
    public class BranolorUtilitiesTests
    {
        [Fact]
        public void MapErrorNamesKnownCodesAndFallsBackForOthers()
        {
            Assert.Equal("Unknown resource.", BranolorUtilities.MapError(-1074134944));
            Assert.Equal("Unknown error", BranolorUtilities.MapError(12345));
            Assert.Equal("", BranolorUtilities.MapError(-1074134954));
        }

        [Fact]
        public void ThrowIfErrorThrowsTheMappedMessageForAnyNonZeroCode()
        {
            // Zero passes silently; any other code throws, even a positive one such as 1.
            BranolorUtilities.ThrowIfError(0);
            var e = Assert.Throws<BranolorUtilities.SensorIOException>(() => BranolorUtilities.ThrowIfError(-1074130544));
            Assert.Equal("Invalid session ID.", e.Message);
            Assert.Throws<BranolorUtilities.SensorIOException>(() => BranolorUtilities.ThrowIfError(1));
        }

        [Fact]
        public void DecodeAsciiStopsAtTheFirstZeroByte()
        {
            // Decoding ends at the first zero byte; with no zero byte, the whole array is decoded.
            Assert.Equal("AB", BranolorUtilities.DecodeAscii(new byte[] { 0x41, 0x42, 0, 0x43 }));
            Assert.Equal("ABC", BranolorUtilities.DecodeAscii(new byte[] { 0x41, 0x42, 0x43 }));
        }
    }

    public class VnaTests
    {
        [Fact]
        public void PopulateInfoTakesModelSerialAndVersionFromTheIdentification()
        {
            var vna = new VnaS2();
            // The first comma field is dropped and the rest are trimmed, so " Model 1 " becomes
            // "Model 1".
            vna.PopulateInfo("Maker, Model 1 ,SN 7,2.1.0");
            Assert.Equal(new[] { "Model 1", "SN 7", "2.1.0" }, new[] { vna.modelString, vna.serialNumberString, vna.versionString });

            // With only two fields, serial and version are reset to empty rather than keeping the
            // previous call's values.
            vna.PopulateInfo("Maker,Model");
            Assert.Equal(new[] { "Model", "", "" }, new[] { vna.modelString, vna.serialNumberString, vna.versionString });
        }
    }

    /// <summary>The calibration's error paths.</summary>
    public class CalibrationErrorTests
    {
        [Fact]
        public void CancelAtTheFirstPromptLeavesTheAnalyzerUntouched()
        {
            Window.Run(new VnaS2(), (window, scpi) =>
            {
                window.WaitUntilReady();
                // The answer is queued before the click, since the window's timer dequeues it
                // while the prompt is open.
                window.Answer(DialogResult.Cancel);
                window.Calibrate.PerformClick();

                Assert.Equal("Calibration Canceled", window.Progress);
                // Port selection is enabled again, so the form is back in its idle layout.
                Assert.True(window.Find<ComboBox>("comboBoxPortNumber").Enabled);
                // No state was stored, so the analyzer refuses to load one.
                Assert.Throws<COMException>(() => scpi.MMEMory.LOAD.STATe = "CalibrateWithPowerMeterTemp");
            });
        }

        [Fact]
        public void ASensorNoLongerAttachedEndsTheRunAndRestoresTheState()
        {
            Window.Run(new VnaS2(), (window, scpi) =>
            {
                window.WaitUntilReady();
                // Cleared only after WaitUntilReady, so the window loads with sensors that then
                // vanish once the run starts.
                System.Environment.SetEnvironmentVariable("PWRSNSR_RESOURCES", "");
                window.StartCalibration(scpi);

                // Both OK answers queued by StartCalibration were used, so both prompts appeared
                // before the run stopped.
                Assert.Equal(0, window.Unanswered);
                Assert.Equal("Calibration Canceled", window.Progress);
                // The run turned the output off; the stored state turns it back on.
                Assert.True((bool)scpi.OUTPut.STATe);
                // No power correction data was left on port 1.
                Assert.Empty((double[])scpi.SOURce[1].POWer.PORT[1].CORRection.DATA);
            });
        }
    }
}
