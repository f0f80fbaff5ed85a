using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Windows.Forms;

namespace BrateLor
{
    public class VnaS2 : Vna
    {
        S2VNALib.S2VNA _app;
        public override dynamic app
        {
            get
            {
                return _app;
            }
            // The dynamic value is converted to S2VNALib.S2VNA at runtime, so an object of another
            // type throws here.
            set
            {
                _app = value;
            }
        }

        public VnaS2()
        {
            family = VnaFamilyEnum.S2;
            // If the ProgID is not registered, type is null. Then app stays unset and PopulateInfo
            // is skipped.
            type = Type.GetTypeFromProgID("S2VNA.Application", "localhost");
            if (type != null)
            {
                app = Activator.CreateInstance(type);
                if (app != null)
                    PopulateInfo(app.NAME);
            }
            // The limits are assigned whether or not the connection succeeded, so they are always
            // available.
            maxChannelSplitIndex = 16;
            maxNumberOfChannels = 16;
            maxNumberOfTraces = 16;
            maxNumberOfMarkers = 15;
            maxNumberOfPorts = 2;
            maxPower = 5;
            minPower = -55;
        }
    }

    public class VnaS4 : Vna
    {
        S4VNALib.S4VNA _app;
        public override dynamic app
        {
            get
            {
                return _app;
            }
            // The dynamic value is converted to S4VNALib.S4VNA at runtime, so an object of another
            // type throws here.
            set
            {
                _app = value;
            }
        }

        public VnaS4()
        {
            family = VnaFamilyEnum.S4;
            // If the ProgID is not registered, app stays unset and PopulateInfo is skipped. The
            // limits below are still set.
            type = Type.GetTypeFromProgID("S4VNA.Application", "localhost");
            if (type != null)
            {
                app = Activator.CreateInstance(type);
                if (app != null)
                    PopulateInfo(app.NAME);
            }
            maxChannelSplitIndex = 16;
            maxNumberOfChannels = 16;
            maxNumberOfTraces = 16;
            maxNumberOfMarkers = 15;
            maxNumberOfPorts = 2;
            maxPower = 10;
            minPower = -60;
        }
    }
}
