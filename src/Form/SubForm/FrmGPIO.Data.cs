using System;
using System.Collections;
using System.Data;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>The GPIO pins' settings of a device, as the GPIO dialog reads and edits them.</summary>
    public partial class FrmGPIO
    {
        /// <summary>The equipment row of the device whose pins are set (DataMessage.GetParentRow); given by whoever opens the dialog.</summary>
        public DataRow ParentDataRow { get; set; }

        /// <summary>Reads the pins' settings from the device of the equipment row, and lists its pins.</summary>
        private void LoadData(DataRow equipment)
        {
            dtGPIOTypeAndParam = DataMessage.LoadGpioParams(equipment ?? ParentDataRow);
            comGPIONo.Items.Clear();
            PublicDefine.GPIONameAndDefineList.ForEach(p => comGPIONo.Items.Add(p.Name));
        }

        /// <summary>The pins that are not offered the general directions, in the list of the board standard (PublicDefine.GpioExceptLists).</summary>
        private ArrayList FindExceptList(int index)
        {
            return index >= 0 && index < PublicDefine.GpioExceptLists.Count ? new ArrayList(PublicDefine.GpioExceptLists[index]) : new ArrayList();
        }

        /// <summary>Whether a pin and a direction are chosen; the pin's row becomes the one edited (oldParamRow).</summary>
        private bool check()
        {
            if (comGPIONo.SelectedIndex < 0 || comGpioDir.SelectedIndex < 0)
                return false;
            oldParamRow = DataMember.GetSubRowByParent(dtGPIOTypeAndParam, DataMessage.GPIOTypeAndParamKey, ParentDataRow, comGPIONo.SelectedIndex);
            return true;
        }

        /// <summary>Puts back the direction the device keeps for the chosen pin, after one that cannot be kept.</summary>
        private void combRegSetting()
        {
            int pin = comGPIONo.SelectedIndex;
            DataRow row = DataMember.GetSubRowByParent(dtGPIOTypeAndParam, DataMessage.GPIOTypeAndParamKey, ParentDataRow, pin);
            if (row == null)
                return;
            object kept = DataMessage.DeviceOf(ParentDataRow)?.Value(DataMessage.DirKey(pin + 1));
            row["ParamValue"] = kept == null ? 3 : Convert.ToInt32(kept);
            comGpioDir.SelectedIndex = (int)row["ParamValue"];
        }
    }
}
