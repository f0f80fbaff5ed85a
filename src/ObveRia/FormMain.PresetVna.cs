/*
 * Presets the analyzer but keeps the channel's start and stop frequency, point count and source
 * power, by reading them, presetting, then writing them back.
 */
using System.Windows.Forms;

namespace ObveRia
{
	public partial class FormMain : Form
	{
		private void presetVna()
		{
			startFrequency = Program.vna.app.SCPI.SENSe[channelNumber].FREQuency.STARt;
			stopFrequency = Program.vna.app.SCPI.SENSe[channelNumber].FREQuency.STOP;
			numberOfPoints = Program.vna.app.SCPI.SENSe[channelNumber].SWEep.POINts;
			outputPower = Program.vna.app.SCPI.SOURce[channelNumber].POWer.LEVel.IMMediate.AMPLitude;
			// Reading PRESet triggers the preset; it sits between the reads and writes so the
			// saved settings survive.
			_ = Program.vna.app.SCPI.SYSTem.PRESet;
			Program.vna.app.SCPI.SENSe[channelNumber].FREQuency.STARt = startFrequency;
			Program.vna.app.SCPI.SENSe[channelNumber].FREQuency.STOP = stopFrequency;
			Program.vna.app.SCPI.SENSe[channelNumber].SWEep.POINts = numberOfPoints;
			Program.vna.app.SCPI.SOURce[channelNumber].POWer.LEVel.IMMediate.AMPLitude = outputPower;
		}
	}
}
