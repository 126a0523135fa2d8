using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>Texts in the program's language, layout and row ties for the elements of the pages.</summary>
    public static class ViewExtend
    {
        /// <summary>Shows the text of key (SysMess.SysResource.GetSr: the key itself when it has none).</summary>
        public static void SetLanguage(this TextBlock text, string key)
        {
            text.Text = SysMess.SysResource.GetSr(key);
        }

        /// <summary>Shows the text of key on the button (the key itself when it has none).</summary>
        public static void SetLanguage(this SelectableButton button, string key)
        {
            button.Text = SysMess.SysResource.GetSr(key);
        }

        /// <summary>Gives each button in the panel whose Tag is t the text of section_t, where there is one; the others keep theirs.</summary>
        public static void SetLanguage(this Panel panel, string section)
        {
            foreach (SelectableButton b in panel.Children.OfType<SelectableButton>())
            {
                if (b.Tag != null && Application.Current?.TryFindResource(section + "_" + b.Tag) is string text)
                    b.Text = text;
            }
        }

        /// <summary>
        /// Shows the texts of keys as the combo box's items, its selection kept. Nothing changes when
        /// it shows them already; else the new items raise SelectionChanged.
        /// </summary>
        public static void SetLanguage(this IEnumerable<string> keys, ComboBox combo)
        {
            List<string> texts = keys.Select(SysMess.SysResource.GetSr).ToList();
            if (texts.SequenceEqual(combo.Items.Cast<object>().Select(i => i?.ToString())))
                return;
            int index = combo.SelectedIndex;
            if (combo.ItemsSource == null)
                combo.Items.Clear();
            combo.ItemsSource = texts;
            combo.SelectedIndex = index < texts.Count ? index : -1;
        }

        /// <summary>
        /// Lays the buttons out in their grid rows, a column each in list order: from column 0
        /// rightwards when leftToRight, else from the last of columns leftwards; each row is counted
        /// apart.
        /// </summary>
        public static void ResetPosition(this IList<Button> buttons, bool leftToRight, int columns)
        {
            Dictionary<int, int> used = new Dictionary<int, int>();
            foreach (Button b in buttons)
            {
                int row = Grid.GetRow(b);
                used.TryGetValue(row, out int n);
                used[row] = n + 1;
                int column = n % columns;
                Grid.SetColumn(b, leftToRight ? column : columns - 1 - column);
            }
        }

        /// <summary>
        /// Sizes a combo box: width wide, its list dropDownWidth wide and high enough for count items
        /// of itemHeight each; returns the texts of its items.
        /// </summary>
        public static List<string> DivideAverage(this MyComboBox combo, int count, double width, double dropDownWidth, double itemHeight)
        {
            combo.Width = width;
            combo.DropDownWidth = dropDownWidth;
            combo.MaxDropDownHeight = count * itemHeight;
            return combo.Items.Cast<object>().Select(i => i?.ToString()).ToList();
        }

        /// <summary>The input buttons among buttons (named btnIn…), in their order.</summary>
        public static List<SelectableButton> GetInputList(this IEnumerable<SelectableButton> buttons)
        {
            return buttons.Where(b => b.Name.StartsWith("btnIn")).ToList();
        }

        /// <summary>Ties the i-th button to the table's i-th row (its DataContext); a button without a row is collapsed.</summary>
        public static void ResetBinding(this IList<SelectableButton> buttons, DataTable table)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                bool has = table != null && i < table.Rows.Count;
                buttons[i].DataContext = has ? table.DefaultView[i] : null;
                buttons[i].Visibility = has ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
