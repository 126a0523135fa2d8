/*
 * Drives the AFC page for one input channel. A change of input channel recolours and relabels the
 * grid. ResetButton then finds the device's parameter definition for that channel, refreshes the
 * AFC control's clip and reads the channel's ATT bit into it, before ResetSign runs. A device
 * change reads the PCM_AFC_UPDATE note. For each comma-separated entry whose flag is set, it calls
 * ResetButton again when this page's channel lies in the pairs that entry covers. Both paths reach
 * the device data through the MessViewer attached to the Owner window, so Owner must be set first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;
using System.Data;
using DevOperate;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmAFC.xaml 的交互逻辑
    /// </summary>
    public partial class FrmAFC : FrmBase
    {
        public MyGrid myGrid => _myGrid;

        public WpfApp.Control.AFCControl afc => _afc;
        public FrmAFC()
        {
            InitializeComponent();
            Loaded += FrmAFC_Loaded;
        }
        protected override void OnOutChannelChanged()
        {
            base.OnOutChannelChanged();
        }
        protected override void OnInChannelChanged()
        {
            // Shows the channel 1-based, so InChannel 0 gives "1"; BackBrushes must hold an entry
            // for every channel this page can show.
            myGrid.Kind = ""+(InChannel+1);
            myGrid.Background = Set.Instance.BackBrushes[InChannel];
            MessViewer mess = (MessViewer)Owner.GetValue(FrmBase.MessProperty);
            ResetButton(mess);
        }
        /// <summary>
        /// Returns early, before ResetSign, when no definition or no first Define is found, so the
        /// sign is then left as it was.
        /// </summary>
        private void ResetButton(DevMess mess)
        {
            {
                int ch = InChannel;
                int idx = Set.IndexOfClass(mess.PGuid);
                string sn = Set.DevList[idx].Option;
                // Find with a predicate that always returns true takes the first definition, or
                // null when the list is empty; the HP8401 branches below replace it.
                ParamsDefine define = FrmBase.devSpecs[sn].paramsDefine.Find((d) => { return true; });
                // Channel choice for HP8401, 0-based: 4 and 6 take the AFC_5_6 set, 7 takes
                // AFC_78, and any other channel above 3 (5, or 8 and above) takes AFC_1-4;
                // channels 0 to 3 keep the first definition.
                if(sn == "HP8401" && (ch==4|| ch==6))
                {
                    define = FrmBase.devSpecs[sn].paramsDefine.Find((d) => { return d.defines.Exists(
                        (df) => { return df.dType.Equals("enum") && df.Value.Equals("AFC_5_6"); }); });
                }
                else if (sn == "HP8401" && (ch == 7))
                {
                    define = FrmBase.devSpecs[sn].paramsDefine.Find((d) => { return d.defines.Exists(
                        (df) => { return df.dType.Equals("enum") && df.Value.Equals("AFC_78"); }); });
                }
                else if(sn == "HP8401" && ch > 3)
                {
                    define = FrmBase.devSpecs[sn].paramsDefine.Find((d) => { return d.defines.Exists(
                        (df) => { return df.dType.Equals("enum") && df.Value.Equals("AFC_1-4"); }); });

                }
                if (define == null)
                    return;
                Define defLimit = define.defines.Find((d) => { return true; });
                if (defLimit == null)
                    return;

                afc.UpdateClip();

                // The key uses the 1-based channel: ch 2 reads "<ValueCode>.[3].ATT", and the mask
                // on the next line is then 1<<2 = 4.
                byte attVal = mess.ReadUByte(afc.ValueCode+".["+(ch+1)+"].ATT");
                byte abyp = ((byte)(1<<ch));
                // atbyp is this channel's bit (1<<ch) of the ATT value the device holds.
                bool attObyp = (attVal & abyp) != 0;
                afc.atbyp = attObyp;
            }

            ResetSign(mess);
        }
        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess)
        {
            ResetHosted();
            System.Windows.Window owner = Owner;
            //判断标志位指向哪一个参数组
            //guid 产生事件的设备 guid
            //根据窗口名和窗口通道索引选择设备

            MessViewer mess1 = (MessViewer)owner.GetValue(FrmBase.MessProperty);
            // An empty note skips the whole update; otherwise each comma-separated entry is
            // handled on its own.
            string pcmUpdate=mess1.ReadNote("PCM_AFC_UPDATE");
            int groups;
            if(pcmUpdate.Length > 0)
            {
                string[] str=pcmUpdate.Split(new char[] { ',' });
                for (int i = 0; i < str.Length; i++)
                {
                    // The entry's last character must be a digit, or int.Parse throws; it names
                    // the DAW_CHIP_GROUP_<n> column that holds how many channel pairs the entry
                    // spans.
                    int index = int.Parse(str[i].Substring(str[i].Length - 1, 1));
                    // A column value that is not an integer skips the entry, including the
                    // StrValue append below.
                    if (int.TryParse(dr["DAW_CHIP_GROUP_" + index].ToString(),out groups)==false)
                        continue;
                    //整理发送数据int16用spi无法解读，目前PcmInfo执行后清空传入的数据，通知其它模块需要读取时，不会立即收到数据
                    mess1.WriteString("StrValue",mess1.ReadString("StrValue")+ ",0");
                    for (int j = 0; j < groups; j++)
                    {
                        // Entry i with group j covers pair i+j, that is channels 2(i+j) and
                        // 2(i+j)+1; with i 1 and j 0 that is channels 2 and 3. The flag is
                        // character 7 of the entry, so the entry must hold at least eight
                        // characters.
                        int correspond = i + j;
                        //通道值只有8个，但用FLag[7]置位，查找后结果会多1
                        if (str[i][7] == '1')
                        {
                            if ((InChannel >= (correspond * 2)) && (InChannel <= (correspond * 2 + 1)))
                            {
                                // Can run more than once in one call when several entries cover
                                // this channel.
                                ResetButton(mess1);
                            }
                        }
                    }
                }
            }

        }
    }
}
