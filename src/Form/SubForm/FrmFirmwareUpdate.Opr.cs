using System;
using System.Data;
using AppControl.Device;

namespace WpfApp.Form.SubForm
{
    public partial class FrmFirmwareUpdate
    {
        /// <summary>The firmware update of the device DevRow names (ID, DisplayName), carried out by opr.</summary>
        public FrmFirmwareUpdate(DataRow DevRow, UpdateOpr opr)
            : this(DevRow)
        {
            this.DataContext = opr;
            // The update reports from its own thread; the window hears of it on its own.
            opr.UpdateTextChanged += () => Dispatcher.BeginInvoke(new Action(UpdateOpr_UpdateTextChanged));
            opr.BinPathTextChanged += () => Dispatcher.BeginInvoke(new Action(UpdateOpr_BinPathTextChanged));
            opr.BarValueChanged += () => Dispatcher.BeginInvoke(new Action(UpdateOpr_BarValueChanged));
            opr.BarMaximumChanged += () => Dispatcher.BeginInvoke(new Action(UpdateOpr_BarMaximumChanged));
            opr.MessTextChanged += () => Dispatcher.BeginInvoke(new Action(UpdateOpr_MessTextChanged));
        }
    }
}
