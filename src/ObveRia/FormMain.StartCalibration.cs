/*
 * Runs the start-or-cancel button for calibrating a VNA against a power sensor. A start click
 * clears earlier results, disables the sensor and port controls, and asks the user to adjust the
 * sweep settings. It then saves the VNA state under a temporary name, presets the instrument and
 * turns RF off. Next it defines the reflection parameter for the chosen port, opens and zeroes the
 * sensor, and starts calibrateBackgroundWorker once the sensor is connected. A declined dialog or
 * any failure calls endCalibration and returns, and a click during a run only asks the worker to
 * cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PowerMeterManagement;

namespace ObveRia
{
    public partial class FormMain : Form
    {
        private void buttonCalibrateOrCancel_Click(object sender, EventArgs e)
        {
            // isCalibrating decides what a click does: false starts a new run and true cancels the
            // running one.
            if (!isCalibrating)
            {
                // An empty array drops the correction data of any earlier run before new data is
                // gathered.
                correctionData = new double[0];
                isCalibrationComplete = false;
                // This stays false until the state store below succeeds, so it records whether a
                // saved VNA state exists.
                isVnaStateSaved = false;
                // Setting this flag and the button text to Cancel sends the next click into the
                // cancel branch.
                isCalibrating = true;
                buttonCalibrateOrCancel.Text = "&Cancel";
                progressBarLabel.ForeColor = Color.Black;
                progressBarLabel.Text = "Preparing to Calibrate...";
                progressBar.Value = 0;
                // The sensor and port controls are disabled so these choices stay fixed for the
                // whole run.
                labelPowerSensor.Enabled = false;
                comboBoxPowerSensor.Enabled = false;
                buttonFind.Enabled = false;
                comboBoxPortNumber.Enabled = false;
                

                // Show instructions to adjust the START and STOP frequencies, then wait for user to click OK.
                Application.DoEvents();
                if (MessageBox.Show("IMPORTANT\n\nAdjust the Following Settings on the VNA as Needed for Calibration:\n\n• Start Frequency\n• Stop Frequency\n• Number of Points\n• Output Power\n\nClick OK when you are finished.",
                    Program.programName, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                {
                    // Save the current state of the VNA, then preset it.
                    try
                    {
                        Program.vna.app.SCPI.SYSTem.RWLock();
                        Program.vna.app.SCPI.MMEMory.STORe.STYPe = "STATe";
                        Program.vna.app.SCPI.MMEMory.STORe.STATe = "CalibrateWithPowerMeterTemp";
                        // This is set only after both store properties were written, so a COM
                        // error during the store leaves it false.
                        isVnaStateSaved = true;
                        // The preset comes after the store, so the user's adjusted settings are
                        // saved before the preset replaces them.
                        presetVna();

                        // Turn off the RF power output.
                        Program.vna.app.SCPI.OUTPut.STATe = false;

                        // Configure the S-Parameter for the selected port.
                        switch (portNumber)
                        {
                            // Port 1 and any number without its own case fall through to S11, so a
                            // portNumber of 7 would still define S11.
                            case 1:
                            default:
                                Program.vna.app.SCPI.CALCulate[channelNumber].PARameter[1].DEFine = "S11";
                                break;
                            case 2:
                                Program.vna.app.SCPI.CALCulate[channelNumber].PARameter[1].DEFine = "S22";
                                break;
                            case 3:
                                Program.vna.app.SCPI.CALCulate[channelNumber].PARameter[1].DEFine = "S33";
                                break;
                            case 4:
                                Program.vna.app.SCPI.CALCulate[channelNumber].PARameter[1].DEFine = "S44";
                                break;
                        }
                    }
                    catch (COMException comException)
                    {
                        // A COM error at any step in the block above ends the run here, possibly
                        // after the state was already saved.
                        showMessageBoxForComException(comException);
                        endCalibration();
                        return;
                    }

                    // Open and zero the power sensor.
                    if (openPowerSensor())
                    {
                        progressBarLabel.ForeColor = Color.Black;
                        progressBarLabel.Text = "Zeroing Power Sensor...";
                        Application.DoEvents();
                        try
                        {
                            int result = 0;
                            // Only the status code returned by the zero call is checked, and any
                            // nonzero value counts as failure while result is not examined.
                            if (PwrSnsrLib32.PwrSnsr_ZeroQuery(sensorHandle, sensorChannel, ref result) != 0)
                            {
                                MessageBox.Show("There is a problem zeroing the Power Sensor.\nPlease try again.", Program.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                endCalibration();
                                return;
                            }
                        }
                        catch (Exception exception)
                        {
                            MessageBox.Show("There is a problem communicating with the Power Sensor.\n\n" + exception.Message, Program.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            endCalibration();
                            return;
                        }
                    }
                    else
                    {
                        endCalibration();
                        return;
                    }

                    // Show instructions to connect the power sensor, then wait for the user to click OK.
                    progressBarLabel.ForeColor = Color.Black;
                    progressBarLabel.Text = "Connect Power Sensor...";
                    Application.DoEvents();
                    // The message names portNumber so the sensor goes on the port whose parameter
                    // was defined above.
                    if (MessageBox.Show("IMPORTANT\n\nConnect the Power Sensor to PORT " + portNumber + " of the VNA.\n\nClick OK when you are ready.",
                        Program.programName, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                    {
                        // Calibrate.
                        calibrateBackgroundWorker.RunWorkerAsync();
                    }
                    else
                    {
                        endCalibration();
                        return;
                    }
                }
                else
                {
                    // Cancelling the settings dialog ends the run before the VNA has been changed.
                    endCalibration();
                    return;
                }
            }
            else
            {
                // Cancel.
                calibrateBackgroundWorker.CancelAsync();
            }
        }
    }
}
