using System.Windows;

namespace WpfApp
{
    public partial class App : Application
    {
    }
}
