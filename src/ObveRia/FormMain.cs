/*
 * Main window where the user picks a power sensor and a VNA port before calibrating. The
 * constructor lays out the form, fills the sensor list and starts two 250 ms timers. On each tick,
 * readyTimer polls the VNA's Ready flag over COM. Only when the connection state changes does it
 * repaint the status strip, rebuild the port list and enable or disable the panel. The Calibrate
 * button is enabled only while a sensor is selected and the VNA reports ready, and that condition
 * is rechecked after every state change and every sensor refresh.
 */
using BrateLor;
using PowerMeterManagement;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ObveRia
{
    public partial class FormMain : Form
    {
        #region Variables

        private int sensorHandle { get; set; }

        /// <summary>
        /// Connection states derived by readyTimer_Tick from the COM call, where NOT_CONNECTED is
        /// assigned when that call throws.
        /// </summary>
        private enum ComConnectionStateEnum
        {
            NOT_CONNECTED,
            CONNECTED_VNA_NOT_READY,
            CONNECTED_VNA_READY,
        };

        private ComConnectionStateEnum comConnectionState = ComConnectionStateEnum.NOT_CONNECTED;

        /// <summary>
        /// Starts at the enum default, NOT_CONNECTED, so the first tick that reads ready or
        /// not-ready counts as a change and paints the status strip.
        /// </summary>
        private ComConnectionStateEnum previousComConnectionState;

        private double[] correctionData = new double[0];

        private long channelNumber = 1;

        private long portNumber = 1;

        private const string sensorChannel = "CH1";

        private bool isCalibrating = false;

        private bool isCalibrationComplete = false;

        private bool isVnaStateSaved = false;

        private long calibrationPoint = 0;

        private double startFrequency;

        private double stopFrequency;

        private long numberOfPoints;

        private double outputPower;
        #endregion

        #region Controls

        private IContainer components;

        private Timer updateTimer;

        private Timer readyTimer;

        private BackgroundWorker calibrateBackgroundWorker;

        private StatusStrip statusStrip;

        private ToolStripStatusLabel toolStripStatusLabelVnaInfo;

        private ToolStripStatusLabel toolStripStatusLabelSpacer;

        private ToolStripStatusLabel toolStripStatusLabelVersion;

        private Panel panelMain;

        private Button buttonCalibrateOrCancel;

        private ProgressBar progressBar;

        private Label progressBarLabel;

        private Button buttonFind;

        private Label labelPowerSensor;

        private ComboBox comboBoxPowerSensor;

        private ComboBox comboBoxPortNumber;

        private PictureBox pictureBox1;
        #endregion

        #region Constructor

        public FormMain()
        {
            InitializeComponent();

            Icon = Properties.Resources.app_icon;
            Text = Program.programName;

            //Layout the form.
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = true;
            // The working area excludes the taskbar. For example, with a right edge of 1920 and a
            // form 400 wide, X becomes 1920 - 400 - 130 = 1390.
            System.Drawing.Rectangle workingArea = Screen.GetWorkingArea(this);
            //Put the app in the lower right corner.
            Location = new System.Drawing.Point(workingArea.Right - Size.Width - 130,
                                            workingArea.Bottom - Size.Height - 60);
            //This keeps the app open above the others.
            TopMost = true;

            // Kept disabled until the VNA is known to be ready, although
            // populatePowerSensorComboBox below ends by enabling it again until the first state
            // change is handled.
            panelMain.Enabled = false;

            toolStripStatusLabelVersion.Text = "v" + Assembly.GetExecutingAssembly().GetName().Version.ToString(3);

            populatePowerSensorComboBox();

            isCalibrating = false;
            buttonCalibrateOrCancel.Text = "&Calibrate";
            progressBarLabel.ForeColor = System.Drawing.Color.Black;
            progressBarLabel.Text = "Select a Port then Click the Calibrate Button";

            //Set up timer used to check VNA state.
            readyTimer.Interval = 250;
            readyTimer.Enabled = true;
            readyTimer.Start();

            //Set up timer used to check calibration state.
            updateTimer.Interval = 250;
            updateTimer.Enabled = true;
            updateTimer.Start();
        }
        #endregion

        #region Functions
        #region Event Handlers
        private void readyTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Reading Ready goes through the VNA's COM object, so a dropped connection
                // surfaces here as a COMException.
                if (Program.vna.app.Ready)
                {
                    comConnectionState = ComConnectionStateEnum.CONNECTED_VNA_READY;
                }
                else
                {
                    comConnectionState = ComConnectionStateEnum.CONNECTED_VNA_NOT_READY;
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                comConnectionState = ComConnectionStateEnum.NOT_CONNECTED;
                // Returning after Exit stops the tick from touching controls while the application
                // shuts down.
                Application.Exit();
                return;
            }

            // The UI is rebuilt only on transitions, because rebuilding the port list every 250 ms
            // would keep resetting the user's port choice back to Port 1.
            if (comConnectionState != previousComConnectionState)
            {
                previousComConnectionState = comConnectionState;

                switch (comConnectionState)
                {
                    case ComConnectionStateEnum.NOT_CONNECTED:
                        {
                            toolStripStatusLabelVnaInfo.ForeColor = System.Drawing.Color.White;
                            toolStripStatusLabelVnaInfo.BackColor = System.Drawing.Color.Red;
                            toolStripStatusLabelSpacer.BackColor = toolStripStatusLabelVnaInfo.BackColor;
                            toolStripStatusLabelVnaInfo.Text = "VNA NOT CONNECTED";
                            panelMain.Enabled = false;
                            // The port list is cleared so it is rebuilt for the current VNA family
                            // when it becomes ready again.
                            comboBoxPortNumber.Items.Clear();
                            break;
                        }
                    case ComConnectionStateEnum.CONNECTED_VNA_NOT_READY:
                        {
                            toolStripStatusLabelVnaInfo.ForeColor = System.Drawing.Color.White;
                            toolStripStatusLabelVnaInfo.BackColor = System.Drawing.Color.Red;
                            toolStripStatusLabelSpacer.BackColor = toolStripStatusLabelVnaInfo.BackColor;
                            toolStripStatusLabelVnaInfo.Text = "VNA NOT READY";
                            panelMain.Enabled = false;
                            comboBoxPortNumber.Items.Clear();
                            break;
                        }
                    case ComConnectionStateEnum.CONNECTED_VNA_READY:
                        {
                            //Populate the VNA info.
                            Program.vna.PopulateInfo(Program.vna.app.NAME);
                            toolStripStatusLabelVnaInfo.ForeColor = System.Drawing.SystemColors.ControlText;
                            toolStripStatusLabelVnaInfo.BackColor = System.Drawing.SystemColors.Control;
                            toolStripStatusLabelSpacer.BackColor = toolStripStatusLabelVnaInfo.BackColor;
                            toolStripStatusLabelVnaInfo.Text = Program.vna.modelString + "   SN:" + Program.vna.serialNumberString + "   " + Program.vna.versionString;
                            // Selecting the first port inside this call fires
                            // comboBoxPortNumber_SelectedIndexChanged, so portNumber becomes 1 and
                            // the progress display resets.
                            populatePortNumberComboBox();
                            panelMain.Enabled = true;
                            // Lets pending paint messages run so the new status and enabled panel
                            // show before the tick returns.
                            Application.DoEvents();
                            break;
                        }
                }
                // Run after every transition because readiness is one of the button's two
                // conditions.
                enableButtonCalibrateOrCancel();
            }
        }
        private void updateTimer_Tick(object sender, EventArgs e)
        {
        }
        #endregion

        private void populatePowerSensorComboBox()
        {
            //Disable the panel while looking for available sensors.
            panelMain.Enabled = false;

            //Save the current selection so it can be restored after refreshing the list.
            var selectedIndex = comboBoxPowerSensor.SelectedIndex;

            comboBoxPowerSensor.Items.Clear();

            // A fixed 256-byte buffer receives all found resource names, joined by the "|"
            // delimiter passed to the library.
            var bufSize = 256;
            var buf = new byte[bufSize];
            // If this throws, the rest of the method is skipped, leaving the list cleared and
            // panelMain disabled; buttonFind_Click catches such exceptions and shows a message.
            BranolorUtilities.ThrowIfError(PwrSnsrLib32.PwrSnsr_FindResources("|", bufSize, buf));
            
            // A blank result means no sensors were found, so the list stays empty.
            var resources = BranolorUtilities.DecodeAscii(buf);
            if (!string.IsNullOrWhiteSpace(resources))
            {
                foreach (var resource in resources.Split('|'))
                {
                    comboBoxPowerSensor.Items.Add(resource);
                }
            }

            //Set the combobox selection to the one previously selected.
            if (comboBoxPowerSensor.Items.Count == 0)
            {
                // With nothing found, both text and index are cleared, and an index of -1 keeps
                // the Calibrate button disabled.
                comboBoxPowerSensor.Text = "";
                selectedIndex = -1;
            }
            else
            {
                // Falls back to the first entry when nothing was selected before or the old index
                // no longer exists. For example, a previous index of 2 with only 2 sensors found
                // becomes 0.
                if ((selectedIndex == -1) || (selectedIndex >= comboBoxPowerSensor.Items.Count))
                {
                    selectedIndex = 0;
                }
            }
            comboBoxPowerSensor.SelectedIndex = selectedIndex;

            // Reached only when the search succeeded.
            panelMain.Enabled = true;

            // Rechecked here because the sensor selection is the button's other condition.
            enableButtonCalibrateOrCancel();
        }

        private void buttonFind_Click(object sender, EventArgs e)
        {
            try
            {
                populatePowerSensorComboBox();
            }
            catch (Exception ex)
            {
                MessageBox.Show("There is a problem communicating with the Power Sensor." + "\n\n" + ex.Message, Program.programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Ports 1 and 2 are always offered, and ports 3 and 4 are added only for the S4 family.
        /// </summary>
        private void populatePortNumberComboBox()
        {
            comboBoxPortNumber.Items.Clear();

            var ports = new List<comboBoxItem>
            {
                new comboBoxItem { Name = "Port 1", Value = 1 },
                new comboBoxItem { Name = "Port 2", Value = 2 }
            };

            if (Program.vna.family == VnaFamilyEnum.S4)
            {
                ports.Add(new comboBoxItem { Name = "Port 3", Value = 3 });
                ports.Add(new comboBoxItem { Name = "Port 4", Value = 4 });
            }

            foreach (var port in ports)
            {
                comboBoxPortNumber.Items.Add(port);
            }

            // Always selects Port 1, which raises SelectedIndexChanged and updates portNumber.
            comboBoxPortNumber.SelectedIndex = 0;
        }

        private void comboBoxPortNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores items that are not comboBoxItem, so portNumber changes only for one of the
            // port entries built above.
            if ((sender is ComboBox) && ((sender as ComboBox).SelectedItem is comboBoxItem))
            {
                portNumber = ((sender as ComboBox).SelectedItem as comboBoxItem).Value;
                // A new port invalidates any earlier progress, so the bar and prompt are reset.
                progressBar.Value = 0;
                progressBarLabel.ForeColor = System.Drawing.Color.Black;
                progressBarLabel.Text = "Click the Calibrate Button";
            }
        }

        private void enableButtonCalibrateOrCancel()
        {
            // Both a chosen sensor and a ready VNA are required, and either one missing disables
            // the button.
            if ((comboBoxPowerSensor.SelectedIndex != -1) && (comConnectionState == ComConnectionStateEnum.CONNECTED_VNA_READY))
            {
                buttonCalibrateOrCancel.Enabled = true;
            }
            else
            {
                buttonCalibrateOrCancel.Enabled = false;
            }
        }
        #endregion
    }
}
