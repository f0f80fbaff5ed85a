// Stand-in for the analyzer software's COM object model (S2VNALib.S2VNA and S4VNALib.S4VNA),
// the host program of a vector network analyzer that this machine lacks. It is not the analyzer:
// it keeps the settings that the program reads and writes in one table, stores, loads and presets
// that table, and writes every command it is given to standard output. It measures nothing; the
// power sensor stand-in reads the power it sends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace S2VNALib
{
    [ProgId("S2VNA.Application")]
    public class S2VNA : VnaStandIn.Analyzer
    {
        public S2VNA() : base("S2VNA", 2) { }
    }
}

namespace S4VNALib
{
    [ProgId("S4VNA.Application")]
    public class S4VNA : VnaStandIn.Analyzer
    {
        public S4VNA() : base("S4VNA", 4) { }
    }
}

namespace VnaStandIn
{
    public class Analyzer
    {
        const int channels = 16;
        const int traces = 16;

        /// <summary>The analyzer created last, whose output the power sensor stand-in reads.</summary>
        internal static Analyzer Current;

        DateTime? firstAsked;
        readonly Dictionary<string, object> defaults = new Dictionary<string, object>();
        readonly Dictionary<string, Dictionary<string, object>> storedStates = new Dictionary<string, Dictionary<string, object>>();
        Dictionary<string, object> settings;

        protected Analyzer(string model, int ports)
        {
            NAME = "Stand-in," + model + ",000001,1.0.0";
            defaults["MMEMory:STORe:STYPe"] = "STATe";
            defaults["OUTPut:STATe"] = true;
            for (long ch = 1; ch <= channels; ch++)
            {
                for (long trace = 1; trace <= traces; trace++)
                    defaults["CALCulate" + ch + ":PARameter" + trace + ":DEFine"] = "S11";
                defaults["SENSe" + ch + ":FREQuency:STARt"] = 100e3;
                defaults["SENSe" + ch + ":FREQuency:STOP"] = 6e9;
                defaults["SENSe" + ch + ":SWEep:POINts"] = 201L;
                defaults["SENSe" + ch + ":CORRection:STATe"] = false;
                defaults["SOURce" + ch + ":POWer:LEVel:IMMediate:AMPLitude"] = 0.0;
                for (long port = 1; port <= ports; port++)
                {
                    defaults["SOURce" + ch + ":POWer:PORT" + port + ":CORRection:DATA"] = new double[0];
                    defaults["SOURce" + ch + ":POWer:PORT" + port + ":CORRection:STATe"] = false;
                }
            }
            settings = new Dictionary<string, object>(defaults);
            Current = this;
        }

        public string NAME { get; }

        /// <summary>
        /// False for about two seconds from the first time it is asked, like analyzer software that
        /// is still starting while the program waits for it.
        /// </summary>
        public bool Ready
        {
            get
            {
                if (firstAsked == null)
                    firstAsked = DateTime.Now;
                return DateTime.Now - firstAsked >= TimeSpan.FromSeconds(2);
            }
        }

        public Scpi SCPI => new Scpi(this);

        /// <summary>
        /// The power in dBm that channel 1 sends at its CW frequency (its center), or null while the
        /// RF output is off.
        /// </summary>
        internal double? SentPower(out double frequency)
        {
            lock (this)
            {
                frequency = ((double)settings["SENSe1:FREQuency:STARt"] + (double)settings["SENSe1:FREQuency:STOP"]) / 2;
                if (!(bool)settings["OUTPut:STATe"])
                    return null;
                return (double)settings["SOURce1:POWer:LEVel:IMMediate:AMPLitude"];
            }
        }

        internal object Get(string key)
        {
            lock (this)
            {
                object value;
                if (!settings.TryGetValue(key, out value))
                    throw Refused(key);
                return value;
            }
        }

        /// <summary>Changes a setting without printing it, for a setting that follows another.</summary>
        internal void Write(string key, object value)
        {
            lock (this)
            {
                if (!settings.ContainsKey(key))
                    throw Refused(key);
                settings[key] = value is double[] ? ((double[])value).Clone() : value;
            }
        }

        internal void Set(string key, object value)
        {
            Write(key, value);
            Print(key, value);
        }

        internal void Preset()
        {
            lock (this)
                settings = new Dictionary<string, object>(defaults);
            Print("SYSTem:PRESet", null);
        }

        internal void StoreState(string name)
        {
            lock (this)
                storedStates[name] = new Dictionary<string, object>(settings);
            Print("MMEMory:STORe:STATe", name);
        }

        internal void LoadState(string name)
        {
            lock (this)
            {
                Dictionary<string, object> state;
                if (!storedStates.TryGetValue(name, out state))
                    throw Refused("MMEMory:LOAD:STATe " + name);
                settings = new Dictionary<string, object>(state);
            }
            Print("MMEMory:LOAD:STATe", name);
        }

        internal static void Print(string command, object value)
        {
            var data = value as double[];
            var text = data != null ? string.Join(",", data.Select(d => d.ToString(CultureInfo.InvariantCulture)))
                                    : Convert.ToString(value, CultureInfo.InvariantCulture);
            Console.WriteLine(value == null ? command : command + " " + text);
        }

        static COMException Refused(string what)
        {
            return new COMException("The analyzer refused " + what + ".", unchecked((int)0x80004005));
        }
    }

    public class Indexed<T>
    {
        readonly Func<long, T> item;
        internal Indexed(Func<long, T> item) { this.item = item; }
        public T this[long index] => item(index);
    }

    /// <summary>A node of the SCPI tree; its settings are keyed by their path, such as "SENSe1:SWEep:POINts".</summary>
    public class Node
    {
        internal readonly Analyzer analyzer;
        internal readonly string path;

        internal Node(Analyzer analyzer, string path)
        {
            this.analyzer = analyzer;
            this.path = path;
        }

        protected T Get<T>(string name) => (T)analyzer.Get(path + name);
        protected void Set(string name, object value) => analyzer.Set(path + name, value);
    }

    public class Scpi : Node
    {
        internal Scpi(Analyzer analyzer) : base(analyzer, "") { }
        public SystemNode SYSTem => new SystemNode(analyzer, "SYSTem:");
        public Mmemory MMEMory => new Mmemory(analyzer, "MMEMory:");
        public StateNode OUTPut => new StateNode(analyzer, "OUTPut:");
        public Indexed<Calculate> CALCulate => new Indexed<Calculate>(ch => new Calculate(analyzer, "CALCulate" + ch + ":"));
        public Indexed<Sense> SENSe => new Indexed<Sense>(ch => new Sense(analyzer, "SENSe" + ch + ":"));
        public Indexed<Source> SOURce => new Indexed<Source>(ch => new Source(analyzer, "SOURce" + ch + ":"));
    }

    public class SystemNode : Node
    {
        internal SystemNode(Analyzer analyzer, string path) : base(analyzer, path) { }
        public void RWLock() => Analyzer.Print("SYSTem:RWLock", null);
        public void LOCal() => Analyzer.Print("SYSTem:LOCal", null);

        /// <summary>Reading it presets the analyzer.</summary>
        public bool PRESet
        {
            get
            {
                analyzer.Preset();
                return true;
            }
        }
    }

    public class Mmemory : Node
    {
        internal Mmemory(Analyzer analyzer, string path) : base(analyzer, path) { }
        public MmemoryStore STORe => new MmemoryStore(analyzer, path + "STORe:");
        public MmemoryLoad LOAD => new MmemoryLoad(analyzer, path + "LOAD:");
    }

    public class MmemoryStore : Node
    {
        internal MmemoryStore(Analyzer analyzer, string path) : base(analyzer, path) { }
        public string STYPe { set { Set("STYPe", value); } }
        public string STATe { set { analyzer.StoreState(value); } }
    }

    public class MmemoryLoad : Node
    {
        internal MmemoryLoad(Analyzer analyzer, string path) : base(analyzer, path) { }
        public string STATe { set { analyzer.LoadState(value); } }
    }

    public class StateNode : Node
    {
        internal StateNode(Analyzer analyzer, string path) : base(analyzer, path) { }
        public bool STATe { get { return Get<bool>("STATe"); } set { Set("STATe", value); } }
    }

    public class Calculate : Node
    {
        internal Calculate(Analyzer analyzer, string path) : base(analyzer, path) { }
        public Indexed<Parameter> PARameter => new Indexed<Parameter>(n => new Parameter(analyzer, path + "PARameter" + n + ":"));
    }

    public class Parameter : Node
    {
        internal Parameter(Analyzer analyzer, string path) : base(analyzer, path) { }
        public string DEFine { get { return Get<string>("DEFine"); } set { Set("DEFine", value); } }
    }

    public class Sense : Node
    {
        internal Sense(Analyzer analyzer, string path) : base(analyzer, path) { }
        public Frequency FREQuency => new Frequency(analyzer, path + "FREQuency:");
        public Sweep SWEep => new Sweep(analyzer, path + "SWEep:");
        public StateNode CORRection => new StateNode(analyzer, path + "CORRection:");
    }

    /// <summary>Center and span are start and stop seen the other way round: setting one pair moves the other.</summary>
    public class Frequency : Node
    {
        internal Frequency(Analyzer analyzer, string path) : base(analyzer, path) { }
        public double STARt { get { return Get<double>("STARt"); } set { Set("STARt", value); } }
        public double STOP { get { return Get<double>("STOP"); } set { Set("STOP", value); } }
        public double CENTer { get { return (STARt + STOP) / 2; } set { SetRange("CENTer", value, value, SPAN); } }
        public double SPAN { get { return STOP - STARt; } set { SetRange("SPAN", value, CENTer, value); } }

        void SetRange(string name, double value, double center, double span)
        {
            analyzer.Write(path + "STARt", center - span / 2);
            analyzer.Write(path + "STOP", center + span / 2);
            Analyzer.Print(path + name, value);
        }
    }

    public class Sweep : Node
    {
        internal Sweep(Analyzer analyzer, string path) : base(analyzer, path) { }
        public long POINts { get { return Get<long>("POINts"); } set { Set("POINts", value); } }
    }

    public class Source : Node
    {
        internal Source(Analyzer analyzer, string path) : base(analyzer, path) { }
        public Power POWer => new Power(analyzer, path + "POWer:");
    }

    public class Power : Node
    {
        internal Power(Analyzer analyzer, string path) : base(analyzer, path) { }
        public PowerLevel LEVel => new PowerLevel(analyzer, path + "LEVel:");
        public Indexed<PowerPort> PORT => new Indexed<PowerPort>(p => new PowerPort(analyzer, path + "PORT" + p + ":"));
    }

    /// <summary>Both LEVel and LEVel:IMMediate, as the level is set at once.</summary>
    public class PowerLevel : Node
    {
        internal PowerLevel(Analyzer analyzer, string path) : base(analyzer, path) { }
        public PowerLevel IMMediate => new PowerLevel(analyzer, path + "IMMediate:");
        public double AMPLitude { get { return Get<double>("AMPLitude"); } set { Set("AMPLitude", value); } }
    }

    public class PowerPort : Node
    {
        internal PowerPort(Analyzer analyzer, string path) : base(analyzer, path) { }
        public PowerCorrection CORRection => new PowerCorrection(analyzer, path + "CORRection:");
    }

    public class PowerCorrection : StateNode
    {
        internal PowerCorrection(Analyzer analyzer, string path) : base(analyzer, path) { }
        public double[] DATA { get { return (double[])Get<double[]>("DATA").Clone(); } set { Set("DATA", value); } }
    }
}
