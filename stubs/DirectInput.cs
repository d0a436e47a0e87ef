// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.DirectInput): only the types and members that
// src/ calls, written from those callers. Not Microsoft's code and not an input device: the keyboard
// follows the key messages of the program's message loop, and no game controller is ever attached.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
    /// <summary>DirectInput key codes (scan codes); src/ names only Escape and casts the rest.</summary>
    public enum Key { Escape = 1 }

    [Flags] public enum CooperativeLevelFlags { NonExclusive = 2, Background = 8 }
    public enum DeviceClass { GameControl = 4 }
    public enum EnumDevicesFlags { AttachedOnly = 1 }
    public enum DeviceDataFormat { Joystick = 4 }
    [Flags] public enum DeviceObjectTypeFlags { Axis = 3 }
    public enum ParameterHow { ById = 1 }

    public static class SystemGuid
    {
        public static readonly Guid Keyboard = new Guid("6F1D2B61-D5A0-11CF-BFC7-444553540000");
    }

    public class InputException : DirectXException { }
    public class NotAcquiredException : InputException { }

    public struct InputRange
    {
        public int Min, Max;
        public InputRange(int min, int max) { Min = min; Max = max; }
    }

    public struct DeviceInstance { public Guid InstanceGuid; }
    public struct DeviceObjectInstance { public int ObjectId; }

    public struct JoystickState
    {
        private byte[] buttons;
        public int X, Y;
        public byte[] GetButtons() { return buttons ?? new byte[128]; }
    }

    public class KeyboardState
    {
        private readonly bool[] down;
        internal KeyboardState(bool[] down) { this.down = down; }
        public bool this[Key key] { get { return down[(int)key]; } }
    }

    public class InputDeviceProperties
    {
        public void SetRange(ParameterHow how, int objectId, InputRange range) { }
    }

    public static class Manager
    {
        /// <summary>No game controller is attached here.</summary>
        public static List<DeviceInstance> GetDevices(DeviceClass deviceClass, EnumDevicesFlags flags)
        {
            return new List<DeviceInstance>();
        }
    }

    public class Device : IMessageFilter
    {
        private static readonly Dictionary<Keys, int> codes = KeyCodes();
        private readonly bool[] down = new bool[256];
        private readonly bool[] tapped = new bool[256];
        public readonly InputDeviceProperties Properties = new InputDeviceProperties();
        public readonly List<DeviceObjectInstance> Objects = new List<DeviceObjectInstance>();

        public Device(Guid guid)
        {
            if (guid != SystemGuid.Keyboard) throw new InputException();
        }

        /// <summary>
        /// The keyboard reads every key message the program's message loop sees, whatever window
        /// it goes to (src/ asks for Background | NonExclusive), so a message box does not cut it off.
        /// </summary>
        public void SetCooperativeLevel(Control window, CooperativeLevelFlags flags)
        {
            Application.AddMessageFilter(this);
        }

        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            // WM_KEYDOWN, WM_KEYUP, WM_SYSKEYDOWN, WM_SYSKEYUP; wParam is the virtual key.
            int code;
            if ((m.Msg == 0x100 || m.Msg == 0x101 || m.Msg == 0x104 || m.Msg == 0x105) &&
                codes.TryGetValue((Keys)m.WParam.ToInt32(), out code))
            {
                bool isDown = m.Msg == 0x100 || m.Msg == 0x104;
                down[code] = isDown;
                tapped[code] |= isDown;
            }
            return false;
        }

        public void Acquire() { }
        public void Poll() { }
        public void SetDataFormat(DeviceDataFormat format) { }
        public JoystickState CurrentJoystickState { get { return new JoystickState(); } }

        /// <summary>A key pressed since the last read counts as down once, so a short tap is not lost.</summary>
        public KeyboardState GetCurrentKeyboardState()
        {
            bool[] state = new bool[256];
            for (int i = 0; i < 256; i++) state[i] = down[i] || tapped[i];
            Array.Clear(tapped, 0, 256);
            return new KeyboardState(state);
        }

        private static Dictionary<Keys, int> KeyCodes()
        {
            Dictionary<Keys, int> map = new Dictionary<Keys, int>();
            string[] rows = { "1234567890", "QWERTYUIOP", "ASDFGHJKL", "ZXCVBNM" };
            int[] starts = { 2, 16, 30, 44 };
            for (int r = 0; r < rows.Length; r++)
                for (int i = 0; i < rows[r].Length; i++)
                {
                    char c = rows[r][i];
                    map[(Keys)Enum.Parse(typeof(Keys), char.IsDigit(c) ? "D" + c : c.ToString())] = starts[r] + i;
                }
            int[] numPad = { 82, 79, 80, 81, 75, 76, 77, 71, 72, 73 };
            for (int i = 0; i < 10; i++) map[Keys.NumPad0 + i] = numPad[i];
            for (int i = 0; i < 10; i++) map[Keys.F1 + i] = 59 + i;
            map[Keys.Escape] = 1; map[Keys.OemMinus] = 12; map[Keys.Oemplus] = 13; map[Keys.Back] = 14;
            map[Keys.Tab] = 15; map[Keys.Return] = 28; map[Keys.ControlKey] = 29; map[Keys.ShiftKey] = 42;
            map[Keys.Oemcomma] = 51; map[Keys.OemPeriod] = 52; map[Keys.OemQuestion] = 53; map[Keys.Menu] = 56;
            map[Keys.Space] = 57; map[Keys.Up] = 200; map[Keys.Left] = 203; map[Keys.Right] = 205; map[Keys.Down] = 208;
            return map;
        }
    }
}
