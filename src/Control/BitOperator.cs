using System.Collections.Generic;
using System.Linq;

namespace WpfApp.Control
{
    /// <summary>Masks built from button selections: bit i stands for the i-th button.</summary>
    public static class BitOperator
    {
        /// <summary>
        /// The mask of the selected buttons, the one named name counted as selected (a click
        /// selects its button once the click handlers ran).
        /// </summary>
        public static uint ConvertDic(string name, Dictionary<string, SelectableButton> buttons)
        {
            return Mask(buttons.Values.Select(b => (b.Name, b.IsSelected)), name);
        }

        /// <summary>Bit i set when the i-th button is selected or is the clicked one (the first 32 count).</summary>
        internal static uint Mask(IEnumerable<(string Name, bool Selected)> buttons, string clicked)
        {
            uint mask = 0;
            int i = 0;
            foreach ((string Name, bool Selected) b in buttons)
            {
                if (i < 32 && (b.Selected || (clicked != null && b.Name == clicked)))
                    mask |= 1u << i;
                i++;
            }
            return mask;
        }
    }
}
