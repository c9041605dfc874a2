using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Plugininterface;
using Plugins;
using VirtualPendant;
using Xunit;

// The plug-in shares the working folder, the console and the registry: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    internal static class Pendant
    {
        /// <summary>
        /// Starts the plug-in as the host does, in a new working folder; the types given are written
        /// there first as the customized layout.
        /// </summary>
        public static UCCNCplugin Start(Entry entry, string customizedTypes = null) {
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName);
            if (customizedTypes != null) {
                File.WriteAllText("MpgCustomizedConfig.xml", "<settings><types>" + customizedTypes + "</types></settings>");
            }
            UCCNCplugin plugin = new UCCNCplugin();
            plugin.Init_event(entry);
            return plugin;
        }

        public static T Private<T>(object target, string name) {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Runs the action while a timer closes every message box it opens, and hands the
        /// configuration dialog, once open, to onDialog. Returns how many message boxes were closed.
        /// </summary>
        public static int CloseMessageBoxes(Action action, Action<ConfigurationForm> onDialog = null) {
            int closed = 0;
            bool dialogHandled = false;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 }) {
                timer.Tick += (sender, e) => {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) {
                        if (form is ConfigurationForm dialog && !dialogHandled) {
                            dialogHandled = true;
                            dialog.BeginInvoke(new Action(() => {
                                onDialog(dialog);
                                dialog.Close();
                            }));
                        } else if (!(form is ConfigurationForm) && !(form is StatusForm) && form.Visible) {
                            closed++;
                            form.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }
            return closed;
        }

        /// <summary>
        /// A frame from the client, as the communicator hands it on.
        /// </summary>
        public static void Client(UCCNCplugin plugin, byte[] frame) {
            frame.CopyTo(Private<Communicator>(plugin, "communicator").DeviceFeedback, 0);
            plugin.MessageReceivedFromClient();
        }

        public static void WaitFor(Func<bool> condition) {
            for (int i = 0; i < 100 && !condition(); i++) {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// What the host stand-in prints while the action runs.
        /// </summary>
        public static string HostOutput(Action<StringWriter> action) {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try {
                action(output);
            } finally {
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }
}
