// Stand-in for SharpDX.DirectInput and the game controller, which need Windows and a device.
// It is fed by the text file named in the environment variable DIRECTINPUT_STUB, one line each,
// two words split by spaces, blank lines skipped:
//   <DeviceType> <GUID>        an attached device, e.g. "Gamepad 6f1d2b61-d5a0-11cf-bfc7-444553540000"
//   <JoystickOffset> <value>   an input entry of the opened controller, e.g. "Buttons3 128"
// Lines appended while the program runs are read at the next Poll.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SharpDX.DirectInput
{
    public enum DeviceType { Gamepad, Joystick, FirstPerson }

    public enum DeviceEnumerationFlags { AllDevices }

    public enum JoystickOffset
    {
        X, Y,
        Buttons0, Buttons1, Buttons2, Buttons3, Buttons4, Buttons5, Buttons6, Buttons7,
        Buttons8, Buttons9, Buttons10, Buttons11, Buttons12, Buttons13, Buttons14, Buttons15,
        Buttons16
    }

    public class DeviceInstance
    {
        public Guid InstanceGuid { get; set; }
    }

    public class DirectInput
    {
        private readonly string file = Environment.GetEnvironmentVariable("DIRECTINPUT_STUB");

        public DirectInput()
        {
            // Unset: no device is attached. A missing file stands for DirectInput failing to start.
            if (file != null && !File.Exists(file))
                throw new FileNotFoundException("DirectInput could not start: no device file " + file, file);
        }

        public IList<DeviceInstance> GetDevices(DeviceType type, DeviceEnumerationFlags flags)
        {
            return Lines().Where(w => w[0] == type.ToString()).Select(w => new DeviceInstance { InstanceGuid = Guid.Parse(w[1]) }).ToList();
        }

        internal static bool IsDevice(string[] words)
        {
            return Enum.IsDefined(typeof(DeviceType), words[0]);
        }

        // Shared for writing, so that a writer appending to the file meanwhile is not refused.
        internal List<string[]> Lines()
        {
            if (file == null) return new List<string[]>();
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd().Split('\n')
                    .Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                    .Where(w => w.Length > 0).ToList();
        }
    }

    public class JoystickProperties
    {
        public int BufferSize { get; set; }
    }

    public struct JoystickUpdate
    {
        public JoystickOffset Offset { get; set; }
        public int Value { get; set; }

        public override string ToString() => $"Offset: {Offset}, Value: {Value}";
    }

    public class Joystick
    {
        private readonly DirectInput directInput;
        private readonly Guid instanceGuid;
        private readonly Queue<JoystickUpdate> buffer = new Queue<JoystickUpdate>();
        private int entriesRead;

        public Joystick(DirectInput directInput, Guid instanceGuid)
        {
            this.directInput = directInput;
            this.instanceGuid = instanceGuid;
        }

        public JoystickProperties Properties { get; } = new JoystickProperties();

        public void Acquire()
        {
        }

        public void Poll()
        {
            var lines = directInput.Lines();
            if (!lines.Any(w => DirectInput.IsDevice(w) && Guid.Parse(w[1]) == instanceGuid))
                throw new InvalidOperationException("Controller " + instanceGuid + " unplugged.");
            var entries = lines.Where(w => !DirectInput.IsDevice(w)).ToList();
            foreach (var w in entries.Skip(entriesRead))
                buffer.Enqueue(new JoystickUpdate { Offset = (JoystickOffset)Enum.Parse(typeof(JoystickOffset), w[0]), Value = int.Parse(w[1]) });
            entriesRead = entries.Count;
        }

        // Entries past BufferSize since the last call are lost.
        public JoystickUpdate[] GetBufferedData()
        {
            var data = buffer.Take(Properties.BufferSize).ToArray();
            buffer.Clear();
            return data;
        }
    }
}
