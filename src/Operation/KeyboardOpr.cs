using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Input;

namespace WpfApp.Operation
{
    /// <summary>
    /// Represents a class that can be used to simulate key presses.
    /// </summary>
    public static partial class KeyboardOpr
    {
        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        /// <summary>
        /// The extended keys.
        /// </summary>
        private static readonly Key[] ExtendedKeys = new[]
            {
                Key.RightAlt, Key.RightCtrl, Key.NumLock, Key.Insert, Key.Delete, Key.Home, Key.End, Key.Prior, Key.Next, 
                Key.Up, Key.Down, Key.Left, Key.Right, Key.Apps, Key.RWin, Key.LWin
            };

        /// <summary>
        /// Simulates a key press for the given key.
        /// </summary>
        /// <param name="key">
        /// The key to press.
        /// </param>
        public static void Press(Key key)
        {
            // Sends a single key-down only; it does not release the key.
            SendKeyboardInput(key, true);
        }

        /// <summary>
        /// Simulates a key release for the given key.
        /// </summary>
        /// <param name="key">
        /// The key to release.
        /// </param>
        public static void Release(Key key)
        {
            SendKeyboardInput(key, false);
        }

        /// <summary>
        /// Resets all the modifier keys (CTRL, ALT, WIN, SHIFT).
        /// </summary>
        public static void Reset()
        {
            // Releases both sides of every modifier. Shift, Alt and Ctrl are released as pairs
            // again inside SendKeyboardInput.
            SendKeyboardInput(Key.LeftAlt, false);
            SendKeyboardInput(Key.RightAlt, false);
            SendKeyboardInput(Key.LeftCtrl, false);
            SendKeyboardInput(Key.RightCtrl, false);
            SendKeyboardInput(Key.LeftShift, false);
            SendKeyboardInput(Key.RightShift, false);
            SendKeyboardInput(Key.LWin, false);
            SendKeyboardInput(Key.RWin, false);
        }

        /// <summary>
        /// Sends a series of key presses resulting in true key type emulation.
        /// </summary>
        /// <param name="key">
        /// The <see cref="Key"/> .
        /// </param>
        public static void Type(Key key)
        {
            Type(key, new Key[0]);
        }

        /// <summary>
        /// Sends a series of characters as keystrokes resulting in literal text input.
        /// </summary>
        /// <param name="text">
        /// The <see cref="string"/> to type.
        /// </param>
        public static void Type(string text)
        {
            foreach (var ch in text)
            {
                // The upper-cased character is used as the virtual key, which holds for A-Z and
                // 0-9. For example, 'a' sends 0x41 without Shift and 'A' sends it with Shift.
                var key = KeyInterop.KeyFromVirtualKey(Convert.ToInt32(char.ToUpper(ch)));
                switch (char.ToUpper(ch))
                {
                    case ' ':
                        Type(Key.Space);
                        break;
                    case '$':
                        // Both Shift keys are held. Releasing either one releases both in
                        // SendKeyboardInput.
                        Type(Key.D4, new[] { Key.LeftShift, Key.RightShift });
                        break;
                    case '_':
                        Type(Key.OemMinus, new[] { Key.LeftShift, Key.RightShift });
                        break;
                    default:
                        Type(
                            key,
                            char.IsUpper(ch)
                                ? new[] { Key.LeftShift, Key.RightShift }
                                : new Key[0]);
                        break;
                }
            }
        }

        /// <summary>
        /// Simulates a key press for each key in combination with the specified modifier keys.
        /// </summary>
        /// <param name="key">
        /// The key to send a key press for.
        /// </param>
        /// <param name="modifierKeys">
        /// The modifier keys to hold while pressing the other key.
        /// </param>
        private static void Type(Key key, Key[] modifierKeys)
        {
            // Modifiers go down first and up last, so they are held for the whole press and
            // release of the key.
            foreach (var modifierKey in modifierKeys)
            {
                Press(modifierKey);
            }

            Press(key);
            Release(key);

            foreach (var modifierKey in modifierKeys)
            {
                Release(modifierKey);
            }
        }

        /// <summary>
        /// Using user32.dll to simulate key strokes.
        /// </summary>
        /// <param name="key">
        /// The key to emulate.
        /// </param>
        /// <param name="press">
        /// A boolean indicating whether the function should emulate a key press, or a key release.
        /// </param>
        [PermissionSetAttribute(SecurityAction.Assert, Name = "FullTrust")]
        private static void SendKeyboardInput(Key key, bool press)
        {
            var isShiftKey = key == Key.LeftShift || key == Key.RightShift;
            var isAltKey = key == Key.LeftAlt || key == Key.RightAlt;
            var isControlKey = key == Key.LeftCtrl || key == Key.RightCtrl;

            // Flag 2 is KEYEVENTF_KEYUP. Releasing one side of Shift, Alt or Ctrl always releases
            // both sides.
            if ((isShiftKey || isAltKey || isControlKey) && press == false)
            {
                // Make sure both the left and the right shift keys are released.
                if (isShiftKey)
                {
                    keybd_event((byte)KeyInterop.VirtualKeyFromKey(Key.LeftShift), 0, 2, UIntPtr.Zero);
                    keybd_event((byte)KeyInterop.VirtualKeyFromKey(Key.RightShift), 0, 2, UIntPtr.Zero);
                }
                else if (isAltKey)
                {
                    keybd_event((byte)KeyInterop.VirtualKeyFromKey(Key.LeftAlt), 0, 2, UIntPtr.Zero);
                    keybd_event((byte)KeyInterop.VirtualKeyFromKey(Key.RightAlt), 0, 2, UIntPtr.Zero);
                }
                else if (isControlKey)
                {
                    keybd_event((byte)KeyInterop.VirtualKeyFromKey(Key.LeftCtrl), 0, 2, UIntPtr.Zero);
                    keybd_event((byte)KeyInterop.VirtualKeyFromKey(Key.RightCtrl), 0, 2, UIntPtr.Zero);
                }
            }
            else
            {
                // Flag 1 is KEYEVENTF_EXTENDEDKEY, set only for keys in ExtendedKeys.
                var flags = (uint)(ExtendedKeys.Contains(key) ? 1 : 0);
                if (!press)
                {
                    // Key up event.
                    flags = flags | 2;
                }

                keybd_event((byte)KeyInterop.VirtualKeyFromKey(key), 0, flags, UIntPtr.Zero);
            }
        }
    }
}
