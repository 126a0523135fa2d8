using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>An entry of a list a combo box shows: the code it stands for, its name and the value it gives.</summary>
    public class CodeItem
    {
        public int Code { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>The entries a combo box shows (its ItemsSource), filled after the box is made.</summary>
    public class CodeItemList : ObservableCollection<CodeItem>
    {
    }

    /// <summary>The code a combo box item stands for.</summary>
    public static class ComboBoxItemExtend
    {
        extension(ComboBoxItem item)
        {
            /// <summary>The code the item stands for (its Tag, when that is a number); -1 when it has none.</summary>
            public int Code
            {
                get { return item.Tag is int code ? code : -1; }
            }
        }
    }
}
