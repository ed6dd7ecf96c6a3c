// Stand-in for the BLEFramework.Unity native plug-in, with one simulated toy: the peripheral
// named TMGC_meets. Calls raise the framework's events on later frames. The toy speaks the frame
// protocol (f0 8d ... f0 cd acknowledged with f0 0c; f0 8e 0d answered with f0 0d and the length,
// the payload in 20-byte chunks, f0 4d, then f0 0c), keeps what it is sent, and answers a visit
// with its memory image (toy.bytes, ByteManagement's format). TOY_SILENT (or SimulatedToy.silent)
// names where it stops, so the timeout and failure paths can be tried: off (Bluetooth is off),
// hidden (scans never find it), noconnect (found, never connects), mute (connects, answers no read).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BLEFramework.Unity
{
    public static class BLEControllerEventHandler
    {
        public delegate void OnBleDidInitializeEventDelegate();
        public delegate void OnBleDidInitializeErrorEventDelegate(string errorMessage);
        public delegate void OnBleDidCompletePeripheralScanEventDelegate(List<object> peripherals, List<object> addresses);
        public delegate void OnBleDidCompletePeripheralScanErrorEventDelegate(string errorCode);
        public delegate void OnBleDidConnectEventDelegate();
        public delegate void OnBleDidDisconnectEventDelegate();
        public delegate void OnBleDidReceiveDataEventDelegate(byte[] data);
        public delegate void OnBleDidSendBufferDataEventDelegate();

        public static event OnBleDidInitializeEventDelegate OnBleDidInitializeEvent;
        public static event OnBleDidInitializeErrorEventDelegate OnBleDidInitializeErrorEvent;
        public static event OnBleDidCompletePeripheralScanEventDelegate OnBleDidCompletePeripheralScanEvent;
        public static event OnBleDidCompletePeripheralScanErrorEventDelegate OnBleDidCompletePeripheralScanErrorEvent;
        public static event OnBleDidConnectEventDelegate OnBleDidConnectEvent;
        public static event OnBleDidDisconnectEventDelegate OnBleDidDisconnectEvent;
        public static event OnBleDidReceiveDataEventDelegate OnBleDidReceiveDataEvent;
        public static event OnBleDidSendBufferDataEventDelegate OnBleDidSendBufferDataEvent;

        // What the native side sends back, one message a frame.
        internal static void Initialized() { OnBleDidInitializeEvent?.Invoke(); }
        internal static void InitializeError(string e) { OnBleDidInitializeErrorEvent?.Invoke(e); }
        internal static void Scanned(List<object> p, List<object> a) { OnBleDidCompletePeripheralScanEvent?.Invoke(p, a); }
        internal static void ScanError(string e) { OnBleDidCompletePeripheralScanErrorEvent?.Invoke(e); }
        internal static void Connected() { OnBleDidConnectEvent?.Invoke(); }
        internal static void Disconnected() { OnBleDidDisconnectEvent?.Invoke(); }
        internal static void Received(byte[] d) { OnBleDidReceiveDataEvent?.Invoke(d); }
        internal static void BufferSent() { OnBleDidSendBufferDataEvent?.Invoke(); }
    }

    public static class BLEController
    {
        public static void InitBLEFramework() { SimulatedToy.Later(0, SimulatedToy.silent == "off" ? (Action)(() => BLEControllerEventHandler.InitializeError("bluetooth off")) : BLEControllerEventHandler.Initialized); }

        public static void ScanForPeripherals()
        {
            SimulatedToy.Later(30, () =>
            {
                if (SimulatedToy.silent == "hidden") { BLEControllerEventHandler.ScanError("no peripheral answered"); return; }
                BLEControllerEventHandler.Scanned(new List<object> { SimulatedToy.Name }, new List<object> { SimulatedToy.Address });
            });
        }

        public static bool ConnectPeripheralAtIndex(int index)
        {
            if (index != 0) { return false; }
            if (SimulatedToy.silent != "noconnect") { SimulatedToy.Later(1, BLEControllerEventHandler.Connected); }
            return true;
        }

        public static void SendData(byte[] data)
        {
            SimulatedToy.sent.Add(data);
            SimulatedToy.Receive(data);
        }

        // The firmware calls answer through messages to the sample screen's object, as the native side does.
        public static void ChooseFirmwareCodeBinFile()
        {
            SimulatedToy.Later(1, () => SimulatedToy.Message("FilePathEvent", Path.Combine(Application.persistentDataPath, "firmware.bin")));
        }
        public static void StartSPIUpdate(string path) { SimulatedToy.Update("SPI", path); }
        public static void StartEEPROMUpdate(string path) { SimulatedToy.Update("EEPROM", path); }

        public static void SendBufferData(byte[] data, int length)
        {
            for (int i = 0; i < data.Length; i += length)
            {
                byte[] chunk = new byte[Math.Min(length, data.Length - i)];
                Buffer.BlockCopy(data, i, chunk, 0, chunk.Length);
                SimulatedToy.Receive(chunk);
            }
            SimulatedToy.Later(1, BLEControllerEventHandler.BufferSent);
        }
    }

    /// <summary>The one simulated toy.</summary>
    public static class SimulatedToy
    {
        public const string Name = "TMGC_meets";
        public const string Address = "7C:68:48:97:75:A6";
        public static string silent = Environment.GetEnvironmentVariable("TOY_SILENT");
        /// <summary>The frames the toy was sent (start and data frames), oldest first.</summary>
        public static readonly List<byte[]> received = new List<byte[]>();
        /// <summary>Everything sent with SendData, oldest first.</summary>
        public static readonly List<byte[]> sent = new List<byte[]>();
        /// <summary>The object the native side sends its messages to.</summary>
        public static string messageTarget = "AppController";
        static byte[] memory;
        static List<byte> frame;
        static byte[] answer;
        static readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

        public static byte[] Memory
        {
            get { return memory ?? (memory = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "toy.bytes"))); }
        }

        internal static void Later(int frames, Action a)
        {
            if (!Simulator.frameHooks.Contains(Tick)) { Simulator.frameHooks.Add(Tick); }
            queue.Add(new KeyValuePair<int, Action>(Time.frameCount + Math.Max(1, frames), a));
        }

        static void Tick()
        {
            foreach (var item in queue.ToArray())
            {
                if (item.Key <= Time.frameCount) { queue.Remove(item); item.Value(); }
            }
            if (queue.Count == 0) { Simulator.frameHooks.Remove(Tick); }
        }

        static void Send(int frames, params byte[] data) { Later(frames, () => BLEControllerEventHandler.Received(data)); }

        internal static void Message(string method, string value)
        {
            GameObject target = GameObject.Find(messageTarget);
            if (target != null) { target.SendMessage(method, value); }
        }

        // A firmware update: the file is read and sent in 10 steps, reported as status and progress.
        internal static void Update(string kind, string path)
        {
            if (path == null || !File.Exists(path))
            {
                Later(1, () => Message("updateStatus", kind + " update failed: no file"));
                return;
            }
            byte[] firmware = File.ReadAllBytes(path);
            Later(1, () => Message("updateStatus", kind + " update: " + firmware.Length + " bytes"));
            for (int step = 1; step <= 10; step++)
            {
                int percent = step * 10;
                Later(1 + step * 3, () => Message("updateProgress", percent + "%"));
            }
            Later(34, () => { received.Add(firmware); Message("updateStatus", kind + " update: done"); });
        }

        internal static void Receive(byte[] data)
        {
            if (silent == "noconnect") { return; }
            // A read (0x81) is answered with the toy's name.
            if (data.Length == 1 && data[0] == 0x81) { Send(1, System.Text.Encoding.ASCII.GetBytes(Name)); return; }
            if (data.Length == 2 && data[0] == 0xf0 && data[1] == 0x8d) { frame = new List<byte>(); return; }
            if (data.Length == 2 && data[0] == 0xf0 && data[1] == 0xcd && frame != null)
            {
                byte[] f = frame.ToArray();
                frame = null;
                received.Add(f);
                answer = Answer(f);
                Send(1, 0xf0, 0x0c);
                return;
            }
            if (data.Length == 3 && data[0] == 0xf0 && data[1] == 0x8e && data[2] == 0x0d)
            {
                if (silent == "mute") { return; }
                byte[] a = answer ?? new byte[] { 0xff };
                Send(1, 0xf0, 0x0d, (byte)(a.Length & 0xff), (byte)(a.Length >> 8));
                int n = 2;
                for (int i = 0; i < a.Length; i += 20, n++)
                {
                    byte[] chunk = new byte[Math.Min(20, a.Length - i)];
                    Buffer.BlockCopy(a, i, chunk, 0, chunk.Length);
                    Send(n, chunk);
                }
                Send(n, 0xf0, 0x4d);
                Send(n + 1, 0xf0, 0x0c);
                return;
            }
            if (frame != null) { frame.AddRange(data); }
        }

        // A start frame (command 0) is answered with its operation; a visit (0x14, 52) with the
        // memory image; going home (0x15) and a wedding (0x16) are kept and answered with their
        // operation and command.
        static byte[] Answer(byte[] f)
        {
            if (f.Length < 95) { return new byte[] { 0xff }; }
            byte op = f[76], command = f[94];
            if (op == 0x14 && command == 52) { return Memory; }
            return new byte[] { op, command };
        }

        /// <summary>Forgets what it was sent and what it was to answer, and answers again.</summary>
        public static void Reset()
        {
            received.Clear(); sent.Clear(); queue.Clear(); frame = null; answer = null;
            Simulator.frameHooks.Remove(Tick);
            silent = Environment.GetEnvironmentVariable("TOY_SILENT");
        }
    }
}
