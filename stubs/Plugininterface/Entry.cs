// Stand-in for the host's plug-in interface: the CNC control program is not rebuilt. Only the
// members the plug-in calls; it holds LED states and field texts and prints what the pendant did.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Plugininterface
{
    public class Entry
    {
        public class Pluginproperties
        {
            public string author;
            public string pluginname;
            public string pluginversion;
        }

        public readonly Dictionary<int, bool> Leds = new Dictionary<int, bool>();

        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

        public static string FieldKey(bool isAS3, int code) {
            return (isAS3 ? "AS3 " : "") + code;
        }

        public void Callbutton(int code) {
            Console.WriteLine("Callbutton " + code);
        }

        public bool GetLED(int code) {
            lock (Leds) {
                return Leds.TryGetValue(code, out bool on) && on;
            }
        }

        public string Getfield(bool isAS3, int code) {
            lock (Fields) {
                return Fields.TryGetValue(FieldKey(isAS3, code), out string text) ? text : "0";
            }
        }

        public void Setfield(bool isAS3, double value, int code) {
            lock (Fields) {
                Fields[FieldKey(isAS3, code)] = value.ToString(CultureInfo.InvariantCulture);
            }
            Console.WriteLine("Setfield " + FieldKey(isAS3, code) + " " + value.ToString(CultureInfo.InvariantCulture));
        }

        public void Validatefield(bool isAS3, int code) {
            Console.WriteLine("Validatefield " + FieldKey(isAS3, code));
        }
    }
}
