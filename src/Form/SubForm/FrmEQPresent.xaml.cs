/*
 * Manages saved EQ presets of one channel as numbered slots in a list. Save, Delete and Rename
 * write a preset file through SavePresent, put a Bgm0N=text label in the list and store it as a
 * Type 225 row in the presets database. Use queues the group entries matching the chosen slot,
 * raises LoadPresent and closes. On load the slot labels come from the presets database and Bgm is
 * refilled from them. While open, every DataReceive acknowledgement ends the shared wait, and a
 * FluxPhase one triggers AckTryCheckSource for the channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using System.Security.Cryptography;
using System.Data;
using System.Data.Odbc;
using System.Windows.Media;
using System.Windows.Controls;
using System.Timers;
using WpfApp.Control;
using Base.AppHelper;
using AppHelper;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmEQPresent.xaml 的交互逻辑
    /// </summary>
    public partial class FrmEQPresent : FrmWinBase
    {
        /// <summary>
        /// Channel key given to the constructor; it prefixes every queued key.
        /// </summary>
        string _channel;
        private string Channel
        {
            get { return _channel; }
        }
        /// <summary>
        /// First of the two brushes GetBrushMouseDown returns, open to binding since DataContext is
        /// this window.
        /// </summary>
        public Brush usingBrush
        {
            get
            {
                Brush b1, b2;
                mAudio.Fonts.GetBrushMouseDown(out b1, out b2);
                return b1;
            }
        }
        /// <summary>
        /// Raised by btnUse_Click with the window's Tag as sender; it is invoked directly, so a
        /// handler must be attached before Use is clicked.
        /// </summary>
        public event EventHandler LoadPresent;

        public FrmEQPresent(string channel)
        {
            InitializeComponent();
            _channel = channel;
            _tempDic = new Queue<object>();
            this.Loaded += new RoutedEventHandler(FrmWinBase_Loaded);
            this.Closed += new EventHandler(FrmEQPresent_Closed);
            // Subscribed here and removed in FrmEQPresent_Closed, so the handler runs only while
            // the window is open.
            DataReceive.Instance.RecAckEvents += new RecAckEventsHandler(DataReceive_RecAckEvents);
        }

        private void FrmEQPresent_Closed(object sender, EventArgs e)
        {
            DataReceive.Instance.RecAckEvents -= DataReceive_RecAckEvents;
            ThreadTimer.Instantce.DoWaitTimeEnd();
        }

        /// <summary>
        /// Any acknowledgement ends the wait; a FluxPhase one then sends AckTryCheckSource for
        /// Channel with 0xFF on the SetParams page.
        /// </summary>
        private void DataReceive_RecAckEvents(string key, uint err)
        {
            ThreadTimer.Instantce.DoWaitTimeEnd();

            DataBufferStrut dbs = DataParase.GetDataBufferStrut(key);
            if (dbs.Cmd1 == FunctionKey.CmdCode && dbs.Cmd2 == CmdCode.FluxPhase)
            {
                uint uaddr = (uint)DevMess.GetCurInfo().Address;
                if (DevMess.GetCurInfo().GetDevGrade() == (int)DevGrade.TiPro)
                    uaddr = (uint)DevMess.GetCurInfo().Address1;
                DataReceive.Instance.AckTryCheckSource(DevOperate.Page.SetParams, 0xFF, Channel, 0);
            }
        }

        /// <summary>
        /// Saves the selected slot, or a new slot after the last one if none is selected. BgmCount
        /// grows to cover it, so saving slot 2 with a count of 1 makes the count 3.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            int idx = lstBox.SelectedIndex;
            if (idx < 0)
                idx = lstBox.Items.Count;
            Bgm.BgmCount = Bgm.BgmCount > idx ? Bgm.BgmCount : idx + 1;
            string sdir = SaveParamsDir;
            if (!Directory.Exists(sdir))
                Directory.CreateDirectory(sdir);
            // The slot file is bgm0N.sqlite with N = idx + 1 under SaveParamsDir, so slot 0 saves
            // bgm01.sqlite and returns Bgm01.Bgm01, giving the label Bgm01=Bgm01.Bgm01.
            string text = SavePresent(idx, "Bgm0" + (idx + 1), false, sdir + Path.DirectorySeparatorChar + "bgm0" + (idx + 1) + ".sqlite");

            string stxt = "Bgm0" + (idx + 1) + "=" + text;
            // With no selection a new item is appended, matching idx = Items.Count above.
            if (lstBox.SelectedItem == null)
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = stxt;
                lstBox.Items.Add(item);
            }
            else
            {
                (lstBox.Items[lstBox.SelectedIndex] as ListBoxItem).Content = stxt;
            }

            string cf = PresetsDbPath;
            DBHelper.CreateDB(cf);
            
            // The slot's row is keyed by Type 225 and Channel 9 + idx (16 - 7 + idx), so slot 0 is
            // Channel 9; a missing row is added, and Rows[0] is the one written.
            DataTable dt = SqliteHelper<DataTable>.Open(cf).Select(@"ms_config", "Type", 225, "Channel", 16 - 7 + idx);
            if (dt.Rows.Count == 0)
            {
                DataRow dr = dt.NewRow();
                dr["Type"] = 225;
                dr["Channel"] = 16 - 7 + idx;
                dt.Rows.Add(dr);
            }
            dt.Rows[0]["Parameter"] = text;
            dt.Rows[0]["Comment"] = stxt;
            try
            {
                SqliteHelper<DataTable>.Open(cf).Update(dt, dt.Columns["Type"], dt.Columns["Channel"]);
                // After a successful update, the cover images under the program's bin/images/cover
                // folder are copied into a cover folder beside the saved slots, if that source
                // folder exists.
                string srcDir = System.Windows.Forms.Application.StartupPath + Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar + "images" + Path.DirectorySeparatorChar + "cover";
                string desDir = sdir + Path.DirectorySeparatorChar + "cover";
                if (Directory.Exists(srcDir))
                    FileHelper.CopyAllDir(srcDir, desDir);
                mAudio.InvokeEvent(this, mAudio.LogEvents.Save);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        Queue<object> _tempDic;
        /// <summary>
        /// Writes one slot's preset and returns its label text Bgm0N.name. A save queues the key
        /// Channel + 0 + N as one hex digit (channel A, slot 0 gives A01) and writes the channel's
        /// EQ into the preset file; a rename moves the selected preset file to the new name
        /// instead. The cover copy and list selection are queued on the window's thread and run
        /// after this returns.
        /// </summary>
        private string SavePresent(int idx, string text, bool isRename, string savePath)
        {
            if (!isRename)
                _tempDic.Enqueue(this.Channel + "0" + (idx + 1).ToString("X1"));
            FileInfo fi = new FileInfo(PresetPath(text));
            string cf = PresetsDbPath;
            DBHelper.CreateDB(cf);
            // A rename moves the slot's preset to its new name; otherwise the device's EQ of the channel is kept there.
            if (isRename)
            {
                if (SelectedPresetPath != null && File.Exists(SelectedPresetPath))
                    File.Move(SelectedPresetPath, fi.FullName, true);
            }
            else
                OdbcBase.Instance.UpdateToDB(fi.FullName, Channel);
            text = "Bgm0" + (idx + 1) + "." + text;
            this.BeginInvoke(new System.Windows.Threading.DispatcherOperationCallback(delegate
            {
                string sip = "";
                // The cover name is the part after the first dot, lowercased, with pa mapped to
                // Multi and ad-tl120 to 120T, so Bgm01.PA looks for multi.bmp first.
                switch (text.Substring(text.IndexOf('.') + 1).ToLower())
                {
                    case "pa":
                        sip = "Multi";
                        break;
                    case "ad-tl120":
                        sip = "120T";
                        break;
                    default:
                        sip = text.Substring(text.IndexOf('.') + 1).ToLower();
                        break;
                }
                string sdir = fi.DirectoryName + Path.DirectorySeparatorChar + "cover";
                string spath;
                if (Directory.Exists(sdir))
                {
                    var files = Directory.GetFiles(sdir);
                    string fname = sip.ToLower() + ".bmp";
                    spath = Array.Find(files, n => new System.IO.FileInfo(n).Name == fname) as string;
                    // With no exact match, any file whose name starts with the cover name as
                    // written (such as Multi) is taken.
                    if (spath == null) spath = Array.Find(files, n => System.IO.Path.GetFileName(n).StartsWith(sip)) as string;
                    if (spath != null)
                    {
                        try
                        {
                            var fi2 = new System.IO.FileInfo(spath);
                            // The cover is copied beside the slot file under its own extension:
                            // bgm01.sqlite with a .bmp cover gives bgm01.bmp, overwriting any
                            // earlier one.
                            fi2.CopyTo(savePath.Replace(Path.GetFileName(savePath), Path.ChangeExtension(Path.GetFileName(savePath), fi2.Extension)), true);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
                lstBox.SelectedIndex = idx;

                return null;
            }), null);
            return text;
        }

        /// <summary>
        /// Empties the selected slot: a preset named Blank is written, the list label and the
        /// database Comment become empty, and Parameter keeps the Bgm0N.Blank text; BgmCount is
        /// left as it was.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            string sdir = SaveParamsDir;
            if (!Directory.Exists(sdir))
                Directory.CreateDirectory(sdir);
            string text = SavePresent(lstBox.SelectedIndex, "Blank", false, sdir + Path.DirectorySeparatorChar + "bgm0" + (lstBox.SelectedIndex + 1) + ".sqlite");

            string stxt = "";
            if (lstBox.SelectedItem == null)
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = stxt;
                lstBox.Items.Add(item);
            }
            else
            {
                (lstBox.Items[lstBox.SelectedIndex] as ListBoxItem).Content = stxt;
            }

            string cf = PresetsDbPath;
            DBHelper.CreateDB(cf);

            DataTable dt = SqliteHelper<DataTable>.Open(cf).Select(@"ms_config", "Type", 225, "Channel", 16 - 7 + lstBox.SelectedIndex);
            if (dt.Rows.Count == 0)
            {
                DataRow dr = dt.NewRow();
                dr["Type"] = 225;
                dr["Channel"] = 16 - 7 + lstBox.SelectedIndex;
                dt.Rows.Add(dr);
            }
            dt.Rows[0]["Parameter"] = text;
            dt.Rows[0]["Comment"] = stxt;
            try
            {
                SqliteHelper<DataTable>.Open(cf).Update(dt, dt.Columns["Type"], dt.Columns["Channel"]);
                mAudio.InvokeEvent(this, mAudio.LogEvents.Delete);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnUse_Click(object sender, RoutedEventArgs e)
        {
            if (lstBox.SelectedItem == null)
                return;
            // Each comma part of the chosen label that is at least six characters long selects the
            // Present_Group rows whose sour_address is BGM plus its first six characters
            // (Bgm01=... gives BGMBgm01=), and each row's selt_number is queued after Channel.
            DataTable dt = OdbcBase.Instance.Select(@"@All.mdb.Present_Group", null, null, null);
            foreach (string s in (lstBox.SelectedItem as ListBoxItem).Content.ToString().Split(','))
            {
                if (s.Length >= 6)
                {
                    foreach (DataRow dr in dt.Select("sour_address = 'BGM" + s.Substring(0, 6) + "'"))
                    {
                        _tempDic.Enqueue(Channel + dr["selt_number"]);
                    }
                }
            }
            mAudio.InvokeEvent(this, mAudio.LogEvents.Version);

            // The current-window holder is set before LoadPresent runs, then the window closes.
            If.Instance.FrmCurr = this;
            LoadPresent(this.Tag, null);
            this.Close();
        }

        private void btnRename_Click(object sender, RoutedEventArgs e)
        {
            FrmInputText frm = new FrmInputText();
            frm.SetInit(this.FindResource("UC21_InputNewName").ToString());              //加载窗体前初始化
            frm.Owner = this;
            // This window hides while the modal name dialog is open and is shown again at the end,
            // whatever the answer.
            this.Hide();
            frm.ShowDialog();                                   //加载窗体
            frm.Focus();                                        //窗体取得焦点
            if (frm.DialogResult == true)
            {
                string siList = lstBox.SelectedItem == null ? "" : (lstBox.SelectedItem as ListBoxItem).Content.ToString();
                // The slot takes the new name; entries shorter than 7 characters (an empty slot)
                // are not renamed.
                if (siList.Length >= 7)
                {
                    string sdir = SaveParamsDir;

                    DevMess dm = DevMess.GetCurInfo();
                    
                    // Rename passes isRename true, so the preset file is moved to the new name
                    // instead of being rewritten, and no key is queued.
                    string text = SavePresent(lstBox.SelectedIndex, frm.txtInput.Text, true, sdir + Path.DirectorySeparatorChar + "bgm0" + (lstBox.SelectedIndex + 1) + ".sqlite");
                    string stxt = "Bgm0" + (lstBox.SelectedIndex + 1) + "=" + text;
                    if (lstBox.SelectedItem == null)
                    {
                        ListBoxItem item = new ListBoxItem();
                        item.Content = stxt;
                        lstBox.Items.Add(item);
                    }
                    else
                    {
                        (lstBox.Items[lstBox.SelectedIndex] as ListBoxItem).Content = stxt;
                    }

                    string cf = PresetsDbPath;
                    DBHelper.CreateDB(cf);

                    DataTable dt = SqliteHelper<DataTable>.Open(cf).Select(@"ms_config", "Type", 225, "Channel", 16 - 7 + lstBox.SelectedIndex);
                    if (dt.Rows.Count == 0)
                    {
                        DataRow dr = dt.NewRow();
                        dr["Type"] = 225;
                        dr["Channel"] = 16 - 7 + lstBox.SelectedIndex;
                        dt.Rows.Add(dr);
                    }
                    dt.Rows[0]["Parameter"] = text;
                    dt.Rows[0]["Comment"] = stxt;
                    try
                    {
                        SqliteHelper<DataTable>.Open(cf).Update(dt, dt.Columns["Type"], dt.Columns["Channel"]);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    mAudio.InvokeEvent(this, mAudio.LogEvents.Version);
                }
            }
            this.Show();
        }

        /// <summary>
        /// Reads the slot labels from the presets database into the list, or shows a message if
        /// that fails. BgmCount is then rebuilt from list items 6 to 9 containing '=': each adds
        /// the text after '=' in its first comma part, so Bgm01=Bgm01.Rock,x adds Bgm01.Rock.
        /// </summary>
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;

            DevMess dm = DevMess.GetCurInfo();
            string cf = PresetsDbPath;
            DBHelper.CreateDB(cf);
            if (File.Exists(cf))
            {
                try
                {
                    DataTable dt = PresetSlots.Read(cf);
                    lstBox.ItemFromColumn(dt, "Comment");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this.FindResource("UC21_NotOpenConfig").ToString(), mAudio.Fonts.TipHead);
                }
            }

            If.Instance.FrmCurr = frm;
            Bgm.BgmCount = 0;
            ListBoxItem bit;
            for (int i = 6; i < 10 && i < lstBox.Items.Count; i++)
            {
                bit = lstBox.Items[i] as ListBoxItem;
                if (bit == null)
                    continue;
                if (bit.Content.ToString().IndexOf('=') < 0)
                    continue;
                Bgm.Add(dm.name, bit.Content.ToString().Split(',')[0].Split('=')[1]);
                Bgm.BgmCount++;
            }
        }
    }
}
