using System.Windows;

namespace WpfApp.Control
{
    /// <summary>The property of an object that a scroll slider's position is written to (Target.SetValue(Property, …)).</summary>
    public class ScrollTarget
    {
        public DependencyObject Target { get; set; }

        public DependencyProperty Property { get; set; }
    }
}
