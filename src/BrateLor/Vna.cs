/*
 * Models a vector network analyzer driven through COM automation, in two families that differ in
 * ProgID and power limits. Each subclass constructor resolves a type from its ProgID and creates
 * the automation object. It then parses that object's NAME string into the model, serial and
 * version fields, and finally sets fixed capacity limits. When no type is found, app and the info
 * strings stay null, but the limits are still set. Callers reach the analyzer through the dynamic
 * app property.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Windows.Forms;

namespace BrateLor
{
    public enum VnaFamilyEnum
    {
        S2,
        S4,
    }

    public abstract class Vna
    {
        public VnaFamilyEnum family;
        public Type type;
        /// <summary>
        /// Because app is dynamic, members are bound at run time. Each subclass stores it in a
        /// library-typed field, so assigning an object of another type fails when the setter runs.
        /// </summary>
        public abstract dynamic app { get; set; }

        public string modelString;
        public string serialNumberString;
        public string versionString;

        public int maxChannelSplitIndex;
        public int maxNumberOfChannels;
        public int maxNumberOfTraces;
        public int maxNumberOfMarkers;
        public int maxNumberOfPorts;
        public double maxPower;
        public double minPower;

        /// <summary>
        /// name is the analyzer's identification in the *IDN? form "maker,model,serial number,version".
        /// For example "Maker,S2VNA,0001,1.0.0" gives model S2VNA, SN 0001 and version 1.0.0. A missing
        /// field reads as an empty string.
        /// </summary>
        public void PopulateInfo(string name)
        {
            // Field 0, the maker, is not used. A null name throws here.
            var fields = name.Split(',');
            Func<int, string> field = i => i < fields.Length ? fields[i].Trim() : "";
            modelString = field(1);
            serialNumberString = field(2);
            versionString = field(3);
        }

        public string GetUserMessageForComException(COMException e)
        {
            // The fixed text and the COM error text are separated by a blank line.
            return "There is a problem communicating with the VNA." + "\n\n" + e.Message;
        }

        /// <summary>
        /// The runtime's answer; where the runtime has no COM activation (Mono), the loaded class
        /// whose [ProgId] attribute carries progID.
        /// </summary>
        protected static Type GetTypeFromProgID(string progID, string server)
        {
            try
            {
                return Type.GetTypeFromProgID(progID, server);
            }
            catch (NotImplementedException)
            {
                // This scans every type in every loaded assembly and returns the first match, or
                // null when none matches. The server argument plays no part in this path.
                return AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(assembly => assembly.GetTypes())
                    .FirstOrDefault(t => t.GetCustomAttribute<ProgIdAttribute>()?.Value == progID);
            }
        }
    }

    public class VnaS2 : Vna
    {
        S2VNALib.S2VNA _app;
        public override dynamic app
        {
            get
            {
                return _app;
            }
            set
            {
                _app = value;
            }
        }

        public VnaS2()
        {
            family = VnaFamilyEnum.S2;
            // With the server given as "localhost", the class is looked up on the local machine.
            type = GetTypeFromProgID("S2VNA.Application", "localhost");
            if (type != null)
            {
                // Activation errors are not caught here, so they propagate out of the constructor.
                app = Activator.CreateInstance(type);
                // NAME is resolved at run time against the automation object.
                if (app != null)
                    PopulateInfo(app.NAME);
            }
            // These limits are assigned whether or not an analyzer was reached.
            maxChannelSplitIndex = 16;
            maxNumberOfChannels = 16;
            maxNumberOfTraces = 16;
            maxNumberOfMarkers = 15;
            maxNumberOfPorts = 2;
            maxPower = 5;
            // The power range is fixed per family. Here it is -55 to 5, and the S4 family uses -60
            // to 10.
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
            set
            {
                _app = value;
            }
        }

        public VnaS4()
        {
            family = VnaFamilyEnum.S4;
            type = GetTypeFromProgID("S4VNA.Application", "localhost");
            if (type != null)
            {
                app = Activator.CreateInstance(type);
                // This follows the same steps as VnaS2: NAME is read only when activation produced
                // an object.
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
