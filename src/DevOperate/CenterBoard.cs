using System;
using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// What the current device's centre board is: its standard and whether it is the special board
    /// (the device's parameters CENTER_BOARD_STANDARD and CENTER_BOARD_SPECIAL; standard 4 and not
    /// special when the device has not told them), and its GPIO pins.
    /// </summary>
    public static class PublicDefine
    {
        public const string StandardKey = "CENTER_BOARD_STANDARD", SpecialKey = "CENTER_BOARD_SPECIAL";

        public static int CenterBoardStandard
        {
            get { return Convert.ToInt32(DevMess.CurDevMess?.Value(StandardKey) ?? 4); }
        }

        public static bool CenterBoardSpecial
        {
            get { return Convert.ToBoolean(DevMess.CurDevMess?.Value(SpecialKey) ?? false); }
        }

        /// <summary>The pins, GPIO1 to GPIO16: 1-4 and 9-12 inputs, the others outputs; each may take any direction.</summary>
        public static List<CenterBoardGpio> GPIONameAndDefineList { get; } = Enumerable.Range(0, 16)
            .Select(i => new CenterBoardGpio("GPIO" + (i + 1), (i / 4) % 2 == 0 ? CenterBoardGpio.In : CenterBoardGpio.Out)).ToList();

        /// <summary>The pins whose general directions (codes up to 10) are not offered, by list (see FrmGPIO.FindExceptList).</summary>
        public static List<int[]> GpioExceptLists { get; } = new List<int[]> { new int[0], new[] { 13, 14, 15 } };
    }

    /// <summary>A GPIO pin of the centre board: its name, whether it is an input or an output, and the directions it can take (code, text key).</summary>
    public class CenterBoardGpio
    {
        public const int In = 1, Out = 2;

        /// <summary>The directions a pin can be given, by code (their text keys).</summary>
        public static List<string> DirItemNames { get; } = new List<string>
        {
            "DirNone", "DirPresetRecall", "DirInputMute", "DirGeneral", "DirOutputMute", "DirVolumeUp", "DirVolumeDown", "DirPriority",
            "DirPaging", "DirDspLevel1", "DirDspLevel2", "DirAlarm", "DirExtControl", "DirExtReserved", "DirOutLevel", "DirOutPulse",
        };

        /// <summary>The direction code of the DSP's level-2 mode, which only MyValues.MaxDspChLevel2Enabled pins may have.</summary>
        public const int DspLevelMode = 10;

        public CenterBoardGpio(string name, int direction)
        {
            Name = name;
            Direction = direction;
            List = DirItemNames.Select((key, code) => new KeyValuePair<int, string>(code, key)).ToList();
        }

        public string Name { get; }
        /// <summary>In or Out.</summary>
        public int Direction { get; }
        public List<KeyValuePair<int, string>> List { get; }
    }

    /// <summary>How an input pin is held when nothing drives it.</summary>
    public enum GpioIO : ushort
    {
        Floats,
        PullUp,
        PullDown,
    }

    /// <summary>The level an output pin is driven to.</summary>
    public enum LevelIO : ushort
    {
        Low,
        High,
    }

    /// <summary>The limits of the centre board.</summary>
    public static class MyValues
    {
        /// <summary>How many pins may have the DSP's level-2 mode at once.</summary>
        public const int MaxDspChLevel2Enabled = 4;
    }

    /// <summary>
    /// The commands the centre board can be sent: their types (text keys; the first ones are
    /// what the type's description names), the controls of each type, and the type chosen.
    /// </summary>
    public static class CenterBoardControl
    {
        public static List<string> ControlTypes { get; } = new List<string> { "Input", "Output", "Bus", "Register", "Extend" };

        /// <summary>The type a new command starts with.</summary>
        public const string DefaultCovertControlType = "Input";

        /// <summary>The type chosen.</summary>
        public static string ControlType { get; set; } = DefaultCovertControlType;

        /// <summary>What each type covers: the control types ('|'-separated) it offers.</summary>
        public static Dictionary<string, string> TypeDescs { get; } = new Dictionary<string, string>
        {
            { "Input", "Input" }, { "Output", "Output" }, { "Bus", "Bus" }, { "Register", "Register" }, { "Extend", "Register|Extend" },
        };

        /// <summary>
        /// The controls, by the type they belong to (Name: their text key, or their name where the
        /// language has no text; Output's are the names the centre control dialog codes).
        /// </summary>
        public static List<CenterBoardControlItem> ControlList { get; } = new List<CenterBoardControlItem>
        {
            new CenterBoardControlItem("Input", "Mute"), new CenterBoardControlItem("Input", "Gain"),
            new CenterBoardControlItem("Output", "GPIO Dir"), new CenterBoardControlItem("Output", "GPIO Out"),
            new CenterBoardControlItem("Output", "Display"), new CenterBoardControlItem("Output", "Reg Set"),
            new CenterBoardControlItem("Bus", "Route"), new CenterBoardControlItem("Register", "Enable"),
            new CenterBoardControlItem("Extend", "Preset"),
        };

        /// <summary>The bits a type's command enables, by the type's name; none for any other text.</summary>
        public static BitCodeTable EnableBitCodes { get; } = new BitCodeTable
        {
            { "Register", new[] { 28, 29, 30, 31 } }, { "Extend", new[] { 20, 21, 22, 23, 24 } },
        };

        /// <summary>Whether the type description offers controls of type.</summary>
        public static bool Satisfy(this string description, string type)
        {
            return (description ?? "").Split('|').Contains(type);
        }
    }

    /// <summary>A control of the centre board: the type it belongs to and its name's text key.</summary>
    public class CenterBoardControlItem
    {
        public CenterBoardControlItem(string type, string name)
        {
            Type = type;
            Name = name;
        }

        public string Type { get; }
        public string Name { get; }
    }

    /// <summary>Bit numbers by name; a name it does not have gives none.</summary>
    public class BitCodeTable : Dictionary<string, int[]>
    {
        public new int[] this[string name]
        {
            get { return TryGetValue(name, out int[] codes) ? codes : new int[0]; }
        }
    }
}
