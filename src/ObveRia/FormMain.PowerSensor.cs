using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PowerMeterManagement;

namespace ObveRia
{
   public partial class FormMain : Form
   {
      private bool openPowerSensor()
      {
         try
         {
            int newSensorHandle = 0;
            BranolorUtilities.ThrowIfError(PwrSnsrLib32.PwrSnsr_init(this.comboBoxPowerSensor.Text, ref newSensorHandle));
            // The handle is stored as soon as init succeeds, so that endCalibration closes it
            // even when the reset fails.
            this.sensorHandle = newSensorHandle;
            BranolorUtilities.ThrowIfError(PwrSnsrLib32.PwrSnsr_reset(newSensorHandle));
         }
         catch (Exception e)
         {
            MessageBox.Show("There is a problem communicating with the Power Sensor.\n\n" + e.Message, Program.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
         }
         return true;
      }
      private void closePowerSensor()
      {
         try
         {
            PwrSnsrLib32.PwrSnsr_close(this.sensorHandle);
         }
         catch (Exception)
         {
            // eat error
         }
      }

      private void calibrateBackgroundWorker_DoWork(object sender, DoWorkEventArgs args)
      {
         // Needs at least 2 points, or this divides by zero. Integer division drops any remainder;
         // for example, 1,000,000 to 2,000,000 over 5 points gives a step of 250,000.
         long frequencyStep = (long)(this.stopFrequency - this.startFrequency) / (this.numberOfPoints - 1);
         long frequency = (long)this.startFrequency;

         List<double> cal = new List<double>();
         // The first element is the point count, followed by a frequency and difference pair for
         // each point. For 3 points that makes 7 elements.
         cal.Add(this.numberOfPoints);

         try
         {
            Program.vna.app.SCPI.SENSe[channelNumber].CORRection.STATe = false;
            Program.vna.app.SCPI.OUTPut.STATe = true;

            this.calibrationPoint = 0;
            while (this.calibrationPoint < this.numberOfPoints)
            {
                if (this.calibrateBackgroundWorker.CancellationPending)
                {
                    // Cancelling returns before correctionData or isCalibrationComplete are set,
                    // so the points gathered so far are dropped.
                    return;
                }

                Program.vna.app.SCPI.SENSe[channelNumber].FREQuency.CENTer = (double)frequency;
                // A span of zero holds the analyzer at that single frequency.
                Program.vna.app.SCPI.SENSe[channelNumber].FREQuency.SPAN = 0;

                float sensorPower = 0;
                try
                {
                    BranolorUtilities.ThrowIfError(PwrSnsrLib32.PwrSnsr_SetFrequency(this.sensorHandle, sensorChannel, frequency));
                    PwrSnsrCondCodeEnum sensorCondCode = PwrSnsrCondCodeEnum.pwrSnsrCondCode_RDING;
                    BranolorUtilities.ThrowIfError(PwrSnsrLib32.PwrSnsr_ReadCWPower(this.sensorHandle, sensorChannel, ref sensorCondCode, ref sensorPower));
                }
                catch (Exception e)
                {
                    MessageBox.Show("There is a problem communicating with the Power Sensor.\n\n" + e.Message, Program.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // A sensor failure also ends the run without storing any correction data.
                    return;
                }

                // With outputPower 0 and a reading of -1.5 this stores 1.5. It is positive when
                // the sensor reads below the set level.
                double difference = this.outputPower - sensorPower;

                cal.Add(frequency);
                cal.Add(difference);

                frequency = frequency + frequencyStep;

                // The point index is 0-based, so point 0 of 4 reports 25 and the last point
                // reports 100. The 1-based point number goes with the report, as the counter
                // moves on before the report is shown.
                Int32 progress = (Int32)((float)(this.calibrationPoint + 1) / this.numberOfPoints * 100.0f);
                this.calibrateBackgroundWorker.ReportProgress(progress, this.calibrationPoint + 1);

                this.calibrationPoint++;
            }

            this.correctionData = cal.ToArray();

            this.isCalibrationComplete = true;
         }
         catch (COMException comException)
         {
            showMessageBoxForComException(comException);
         }
      }

      private void calibrateBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
      {
         this.progressBarLabel.ForeColor = Color.Blue;
         this.progressBarLabel.Text = "Calibrating: " + e.UserState.ToString() + " of " + numberOfPoints.ToString() + " Points";
         this.progressBar.Value = e.ProgressPercentage;
      }

      private void calibrateBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         this.endCalibration();
      }

      private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
      {
         // Only a user close asks for confirmation.
         if (e.CloseReason == CloseReason.UserClosing)
         {
            if (this.isCalibrating)
            {
               string message = "Calibration in Process\n\n" + "If you exit the application now the calibration will be cancelled.\n\nAre you sure you want to exit the application?";
               if (MessageBox.Show(message, Program.programName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
               {
                  e.Cancel = true;
                  return;
               }
               // CancelAsync only requests a stop; the worker checks for it at the start of each
               // point. While it runs, the window closes once it has stopped and its completion
               // has ended the calibration, as it may still be using the sensor and the analyzer.
               this.calibrateBackgroundWorker.CancelAsync();
               if (this.calibrateBackgroundWorker.IsBusy)
               {
                  this.calibrateBackgroundWorker.RunWorkerCompleted += (s, a) => this.Close();
                  e.Cancel = true;
                  return;
               }
               this.endCalibration();

               this.closePowerSensor();

               e.Cancel = false;
            }
         }
      }

      private void showMessageBoxForComException(COMException e)
      {
         MessageBox.Show(Program.vna.GetUserMessageForComException(e), Program.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
   }
}
