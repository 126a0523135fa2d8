using System.Collections.ObjectModel;
using DevOperate;

namespace WpfApp
{
    /// <summary>The main window's status area (MainWindow.pageStatusControl); what it knows is in CSysMess.</summary>
    public class PageStatus
    {
        public StatusMess CSysMess { get; } = new StatusMess();
    }

    /// <summary>What the status area knows: the page on show (Page) and the channel notices and focus (zn).</summary>
    public class StatusMess
    {
        public StatusPage Page { get; } = new StatusPage();
        public StatusZone zn { get; } = new StatusZone();
    }

    /// <summary>The page area: the view it shows.</summary>
    public class StatusPage
    {
        public object CurrentView { get; set; }
    }

    /// <summary>The notices about the channels, newest first, and the channel parameter that has the focus.</summary>
    public class StatusZone
    {
        public ObservableCollection<AlarmInfo> Alarms { get; } = new ObservableCollection<AlarmInfo>();

        public StatusDisplay Display { get; } = new StatusDisplay();

        /// <summary>Whether the parameter in Display has the focus.</summary>
        public bool ChannelFocused { get; private set; }

        public void UpdateAlarms(AlarmInfo info)
        {
            Alarms.Insert(0, info);
        }

        public void ChannelFocus(bool focused)
        {
            ChannelFocused = focused;
        }
    }

    /// <summary>The channel and parameter the status area shows.</summary>
    public class StatusDisplay
    {
        public string channel { get; set; }
        public string parameterName { get; set; }
    }
}
