using System;
using DevOperate;

namespace WpfApp.Core
{
    /// <summary>What the channel controls tell the status area.</summary>
    public static class Common
    {
        /// <summary>
        /// Posts a notice of a change to a channel; when selCount other channels were selected too,
        /// its Equip is selText with the count put in for {0}.
        /// </summary>
        public static void ShowMessageForSelChannel(string message, string selText, InfoType type, int selCount)
        {
            AlarmInfo info = new AlarmInfo(message, "", DateTime.Now, type);
            if (selCount > 0)
                info.Equip = string.Format(selText, selCount);
            MainWindow.pageStatusControl.CSysMess.zn.UpdateAlarms(info);
        }
    }
}
