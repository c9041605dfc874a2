// Device stand-in: plays the USB radio dongle and the mobile pendant behind it on the far end of a
// socat pseudo-terminal pair, and registers the near end as the dongle's port in the registry that
// Mono keeps in files. Run it with LD_PRELOAD=ptyhelper.so, as the plug-in's host.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Win32;

static class Program
{
    const string Usage = "commands: connect, disconnect, send <hex bytes>, quit";

    static XElement settings;
    static SerialPort port;
    static int length;
    static bool clientConnected;

    static string Constant(string name) {
        return settings.Descendants("constant").First(c => (string)c.Attribute("name") == name).Attribute("value").Value;
    }

    static byte Reserved(string name) {
        return Convert.ToByte(Constant(name), 16);
    }

    static void Main(string[] args) {
        string address = args.Length > 0 ? args[0] : "PENDANT1";
        settings = XElement.Load(args.Length > 1 ? args[1] : "src/Plugins/Config.xml");
        length = (int)settings.Descendants("bytes").First(b => (string)b.Attribute("direction") == "host_to_client").Attribute("size");

        string near = Path.Combine(Path.GetTempPath(), "dongle-" + Process.GetCurrentProcess().Id);
        Process socat = Process.Start("socat", "pty,raw,echo=0,link=" + near + " pty,raw,echo=0,link=" + near + "-far");
        while (!File.Exists(near + "-far")) {
            Thread.Sleep(50);
        }
        string key = string.Format(@"SYSTEM\CurrentControlSet\Enum\USB\VID_{0}&PID_{1}\0\Device Parameters", Constant("USB_VENDOR_ID"), Constant("USB_PRODUCT_ID"));
        using (RegistryKey parameters = Registry.LocalMachine.CreateSubKey(key)) {
            parameters.SetValue("PortName", near);
        }
        port = new SerialPort(near + "-far");
        port.Open();
        Console.WriteLine("dongle {0} on {1}; {2}", address, near, Usage);
        new Thread(() => ReadHost(address)) { IsBackground = true }.Start();

        for (string line; (line = Console.ReadLine()) != null && line != "quit";) {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (line == "connect" || line == "disconnect") {
                clientConnected = line == "connect";
                SendStatus();
            } else if (words.Length > 1 && words[0] == "send") {
                byte[] frame = words.Skip(1).Select(word => Convert.ToByte(word, 16)).ToArray();
                lock (port) {
                    port.Write(frame, 0, frame.Length);
                }
            } else {
                Console.WriteLine(Usage);
            }
        }
        socat.Kill();
    }

    /// <summary>
    /// An H2D frame is a request when its third byte closes it, else a host message for the client.
    /// </summary>
    static void ReadHost(string address) {
        byte front = Reserved("H2D_RESERVED_BYTES_AT_THE_FRONT");
        byte back = Reserved("H2D_RESERVED_BYTES_AT_THE_BACK");
        while (true) {
            if (port.ReadByte() != front) {
                continue;
            }
            byte[] frame = new byte[length];
            frame[0] = front;
            frame[1] = (byte)port.ReadByte();
            frame[2] = (byte)port.ReadByte();
            if (frame[2] == back && frame[1] == Reserved("H2D_REQUEST_DONGLE_ADDRESS")) {
                Reply(frame[1], Encoding.ASCII.GetBytes(address));
            } else if (frame[2] == back && frame[1] == Reserved("H2D_REQUEST_CLIENT_STATUS")) {
                SendStatus();
            } else {
                for (int i = 3; i < length; i++) {
                    frame[i] = (byte)port.ReadByte();
                }
                Console.WriteLine("to client: " + BitConverter.ToString(frame).Replace('-', ' '));
            }
        }
    }

    static void SendStatus() {
        Reply(Reserved("H2D_REQUEST_CLIENT_STATUS"), new[] { Reserved(clientConnected ? "D2H_CLIENT_CONNECTED" : "D2H_CLIENT_DISCONNECTED") });
    }

    /// <summary>
    /// A D2H frame as long as the host message: the request code it answers, then the data.
    /// </summary>
    static void Reply(byte request, byte[] data) {
        byte[] frame = new byte[length];
        frame[0] = Reserved("D2H_RESERVED_BYTES_AT_THE_FRONT");
        frame[1] = request;
        Array.Copy(data, 0, frame, 2, Math.Min(data.Length, length - 3));
        frame[length - 1] = Reserved("D2H_RESERVED_BYTES_AT_THE_BACK");
        lock (port) {
            port.Write(frame, 0, length);
        }
    }
}
