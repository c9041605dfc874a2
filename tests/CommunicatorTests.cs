/*
 * Drives the plug-in's serial link against a dongle played on the far end of a socat
 * pseudo-terminal pair. The constructor registers the near end as PortName under a "test" instance
 * of the USB device key and then plugs in; Dispose unplugs and deletes that instance again. Plug
 * and Unplug can also be called in the middle of a test to pull the dongle out and put it back on
 * the same registered path. Read takes the plug-in's bytes off the far end, and Reply answers them
 * with 16-byte dongle frames.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Text;
using Microsoft.Win32;
using Plugininterface;
using Plugins;
using VirtualPendant;
using Xunit;
using static Tests.Pendant;

namespace Tests
{
    /// <summary>
    /// The test plays the dongle on the far end of a socat pseudo-terminal pair whose near end it
    /// registers as the dongle's port (run under LD_PRELOAD=stubs/dongle/ptyhelper.so).
    /// </summary>
    public class CommunicatorTests : IDisposable
    {
        private const string DeviceKey = @"SYSTEM\CurrentControlSet\Enum\USB\VID_16C0&PID_05E1";

        private readonly string near = Path.Combine(Path.GetTempPath(), "pendant-test-near");

        private Process socat;

        private SerialPort dongle;

        public CommunicatorTests() {
            using (RegistryKey parameters = Registry.LocalMachine.CreateSubKey(DeviceKey + @"\test\Device Parameters")) {
                parameters.SetValue("PortName", near);
            }
            Plug();
        }

        private void Plug() {
            // A far link left over from an earlier pair would let the wait below succeed before
            // socat has made the new one.
            File.Delete(near + "-far");
            socat = Process.Start("socat", "pty,raw,echo=0,link=" + near + " pty,raw,echo=0,link=" + near + "-far");
            WaitFor(() => File.Exists(near + "-far"));
            // With the timeout, a Read that gets no bytes throws after five seconds instead of
            // blocking the test forever.
            dongle = new SerialPort(near + "-far") { ReadTimeout = 5000 };
            dongle.Open();
        }

        private void Unplug() {
            dongle.Close();
            // Kill is only tried while socat still runs, and WaitForExit lets it end before a
            // later Plug starts a new pair on the same link names.
            if (!socat.HasExited) {
                socat.Kill();
                socat.WaitForExit();
            }
        }

        public void Dispose() {
            Unplug();
            Registry.LocalMachine.DeleteSubKeyTree(DeviceKey + @"\test");
        }

        /// <summary>
        /// Blocks for each byte, so a read of N bytes waits until the plug-in has written N bytes
        /// or the port timeout throws.
        /// </summary>
        private byte[] Read(int count) {
            byte[] frame = new byte[count];
            for (int i = 0; i < count; i++) {
                frame[i] = (byte)dongle.ReadByte();
            }
            return frame;
        }

        /// <summary>
        /// Frame layout: 0xA9 at index 0, the answered request code at 1, the data from 2, and 0xAA
        /// at 15. The data must fit in indexes 2 to 14, so it can be at most 13 bytes; Reply(0x01,
        /// 0x01) gives A9 01 01, then twelve zeros, then AA.
        /// </summary>
        private void Reply(byte request, params byte[] data) {
            byte[] frame = new byte[16];
            frame[0] = 0xA9;
            frame[1] = request;
            data.CopyTo(frame, 2);
            frame[15] = 0xAA;
            dongle.Write(frame, 0, frame.Length);
        }

        [Fact]
        public void LoopTalksToTheDongleAndTheClientAndReconnects() {
            Entry entry = new Entry();
            UCCNCplugin plugin = Start(entry);
            Communicator communicator = Private<Communicator>(plugin, "communicator");
            Assert.True(communicator.IsDongleConnected());

            // The test only expects the address request A7 02 A8 to be the first bytes on the port
            // after these ten cycles.
            for (int i = 0; i < 10; i++) {
                plugin.Loop_event();
            }
            Assert.Equal(new byte[] { 0xA7, 0x02, 0xA8 }, Read(3));
            // The plug-in takes the reply in the background, so the test polls until the reported
            // address appears in the configuration.
            Reply(0x02, Encoding.ASCII.GetBytes("RF-7"));
            WaitFor(() => plugin.GetConfigs().DongleAddress == "RF-7");

            Reply(0x01, 0x01);
            WaitFor(() => communicator.IsClientConnected());
            entry.Leds[51] = true;
            // Dropping the bytes written so far makes the next 16 bytes read the message sent by
            // the following loop cycle after LED 51 changed.
            dongle.DiscardInBuffer();
            plugin.Loop_event();
            byte[] message = Read(16);
            Assert.Equal(new byte[] { 0xA7, 0x02, 0xA8 }, new[] { message[0], message[1], message[15] });

            HostOutput(output => {
                // Byte 2 = 0x01 sets bit 16 of the eight-byte client frame, which the Entry stub
                // should report as Callbutton 128.
                dongle.Write(new byte[] { 0xA3, 0, 0x01, 0, 0, 0, 0, 0xA4 }, 0, 8);
                WaitFor(() => output.ToString().Contains("Callbutton 128"));
            });

            // The loop's next request finds the dongle gone.
            Unplug();
            WaitFor(() => {
                plugin.Loop_event();
                return !communicator.IsDongleConnected();
            });
            // The address is expected to be cleared one cycle after the loss was noticed.
            plugin.Loop_event();
            Assert.Null(plugin.GetConfigs().DongleAddress);
            // The new pair reuses the registered near path, so a single loop cycle is enough to
            // find the dongle again.
            Plug();
            plugin.Loop_event();
            Assert.True(communicator.IsDongleConnected());
        }
    }
}
