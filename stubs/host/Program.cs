// Example host: a stand-in for the CNC control program's part, which is not rebuilt. It loads the
// plug-in DLL, calls its events as the host does, runs Loop_event on a timer and takes typed commands.
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Plugininterface;

static class Program
{
    const string Usage = "commands: led <code> on|off, field <code> [as3] <text>, configure, show, inform <text>, informall <text>, quit";

    [STAThread]
    static void Main(string[] args) {
        Assembly dll = Assembly.LoadFrom(args.Length > 0 ? args[0] : "VirtualPendant.dll");
        dynamic plugin = Activator.CreateInstance(dll.GetType("Plugins.UCCNCplugin"));
        Entry.Pluginproperties properties = plugin.Getproperties_event(new Entry.Pluginproperties());
        Console.WriteLine("author: '{0}', name: '{1}', version: '{2}'", properties.author, properties.pluginname, properties.pluginversion);
        Entry entry = new Entry();
        plugin.Init_event(entry);
        plugin.Startup_event();
        Console.WriteLine(Usage);

        // Typed commands run on the window thread, also while a dialog of the plug-in is open.
        SynchronizationContext window = new WindowsFormsSynchronizationContext();
        new Thread(() => {
            for (string line; (line = Console.ReadLine()) != null;) {
                window.Post(state => Run(plugin, entry, (string)state), line);
            }
            window.Post(state => Run(plugin, entry, "quit"), null);
        }) { IsBackground = true }.Start();

        System.Windows.Forms.Timer cycle = new System.Windows.Forms.Timer { Interval = 50 };
        cycle.Tick += (sender, e) => plugin.Loop_event();
        cycle.Start();
        Application.Run();
    }

    static void Run(dynamic plugin, Entry entry, string line) {
        string[] words = line.Split(' ');
        string rest = words.Length > 1 ? line.Substring(words[0].Length + 1) : "";
        try {
            Command(plugin, entry, words, rest);
        } catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) {
            Console.WriteLine(Usage);
        }
    }

    static void Command(dynamic plugin, Entry entry, string[] words, string rest) {
        switch (words[0]) {
            case "led":
                lock (entry.Leds) {
                    entry.Leds[int.Parse(words[1])] = words[2] == "on";
                }
                break;
            case "field":
                lock (entry.Fields) {
                    entry.Fields[Entry.FieldKey(words[2] == "as3", int.Parse(words[1]))] = words[words.Length - 1];
                }
                break;
            case "configure":
                plugin.Configure_event();
                break;
            case "show":
                plugin.Showup_event();
                break;
            case "inform":
                Console.WriteLine("returned: '{0}'", plugin.Informplugin_event(rest));
                break;
            case "informall":
                plugin.Informplugins_event(rest);
                break;
            case "quit":
                plugin.Shutdown_event();
                Environment.Exit(0);
                break;
            default:
                Console.WriteLine(Usage);
                break;
        }
    }
}
