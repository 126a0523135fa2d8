using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Operate
{
    /// <summary>The language texts of the pages (SysMess.SysResource), and putting them on a page.</summary>
    public static class Language
    {
        /// <summary>The text of key; the key itself when there is none.</summary>
        public static string GetText(string key)
        {
            return SysMess.SysResource.GetSr(key);
        }

        /// <summary>
        /// Gives every named text block, button or label of a page the text of its name, where
        /// there is a text for that name; the others keep theirs.
        /// </summary>
        public static void SetLanguage(FrameworkElement page)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(page))
            {
                FrameworkElement element = child as FrameworkElement;
                if (element == null)
                    continue;
                if (!string.IsNullOrEmpty(element.Name))
                {
                    string text = GetText(element.Name);
                    if (text != element.Name)
                    {
                        if (element is TextBlock)
                            ((TextBlock)element).Text = text;
                        else if (element is ContentControl && !(((ContentControl)element).Content is UIElement))
                            ((ContentControl)element).Content = text;
                    }
                }
                SetLanguage(element);
            }
        }
    }
}
