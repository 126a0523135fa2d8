using System.Data;
using System.Windows;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form
{
    public partial class FrmALLimit
    {
        /// <summary>Set while the page shows values from code, so the controls' events are not taken as the user's.</summary>
        private bool lockControl;

        /// <summary>
        /// The limiter curve's four points, from the first channel's sliders: 0 the limit (up), 1
        /// the clip release, 2 the threshold and 3 the release (across), as chart_PointMoved takes
        /// them back.
        /// </summary>
        private ChartPointModel pointModel
        {
            get
            {
                ChartPointModel model = new ChartPointModel();
                model.Add(0, _alLimit0.SliderLimit.Value);
                model.Add(_alLimit0.SliderClipRelease.Value, 0);
                model.Add(_alLimit0.SliderThrd.Value, 0);
                model.Add(_alLimit0.SliderRelease.Value, 0);
                return model;
            }
        }

        /// <summary>Writes the channel's parameter ("&lt;channel&gt;_&lt;name&gt;") to the current device; true when the device keeps it.</summary>
        private bool CommandSender(string chan, string name, object value)
        {
            DevMess dm = CurMess;
            return dm != null && chan != null && dm.Write(chan + "_" + name, value);
        }

        /// <summary>
        /// Builds the page for the current device: the eight controls take its first eight outputs
        /// (a control without one is hidden), show their switches and values, and the chart its curve.
        /// </summary>
        public void Init()
        {
            lockControl = true;
            alLimitMap.Clear();
            ALLimitControl[] controls = { _alLimit0, _alLimit1, _alLimit2, _alLimit3, _alLimit4, _alLimit5, _alLimit6, _alLimit7 };
            for (int i = 0; i < controls.Length; i++)
            {
                DataRow row = CurMess?.DM.GetCurrentRow("Out", i);
                string chan = row?["Name"] as string;
                controls[i].Visibility = chan == null ? Visibility.Collapsed : Visibility.Visible;
                if (chan == null)
                    continue;
                controls[i].Channel = chan;
                alLimitMap[chan] = controls[i];
                controls[i].ResetButton();
                controls[i].ResetSmallComp();
            }
            lockControl = false;
            ResetLine();
        }
    }
}
