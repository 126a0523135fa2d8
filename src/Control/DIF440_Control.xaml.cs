/*
 * Holds the DIF440 control panel. Once its XAML has loaded, the constructor maps each of four
 * channel indexes to the rectangles that light for that channel's input, output and 48V. Row and
 * Mess give the current device's control-channel row and its message store, and both return null
 * while no device is current. The lights are painted with brushes looked up from the resources by
 * key.
 */
using Call;
using DevOperate;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfApp.Control
{
    public partial class DIF440_Control : UserControl
    {
        private Dictionary<string, Rectangle> _inRectangleMap;

        private Dictionary<string, Rectangle> _outRectangleMap;

        private Dictionary<string, Rectangle> _48VRectangleMap;

        public DIF440_Control()
        {
            this.InitializeComponent();
            // InitRectangleMap must follow InitializeComponent, because the rectangles it stores
            // are created there and are still null before it.
            InitRectangleMap();
        }

        private void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevMess dm)
        {
        }

        private void SetDeviceName(string name)
        {
        }

        private void CSysMess_CurLanguageChanged()
        {
        }

        private void DIF440_Control_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// FindResource throws when the key is not found in scope, and the as cast gives null when
        /// the resource found is not a Brush.
        /// </summary>
        private Brush On48VLight
        {
            get
            {
                return FindResource("brLightNX") as Brush;
            }
        }

        private Brush OnLight
        {
            get
            {
                return FindResource("brSilverLight") as Brush;
            }
        }

        private Brush OffLight
        {
            get
            {
                return FindResource("brLightNG") as Brush;
            }
        }

        private void DataReceive_ReadSignalPresenceEvent(string guid)
        {
        }

        private void btnControl_Click(object sender, RoutedEventArgs e)
        {
        }

        private DataRow Row
        {
            get
            {
                if (CSysMess.CurDev == null)
                {
                    return null;
                }
                // Takes the first row of the channel table for the control channel (index -1) on
                // the device's CAN name, so an empty table makes Rows[0] throw.
                return UCommon.ProjectChannels(DevHelper.EncodeChannel(DevChannelName.CONTROL, -1), CSysMess.CurDev.CANName).Rows[0];
            }
        }

        private DevMess Mess
        {
            get
            {
                if (CSysMess.CurDev == null)
                {
                    return null;
                }
                return CSysMess.CurDev.Dev.GetDevMess;
            }
        }

        public void SetState(DataRow dr, DevMess mess)
        {
        }

        internal void SetOffLine()
        {
        }

        private void InitRectangleMap()
        {
            // The keys are indexes written as strings, so lookups must use "0" to "3" and not
            // ints.
            _inRectangleMap = new Dictionary<string, Rectangle> { { "0", rectIn0 }, { "1", rectIn1 }, { "2", rectIn2 }, { "3", rectIn3 } };
            _outRectangleMap = new Dictionary<string, Rectangle> { { "0", rectOut0 }, { "1", rectOut1 }, { "2", rectOut2 }, { "3", rectOut3 } };
            _48VRectangleMap = new Dictionary<string, Rectangle> { { "0", rect48V0 }, { "1", rect48V1 }, { "2", rect48V2 }, { "3", rect48V3 } };
        }
    }
}
