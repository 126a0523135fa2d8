using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DevOperate
{
    /// <summary>A device's channels, a row each: its Type ("In", "Out" …), Index and Name.</summary>
    public class DevChannels
    {
        public DevChannels()
        {
            Table.Columns.Add("Type", typeof(string));
            Table.Columns.Add("Index", typeof(int));
            Table.Columns.Add("Name", typeof(string));
            // What the channel controls read of a channel: its label, its display value per device
            // unit, the largest value it may be written with, its device's name and its number.
            Table.Columns.Add("Annotation", typeof(string));
            Table.Columns.Add("Modulus", typeof(double)).DefaultValue = 1.0;
            Table.Columns.Add("Limit", typeof(double));
            Table.Columns.Add("DevType", typeof(string));
            Table.Columns.Add("Ch", typeof(int), "Index");
        }

        public DataTable Table { get; } = new DataTable("channel");

        /// <summary>The current channel of a type: the current input's row for "In", else the current output's.</summary>
        public DataRow GetCurrentRow(string type)
        {
            string name = type == "In" ? DevMess.CurInChannel : DevMess.CurOutChannel;
            return Table.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["Type"] == type && (string)r["Name"] == name);
        }

        /// <summary>The channel of a type at index; null when there is none.</summary>
        public DataRow GetCurrentRow(string type, int index)
        {
            return Table.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["Type"] == type && (int)r["Index"] == index);
        }
    }

    /// <summary>How an input takes its signal.</summary>
    public static class CODEC
    {
        public enum InputMode
        {
            /// <summary>Microphone.</summary>
            Balance,
            /// <summary>Line.</summary>
            UnBalance,
        }
    }

    /// <summary>An input's state: its mode, sensitivity level (Line) and phantom power.</summary>
    public class ChannelInput
    {
        /// <summary>1 for the master input, others for the auxiliary ones.</summary>
        public int ChanNum { get; set; } = 1;
        public bool IsPhantomPower { get; set; }
        public CODEC.InputMode Mode { get; set; }
        public ushort Line { get; set; }
        public string FixVal { get; set; }
        /// <summary>The index of the input's colour in ControlExtend.ColorList.</summary>
        public int Color { get; set; }
        /// <summary>The sensitivity levels the input offers.</summary>
        public LineList LineList { get; } = new LineList();

        public bool IsLine
        {
            get { return Mode == CODEC.InputMode.UnBalance; }
        }

        public bool IsMic
        {
            get { return Mode == CODEC.InputMode.Balance; }
        }
    }

    /// <summary>Sensitivity levels, as their names.</summary>
    public class LineList : List<string>
    {
        public IEnumerable<string> GetComboStringList()
        {
            return this;
        }
    }

    /// <summary>A device's inputs by channel; an input is made when first asked for.</summary>
    public class ChannelInputs
    {
        private readonly Dictionary<string, ChannelInput> _inputs = new Dictionary<string, ChannelInput>();

        public ChannelInput this[string channel]
        {
            get
            {
                lock (_inputs)
                {
                    if (!_inputs.TryGetValue(channel, out ChannelInput input))
                        _inputs[channel] = input = new ChannelInput();
                    return input;
                }
            }
        }

        /// <summary>The channel an input is kept under; null when it is not one of these.</summary>
        public string ChannelOf(ChannelInput input)
        {
            lock (_inputs)
                return _inputs.FirstOrDefault(p => p.Value == input).Key;
        }
    }
}
