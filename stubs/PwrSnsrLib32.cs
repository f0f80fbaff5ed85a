// Stand-in for the power sensor's driver wrapper (PwrSnsrLib32), for a USB power sensor that this
// machine lacks. The attached sensors are the resource names in the environment variable
// PWRSNSR_RESOURCES, separated by '|'. A sensor reads the power that the analyzer stand-in sends,
// less the loss of the bench cable; it is ideal and flat over frequency.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using VnaStandIn;

namespace PowerMeterManagement
{
    public enum PwrSnsrCondCodeEnum
    {
        pwrSnsrCondCode_RDING,
    }

    public static class PwrSnsrLib32
    {
        // Error codes of the driver, as BranolorUtilities.m_errorMap names them.
        const int InvalidParameter = -1073807240;
        const int InvalidSession = -1074130544;
        const int UnknownResource = -1074134944;
        const int UnexpectedResponse = -1074134951;
        const int DeviceLost = -4;

        const double NoiseFloor = -90;

        static readonly Dictionary<int, string> sessions = new Dictionary<int, string>();
        static int lastHandle;

        static string[] Attached()
        {
            var resources = Environment.GetEnvironmentVariable("PWRSNSR_RESOURCES") ?? "";
            return resources.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>0 for an open session of an attached sensor, else the driver's error code.</summary>
        static int Check(int handle)
        {
            string resource;
            lock (sessions)
                if (!sessions.TryGetValue(handle, out resource))
                    return InvalidSession;
            return Attached().Contains(resource) ? 0 : DeviceLost;
        }

        public static int PwrSnsr_FindResources(string delimiter, int bufSize, byte[] buf)
        {
            var names = Encoding.ASCII.GetBytes(string.Join(delimiter, Attached()) + "\0");
            if (names.Length > Math.Min(bufSize, buf.Length))
                return InvalidParameter;
            Array.Copy(names, buf, names.Length);
            return 0;
        }

        public static int PwrSnsr_init(string resource, ref int handle)
        {
            if (!Attached().Contains(resource))
                return UnknownResource;
            lock (sessions)
            {
                handle = ++lastHandle;
                sessions[handle] = resource;
            }
            return 0;
        }

        public static int PwrSnsr_reset(int handle)
        {
            return Check(handle);
        }

        public static int PwrSnsr_close(int handle)
        {
            lock (sessions)
                return sessions.Remove(handle) ? 0 : InvalidSession;
        }

        /// <summary>Zeroing fails while the analyzer's RF output is on, as no signal may be applied.</summary>
        public static int PwrSnsr_ZeroQuery(int handle, string channel, ref int result)
        {
            double frequency;
            var error = Check(handle);
            if (error == 0 && Analyzer.Current?.SentPower(out frequency) != null)
                error = UnexpectedResponse;
            result = error == 0 ? 0 : 1;
            return error;
        }

        public static int PwrSnsr_SetFrequency(int handle, string channel, double frequency)
        {
            return Check(handle);
        }

        /// <summary>
        /// Takes about 100 ms, like a real sensor's averaging. The bench cable loses 0.5 dB plus 1 dB
        /// per GHz; with the analyzer's output off the reading is the noise floor.
        /// </summary>
        public static int PwrSnsr_ReadCWPower(int handle, string channel, ref PwrSnsrCondCodeEnum condCode, ref float power)
        {
            var error = Check(handle);
            if (error != 0)
                return error;
            Thread.Sleep(100);
            double frequency = 0;
            var sent = Analyzer.Current?.SentPower(out frequency);
            power = (float)(sent.HasValue ? sent.Value - 0.5 - frequency / 1e9 : NoiseFloor);
            condCode = PwrSnsrCondCodeEnum.pwrSnsrCondCode_RDING;
            return 0;
        }
    }
}
