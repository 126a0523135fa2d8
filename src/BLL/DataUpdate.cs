using System;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace WpfApp.BLL
{
    /// <summary>Windows opened by name (from a setting), and whether the copy-property button shows.</summary>
    public static class DataUpdate
    {
        /// <summary>Whether the copy-property button is shown.</summary>
        public static bool CopyPropertyButtonShowHideSet { get; set; }

        /// <summary>
        /// Opens the program's window whose class is named name (its short or full name), made
        /// with its parameterless constructor; does nothing when there is no such window.
        /// </summary>
        public static void OpenDynamicFrom(string name)
        {
            Type[] types;
            try
            {
                types = typeof(DataUpdate).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            Type type = types.FirstOrDefault(t => t != null &&
                typeof(Window).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == name || t.FullName == name) && t.GetConstructor(Type.EmptyTypes) != null);
            if (type == null)
                return;
            Window window = (Window)Activator.CreateInstance(type);
            window.Owner = Application.Current?.MainWindow;
            window.Show();
        }
    }
}
