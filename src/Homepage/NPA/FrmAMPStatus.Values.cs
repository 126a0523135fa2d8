using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media;
using WpfApp.Control;

namespace WpfApp.Homepage.NPA
{
    /// <summary>The amplifier status page's readings, bounds and lights, from the current amplifier (cAMP).</summary>
    public partial class FrmAMPStatus
    {
        /// <summary>The impedance reads still waiting for their reply, as the other limit maps.</summary>
        private Dictionary<string, double> impeLimitMap = new Dictionary<string, double>();

        /// <summary>Set while a read batch of their kind goes on; its last reply then rebuilds the boxes.</summary>
        private bool powerResetWorking, voltageResetWorking, currentResetWorking, resistanceResetWorking;

        /// <summary>Set while a refresh of the page (dm_DataGet) waits to run.</summary>
        private int refreshPending;

        /// <summary>The power of a box's (or device key's) channel, W.</summary>
        private double GetPower(string key)
        {
            return cAMP.WholeInstance.GetPower(key);
        }

        private double GetVoltage(string key)
        {
            return cAMP.WholeInstance.GetVoltage(key);
        }

        private double GetCurrent(string key)
        {
            return cAMP.WholeInstance.GetCurrent(key);
        }

        private double GetImpedance(string key)
        {
            return cAMP.WholeInstance.GetImpedance(key);
        }

        /// <summary>The unit of what a box (or device key) shows: W, uA, V or Ω.</summary>
        private string Unit(string key)
        {
            switch (AmpKeys.QuantityOf(key))
            {
                case AmpKeys.Power:
                    return "W";
                case AmpKeys.Current:
                    return "uA";
                case AmpKeys.Voltage:
                    return "V";
                default:
                    return "Ω";
            }
        }

        /// <summary>
        /// Bounds the voltage box of key's channel: for a power key, by the voltage that power
        /// makes in the channel's load, √(P·R) (d 0 takes the power the device reports; no bound
        /// while the load is unknown); for a voltage key, by d where d is higher than the bound.
        /// </summary>
        private void ResetVMAX(string key, double d)
        {
            OnView(() =>
            {
                NumberTextBox box;
                if (!UMap.TryGetValue(AmpKeys.BoxKey(key, AmpKeys.Voltage), out box))
                    return;
                if (AmpKeys.QuantityOf(key) == AmpKeys.Voltage)
                {
                    if (d > box.MaxValue)
                        box.MaxValue = d;
                    return;
                }
                double r = GetImpedance(key);
                if (r > 0)
                    SetBound(box, mv: box.MinValue, max: Math.Sqrt((d != 0 ? d : GetPower(key)) * r));
            });
        }

        /// <summary>Raises the current box's bound of key's channel to d where d is higher.</summary>
        private void ResetIMAX(string key, double d)
        {
            OnView(() =>
            {
                NumberTextBox box;
                if (IMap.TryGetValue(AmpKeys.BoxKey(key, AmpKeys.Current), out box) && d > box.MaxValue)
                    box.MaxValue = d;
            });
        }

        /// <summary>Bounds the voltage box of key's channel to mv … v, the voltage derived for its load res.</summary>
        private void VMAX(string key, double v, double mv, double res)
        {
            OnView(() =>
            {
                NumberTextBox box;
                if (UMap.TryGetValue(AmpKeys.BoxKey(key, AmpKeys.Voltage), out box))
                    SetBound(box, mv, Math.Max(v, mv));
            });
        }

        /// <summary>Bounds a box to mv … max, bringing a value above max down to it.</summary>
        private static void SetBound(NumberTextBox box, double mv, double max)
        {
            box.MinValue = mv;
            box.MaxValue = max;
            if (box.GetValue() > max)
                box.SetText(max.ToString("0.000"));
        }

        /// <summary>Turns the light of ch red for a fault, else green.</summary>
        private void SetStatus(string ch, bool fault)
        {
            OnView(() =>
            {
                StatusLight light;
                if (LightMap.TryGetValue(ch, out light))
                    light.Light = fault ? Colors.Red : Colors.Lime;
            });
        }

        /// <summary>
        /// A watched parameter of the amplifier changed (key): the page shows the amplifier again,
        /// once for the changes that come in before it gets to it.
        /// </summary>
        private void dm_DataGet(string key)
        {
            if (Interlocked.Exchange(ref refreshPending, 1) == 1)
                return;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Interlocked.Exchange(ref refreshPending, 0);
                ResetTemperature();
                UpdateTextBox();
                ResetTextBoxLimit();
                ResetProtectStatus();
                ResetLimitEnabled();
                ResetOutModeButton();
                ResetWorkMode();
                ResetHighR();
            }));
        }

        /// <summary>Shows in each work-mode box the mode its channel has on the device.</summary>
        private void ResetWorkMode()
        {
            foreach (MyComboBox omg in OmgMap.Values)
                omg.SelectedIndex = (int)cAMP.WholeInstance.GetWorkMode((Channel)omg.Tag);
        }

        private void OnView(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.Invoke(action);
        }
    }
}
