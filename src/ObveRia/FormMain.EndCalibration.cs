/*
 * Finishes a power calibration run: it releases the power sensor, resets the form to show whether
 * the run completed or was canceled, then restores the saved instrument state. Only a completed
 * run writes and enables the collected power correction, and the instrument is then returned to
 * local control.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObveRia
{
    public partial class FormMain : Form
    {

        private void endCalibration()
        {
            closePowerSensor();
            isCalibrating = false;
            buttonCalibrateOrCancel.Text = "&Calibrate";
            if (isCalibrationComplete)
            {
                progressBar.Value = 100;
                progressBarLabel.ForeColor = Color.Green;
                progressBarLabel.Text = "Calibration Complete";
            }
            else
            {
                progressBar.Value = 0;
                progressBarLabel.ForeColor = Color.Red;
                progressBarLabel.Text = "Calibration Canceled";
            }
            // The sensor and port controls are re-enabled in both outcomes so another run can be
            // set up.
            labelPowerSensor.Enabled = true;
            comboBoxPowerSensor.Enabled = true;
            buttonFind.Enabled = true;
            comboBoxPortNumber.Enabled = true;
            try
            {
                if (isVnaStateSaved)
                {
                    // The saved state is loaded before the correction is written, so the new
                    // correction sits on top of the restored settings.
                    Program.vna.app.SCPI.MMEMory.LOAD.STATe =
                        "CalibrateWithPowerMeterTemp";
                }

                if (isCalibrationComplete)
                {
                    Program.vna.app.SCPI.SOURce[channelNumber].POWer.PORT[portNumber].CORRection.DATA =
                        correctionData;
                    Program.vna.app.SCPI.SOURce[channelNumber].POWer.PORT[portNumber].CORRection.STATe = true;
                    Program.vna.app.SCPI.SENSe[channelNumber].CORRection.STATe = true;
                }

                // Reached whether or not the calibration completed.
                Program.vna.app.SCPI.SYSTem.LOCal();
            }
            catch (COMException e)
            {
                // A COM failure skips the remaining instrument steps, but the form has already
                // been reset.
                this.showMessageBoxForComException(e);
            }
        }
    }
}
