/*
 * Shows the device's channels with lock marks and the preset files in a per-theme preset folder,
 * and lets the user apply, reset, copy, rename, delete, lock, export and import presets. On load,
 * the channel list is filled from DevEqWindow.EqLocks and DevOpr.ChannelParamsDefineCollections.
 * On load, the preset list is filled from the files whose extension is ext, which comes from the
 * static ExtansionMap filled once per device ID. Applying sends the chosen file's Events element
 * through DevOprMain.WriteCmdBuffer, and its callback rereads the channel parameters and closes
 * with true. Copy, rename and delete rebuild the preset list from disk and clear both selections,
 * so the SelectionChanged handlers reset the buttons.
 */
using AppHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using AppControl;
using DevOperate;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;
using AppControl.Device;
using System.Text.RegularExpressions;
using WpfApp.Form.MainForm;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmChannelPreset.xaml 的交互逻辑
    /// </summary>
    public partial class FrmChannelPreset : FrmWinBase
    {
        /// <summary>
        /// 频道参数预设表（机器：预设名：各频道参数列表 MODEL|PresetName, chan0Pamara,chan1Pamara,...)
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> DevChanPreset = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// 当前机器的频道预设参数文件扩展名
        /// </summary>
        private string ext;
        /// <summary>
        /// 每种机器的参数扩展名（机器类型：扩展名）
        /// </summary>
        public static Dictionary<uint, string> ExtansionMap = new Dictionary<uint, string>();
        /// <summary>
        /// 每种机器的共享参数（机器类型：共享参数的一部分ChanParamBlockReset）
        /// </summary>
        public static Dictionary<uint, string> ChnParamSharedMap = new Dictionary<uint, string>();
        /// <summary>
        /// 预设存放的文件夹路径
        /// </summary>
        private string presetDir;
        /// <summary>
        /// 频道预设参数窗口
        /// </summary>
        public FrmChannelPreset()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the window in a fixed order: title, lock buttons, channel list, then preset folder
        /// and preset list. The preset list is filtered by ext, which is known only after the
        /// static maps are checked, so the folder scan has to stay after that block. DevRow must
        /// hold DisplayName, ID, ExpThemeFile, Thm and ModelName, or the casts here and in the
        /// other handlers fail.
        /// </summary>
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            //机器名称
            this.Title = (string)DevRow["DisplayName"];

            //是否锁定
            var EqLocks = DevEqWindow.EqLocks;
            // If any channel lock is open, Lock is shown selected and Unlock is hidden, so one
            // press locks them all. If every lock is closed, or EqLocks is empty, both buttons
            // keep the state they have from the markup.
            foreach (string tag in EqLocks.Keys)
            {
                if(!EqLocks[tag].LockState)
                {
                    btnLock.IsSelected = true;
                    btnUnLock.Visibility = Visibility.Collapsed;
                    break;
                }
            }

            /* 频道 */
            lstChanelBox.Items.Clear();
            // There is one row per channel key of this device ID. A row's index equals its key's
            // index in this dictionary, and btnLock_Click and btnUnLock_Click use that index to
            // find the row for a lock tag. Every key must also be a key of EqLocks, or the lookup
            // below throws KeyNotFoundException.
            var tag0 = DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]];
            foreach (var itm in tag0.Keys)
            {
                bool isLo = EqLocks[itm].LockState;
                ListBoxItem li = new ListBoxItem();
                li.Selected += delegate
                {//点击item，反选
                    li.IsSelected = false;
                };
                li.MouseDoubleClick += delegate(object s, System.Windows.Input.MouseButtonEventArgs d)
                {//双击菜单不消失
                    d.Handled = true;
                };
                // The lock mark is a '<' rotated 180 degrees about its centre, so it points the
                // other way. It is visible only when the channel is locked. The other handlers
                // find it with FindChildObject<TextBlock>(null, 2, 0) and toggle its Visibility,
                // so changing this row layout affects them.
                var tb = WpfApp.Control.ControlExtend.TextBlock("<", 16, Style.Striking, new Thickness(-8, 0, 8, 0));
                tb.Visibility = isLo ? Visibility.Visible : Visibility.Collapsed;
                tb.RenderTransformOrigin = new Point(0.5, 0.5);
                RotateTransform rtf = new RotateTransform(180);
                tb.RenderTransform = rtf;
                var grdChan = new Grid();
                grdChan.VerticalAlignment = VerticalAlignment.Center;
                // The star column takes the channel name and the auto column fits the mark, so the
                // mark stays at the right edge of the row.
                grdChan.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                grdChan.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                // The channel key itself is the resource key for the text shown.
                grdChan.Children.Add(WpfApp.Control.ControlExtend.TextBlock((string)GetResourceStr(itm), 16));
                grdChan.Children.Add(tb);
                Grid.SetColumn(tb, 1);

                li.Content = grdChan;
                lstChanelBox.Items.Add(li);
            }

            /* 预设 */
            presetDir = PathExt.joinPath(PathExt.appDir, (string)DevRow["ExpThemeFile"], ((uint[])DevRow["Thm"])[0]);
            // The preset folder is per theme, under the first entry of "Thm". It is created on
            // first use, with the presets shipped in the device's scene folder, so that GetFiles
            // below does not fail and the list has them.
            if (!Directory.Exists(presetDir))
            {
                Directory.CreateDirectory(presetDir);
                // The copy searches all subfolders and writes into one flat folder, overwriting,
                // so files with the same name in different subfolders overwrite each other and the
                // last one copied wins.
                foreach (string file in Directory.GetFiles(PathExt.joinPath(PathExt.scnInfoDir, DevRow["ExpThemeFile"] as string), "*.pcs", SearchOption.AllDirectories))
                    File.Copy(file, PathExt.joinPath(presetDir, Path.GetFileName(file)), true);
            }
            // ExtansionMap and ChnParamSharedMap are static and keyed by device ID, so the scan
            // runs once per ID per process. The first .scb file found gives the ID's entry.
            if (!FrmChannelPreset.ExtansionMap.ContainsKey((uint)DevRow["ID"]))
            {
                foreach (string subPath in Directory.GetDirectories(PathExt.joinPath(PathExt.scnInfoDir, DevRow["ExpThemeFile"] as string)))
                {
                    DirectoryInfo dir = new DirectoryInfo(subPath);
                    foreach (string file in Directory.GetFiles(subPath))
                    {
                        FileInfo info = new FileInfo(file);
                        if (info.Extension != ".scb") continue;
                        ext = ".pcs";
                        // Example: subfolder 'A' holding 'B.scb' gives the shared entry 'A\B'.
                        // btnReset_Click appends the extension to it, and btnOK_Click puts it into
                        // the SharedFile element.
                        ChnParamSharedMap.TryAdd((uint)DevRow["ID"], dir.Name + "\\" + info.Name.Replace(info.Extension, ""));
                        FrmChannelPreset.ExtansionMap.TryAdd((uint)DevRow["ID"], ext);
                    }
                }
            }
            // If no .scb file was ever found for this ID, TryGetValue leaves ext null. Then no
            // file extension equals it and the preset list stays empty.
            FrmChannelPreset.ExtansionMap.TryGetValue((uint)DevRow["ID"], out ext);

            // Only top-level files whose extension equals ext exactly, with an ordinal comparison,
            // are listed. The row text is the file name without that extension, and the other
            // handlers rebuild the path as presetDir + text + ext.
            var files = Directory.GetFiles(presetDir);
            foreach (var itm in files)
            {
                FileInfo info = new FileInfo(itm);
                if (info.Extension != ext) continue;
            

                ListBoxItem li = new ListBoxItem();
                li.Content = info.Name.Replace(info.Extension, "");
                li.Selected += delegate
                {//点击item，反选
                    li.IsSelected = false;
                };
                li.MouseDoubleClick += delegate(object s, System.Windows.Input.MouseButtonEventArgs d)
                {//双击菜单不消失
                    d.Handled = true;
                    // A double-click applies the preset directly, but only while OK is enabled.
                    // btnOK_Click still asks for confirmation first.
                    if(btnOK.IsEnabled)
                    {//直接写回机器
                        btnOK_Click(new object(), new RoutedEventArgs());
                    }
                };
                lstPresetBox.Items.Add(li);
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog. OnClosed then sees false and restores the
            // lock buttons.
            this.DialogResult = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            // 恢复锁定
            if (this.DialogResult == false)
            {
                // Runs only when DialogResult is false. If every channel lock is closed at that
                // point, Unlock is shown unselected and Lock is marked selected.
                if (this.GetChannelIsLock(null))
                {
                    btnUnLock.IsSelected = false;
                    btnUnLock.Visibility = Visibility.Visible;
                    btnLock.IsSelected = true;
                }
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// 确定频道是否锁定
        /// </summary>
        /// <param name="chan">频道，null代表全部</param>
        /// <returns></returns>
        private bool GetChannelIsLock(string chan)
        {
            // The result starts true and turns false at the first open lock, so an empty EqLocks
            // counts as all locked.
            bool allChanIsLocked = true;
            var EqLocks = DevEqWindow.EqLocks;
            foreach (var tag in EqLocks)
            {
                if(!EqLocks[tag.Key].LockState)
                {
                    allChanIsLocked = false;
                    break;
                }
            }
            return allChanIsLocked;
        }

        /// <summary>
        /// 应用
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent unless a preset is selected and the prompt returns OK.
            if (lstPresetBox.SelectedIndex == -1) return;
            //提示是否写机器
            if (PromptPopup.ShowFrmInfoPopup((string)GetResourceStr("NEWPARAMTIP"), (string)GetResourceStr("HINT"), (int)DialogButton.OKCancel) != (int)DialogResult2.OK) return;

            XmlAttribute attr;
            XmlElement ele;
            XmlElement chan;
            XmlSerializer serializer;

            var cpd = DevOprMain.CurChnParamDefine;
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("WholeParamBlock");
            attr = doc.CreateAttribute("NAME");
            attr.Value = DevRow["ModelName"] as string;
            root.Attributes.Append(attr);
            doc.AppendChild(root);
            serializer = new XmlSerializer(typeof(DataChunk));
            foreach (var itm in cpd)
            {
                chan = doc.CreateElement("params");
                chan.SetAttribute("SECTION", itm.Key.ToString());
                ele = doc.CreateElement("SharedFile");
                ele.InnerText = FrmChannelPreset.ChnParamSharedMap[(uint)DevRow["ID"]];
                chan.AppendChild(ele);
                ele = doc.CreateElement("Events");
                foreach (var evt in itm.Value)
                {
                    var chk = DevOprMain.ConstructDataChunk(evt.Value, true);
                    StringWriter writer = new StringWriter();
                    serializer.Serialize(writer, chk);
                    chan.AppendChild(doc.ImportNode(StrXmlToXmlEle(writer.ToString()), true));
                }
                ele.AppendChild(chan);
                root.AppendChild(ele);
            }
            XmlElement Events;
            // The chosen preset's file is sent.
            string fileContent = GetChannelFile(PathExt.joinPath(presetDir, (lstPresetBox.SelectedItem as ListBoxItem).Content + ext));
            // The text is cut at the first Events tag, and the Events element from there on is
            // parsed and sent. If no Events tag exists, a transport error is shown and nothing is
            // written.
            int index = fileContent.IndexOf("<Events");
            if(index != -1)
            {
                Events = StrXmlToXmlEle(fileContent.Remove(0, index));
            }
            else
            {
                DevOprMain.ShowMsgHaveHandled((string)GetResourceStr("TRANSPORT_ERR"));
                return;
            }
            // Events.OuterXml is the text written with ReceipChannelPresetParams. The callback
            // finds this device's tab in the main window, rereads the channel parameters by the
            // tab's header text and closes the dialog with true.
            DevOprMain.WriteCmdBuffer(DataReadWrite.ReceipChannelPresetParams, 0, Events.OuterXml, false, delegate
            {
                FrmMain windowMain = PromptMsg.GetFrmMain();
                TabItem tab = windowMain.GetTabItemOfDevice(DevOpr);//当前pitab
                DevOprMain.ReadChannelParam(tab.Header.ToString());
                this.DialogResult = true;
            }, null, remind:false);
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            //取出被选定的那个文件
            if (lstPresetBox.SelectedIndex == -1) return;
            // The selected preset's path is presetDir + row text + ext. The copy to
            // DevOpr.AppDataPresetDir keeps the same file name, and it is passed as the delegate
            // of the 'exportChanlPresetParam' counter's OnEvent.
            string chanFile = (string)(lstPresetBox.SelectedItem as ListBoxItem).Content;
            string filePath = PathExt.joinPath(presetDir, chanFile + ext);
            bool succ = KeyCountHelper.KeyCounters["exportChanlPresetParam"].OnEvent(null, delegate
            {
                PathOprHelper.copyFile(filePath, PathExt.joinPath(DevOpr.AppDataPresetDir, PathExt.getFileName(filePath)), true, true);
            });
        }

        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            //取出被选定的那个文件
            if (lstPresetBox.SelectedIndex == -1) return;
            string chanFile = (string)(lstPresetBox.SelectedItem as ListBoxItem).Content;
            // The target is the selected row's path, so only a file whose name is already listed
            // can be brought back.
            string filePath = PathExt.joinPath(presetDir, chanFile + ext);
            bool succ = KeyCountHelper.KeyCounters["importChanlPresetParam"].OnEvent(null, delegate
            {
                // The preset's copy in the user's folder (where Export puts it) is brought back.
                PathOprHelper.copyFile(PathExt.joinPath(DevOpr.AppDataPresetDir, PathExt.getFileName(filePath)), filePath, true, true);
            });
        }

        /// <summary>
        /// 预设选择改变了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstPresetBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the preset selection is cleared, every button that acts on one preset is
            // disabled. This handler enables none of them.
            if (lstPresetBox.SelectedIndex == -1)
                btnLockPreset.IsEnabled = btnUnLockPreset.IsEnabled = btnDeletePreset.IsEnabled = btnPresetName.IsEnabled = btnExport.IsEnabled = false;
        }

        /// <summary>
        /// 锁定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLock_Click(object sender, RoutedEventArgs e)
        {
            // Each open lock is closed, its popup is refreshed with ShowLockPopup and its row's
            // mark is shown. The row is found by the tag's index among the device's channel keys,
            // so every EqLocks tag must be one of those keys.
            var EqLocks = DevEqWindow.EqLocks;
            foreach (string tag in EqLocks.Keys)
            {
                if(!EqLocks[tag].LockState)
                {
                    EqLocks[tag].LockState = true;
                    EqLocks[tag].ShowLockPopup("", -1, false);
                    (lstChanelBox.Items[DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]].Keys.ToList().IndexOf(tag)] as ListBoxItem).
                        FindChildObject<TextBlock>(null,2,0).Visibility = Visibility.Visible;
                }                
            }
            (sender as WpfApp.Control.SelectableButton).Visibility = Visibility.Collapsed;
            // The pressed button hides and the opposite one shows, so only one of the pair is
            // visible afterwards.
            btnUnLock.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 解锁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUnLock_Click(object sender, RoutedEventArgs e)
        {
            // This mirrors btnLock_Click: every closed lock is opened, its popup refreshed and its
            // row's mark hidden, then Lock replaces the pressed Unlock.
            var EqLocks = DevEqWindow.EqLocks;
            foreach (var itm in EqLocks)
            {
                if (itm.Value.LockState)
                {
                    itm.Value.LockState = false;
                    itm.Value.ShowLockPopup("", -1, false);
                    (lstChanelBox.Items[DevOpr.ChannelParamsDefineCollections[(uint)DevRow["ID"]].Keys.ToList().IndexOf(itm.Key)] as ListBoxItem).
                        FindChildObject<TextBlock>(null, 2, 0).Visibility = Visibility.Collapsed;
                }
            }
            (sender as WpfApp.Control.SelectableButton).Visibility = Visibility.Collapsed;
            btnLock.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 命名所有预设
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChannelName_Click(object sender, RoutedEventArgs e)
        {
            //弹出目录
            bool flag = false;
            // Builds one menu item per preset file, each with a text box for renaming that file.
            // flag stays false when there are no files, and then no menu opens.
            var menu = new System.Windows.Controls.ContextMenu();
            // Only the presets, as the list shows them, so a file's index is its item's.
            var files = Directory.GetFiles(this.presetDir, "*" + ext);
            for (int i = 0; i < files.Length; i++)
            {
                // Copies i for the handlers below. A for loop's variable is shared across
                // iterations, so without the copy every handler would see its final value.
                int index = i;
                FileInfo info = new FileInfo(files[index]);
                // GetFiles with a three-letter extension pattern also returns longer extensions
                // that begin with it, such as '.pcsx'; this check drops them.
                if (info.Extension != ext) continue;
                var txtBox = new TextBox() { Text = info.Name.Replace(info.Extension, "") };
                flag = true;
                txtBox.LostFocus += delegate
                {
                    // On leaving the box, each run of the characters \ ? % * : | / < > ! is
                    // removed, so 'a:b/c' becomes 'abc'. A name that ends up empty or blank falls
                    // back to the old name.
                    txtBox.Text = Regex.Replace(txtBox.Text, @"[\\?%*:|/<>!]+", delegate { return ""; });
                    if (string.IsNullOrWhiteSpace(txtBox.Text))
                        txtBox.Text = info.Name.Replace(info.Extension, "");
                    // The new path keeps the folder and the old extension. Renaming happens only
                    // when the path differs from the original, compared ordinally so a change of
                    // case alone also counts, and only through renameFileIfNotExist.
                    string newName = info.DirectoryName + "\\" + txtBox.Text + info.Extension;
                    if (newName != files[index])
                        if (info.Exists)
                            FileHelper.renameFileIfNotExist(files[index], newName);
                        else
                        {
                            FileHelper.renameFileIfNotExist(newName, info.Directory.Name + "\\" + lstPresetBox.Items[index] as string);
                            txtBox.Text = lstPresetBox.Items[index] as string;                          
                        }

                    (lstPresetBox.Items[index] as ListBoxItem).Content = txtBox.Text;
                    // The menu closes after one edit, and its Closed handler rebuilds the list
                    // from disk.
                    if (menu.IsVisible)
                        menu.IsOpen = false;
                };
                // Enter only closes the menu and is marked handled, so no newline is typed. The
                // renaming is done in LostFocus.
                txtBox.KeyDown += delegate(object send, System.Windows.Input.KeyEventArgs d)
                {
                    var tb = send as TextBox;
                    if (d.Key == System.Windows.Input.Key.Enter && tb.AcceptsReturn == false)
                    {
                        if (menu.IsVisible)
                            menu.IsOpen = false;
                        d.Handled = true;
                    }
                };
                //获得焦点时，将焦点设置到Textbox上
                // The box is the submenu of the file's item (a context menu can have no parent);
                // focus moves into it when the submenu opens, so typing starts at once.
                MenuItem item = new MenuItem();
                item.Header = info.Name.Replace(info.Extension, "");
                item.SubmenuOpened += delegate { txtBox.Focus(); };
                item.Items.Add(txtBox);
                menu.Items.Add(item);
            }
            if (flag)
            {
                // The menu opens at the mouse, moved back by DevCollections.CurScnEditorPoint on
                // both axes.
                menu.PlacementTarget = this;
                menu.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;
                menu.HorizontalOffset = 0 - DevCollections.CurScnEditorPoint.X;
                menu.VerticalOffset = 0 - DevCollections.CurScnEditorPoint.Y;
                // When the menu closes, the list is rebuilt from every file in presetDir whose
                // extension is ext, in GetFiles order, and both selections are cleared. This is
                // the same rebuild as in PresetOperate.
                menu.Closed += delegate
                {
                    lstPresetBox.Items.Clear();
                    var nFiles = Directory.GetFiles(this.presetDir);
                    foreach (var itm in nFiles)
                    {
                        FileInfo info = new FileInfo(itm);
                        if (info.Extension != ext) continue;

                        ListBoxItem li = new ListBoxItem();
                        li.Content = info.Name.Replace(info.Extension, "");
                        li.Selected += delegate
                        {//点击item，反选
                            li.IsSelected = false;
                        };
                        li.MouseDoubleClick += delegate(object s, System.Windows.Input.MouseButtonEventArgs d)
                        {//双击菜单不消失
                            d.Handled = true;
                        };
                        lstPresetBox.Items.Add(li);
                    }
                    btnClearPreset_Click(new object(), new RoutedEventArgs());
                };
                menu.IsOpen = true;
            }
            (sender as WpfApp.Control.SelectableButton).IsSelected = false;
        }

        /// <summary>
        /// 复原
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Reset sends the device's shared parameter file, found under ScnSearchDir and
            // HardWareInfo.ScnDatPath. Example: entry 'A\B' and '.pcs' give '...\A\B.pcs'. Both
            // static maps must hold this ID, so Loaded must have found a .scb file for it, or the
            // indexers throw KeyNotFoundException.
            string file = PathExt.joinPath(DevOprMain.ScnSearchDir, DevOpr.HardWareInfo.ScnDatPath, FrmChannelPreset.ChnParamSharedMap[(uint)DevRow["ID"]]
                + FrmChannelPreset.ExtansionMap[(uint)DevRow["ID"]]);
            // Unlike btnOK_Click, the whole file text is sent without a prompt. The callback
            // rereads the channel parameters but leaves the window open.
            DevOprMain.WriteCmdBuffer(DataReadWrite.ReceipChannelPresetParams, 0, this.GetChannelFile(file), false, delegate
            {
                FrmMain windowMain = PromptMsg.GetFrmMain();
                TabItem tab = windowMain.GetTabItemOfDevice(DevOpr);//当前pitab
                DevOprMain.ReadChannelParam(tab.Header.ToString());
            }, null);
        }

        /// <summary>
        /// 锁定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLockPreset_Click(object sender, RoutedEventArgs e)
        {
            // A locked preset is a read-only file (CusFileExtend.GetChannelParamPresetLockState).
            if (lstPresetBox.SelectedIndex == -1) return;
            // Setting IsReadOnly on a FileInfo changes the file's attribute on disk at once. The
            // buttons are then swapped so only Unlock can be pressed.
            new FileInfo(PathExt.joinPath(presetDir, (lstPresetBox.SelectedItem as ListBoxItem).Content + ext)).IsReadOnly = true;
            this.btnLockPreset.IsEnabled = false;
            this.btnUnLockPreset.IsEnabled = true;
        }

        /// <summary>
        /// 解锁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUnLockPreset_Click(object sender, RoutedEventArgs e)
        {
            if (lstPresetBox.SelectedIndex == -1) return;
            // Clears the read-only attribute and swaps the buttons back.
            new FileInfo(PathExt.joinPath(presetDir, (lstPresetBox.SelectedItem as ListBoxItem).Content + ext)).IsReadOnly = false;
            this.btnLockPreset.IsEnabled = true;
            this.btnUnLockPreset.IsEnabled = false;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeletePreset_Click(object sender, RoutedEventArgs e)
        {
            if (lstPresetBox.SelectedIndex == -1) return;
            // The popup is shown with YesNo, and the delete goes ahead only when it returns 0. Any
            // other result returns without deleting.
            if (PromptPopup.ShowFrmInfoPopup(((string)GetResourceStr("User_RemoveChannelPreset") + " {" + (lstPresetBox.SelectedItem as ListBoxItem).Content + "}?"),
                (string)GetResourceStr("HINT"), (int)DialogButton.YesNo) != 0)
                return;
            // The index and name are read before deleting, so the same row is removed afterwards.
            // The row is removed only when IOHelper.DeleteFile reports success.
            int selectIndex = lstPresetBox.SelectedIndex;
            string preset = (lstPresetBox.SelectedItem as ListBoxItem).Content as string;
            bool isOk = IOHelper.DeleteFile(PathExt.joinPath(presetDir, preset + ".pcs"));
            (sender as WpfApp.Control.SelectableButton).IsSelected = false;
            if (isOk)
            {
                lstPresetBox.Items.RemoveAt(selectIndex);
                btnClearPreset_Click(new object(), new RoutedEventArgs());
            }
        }

        /// <summary>
        /// 再选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearPreset_Click(object sender, RoutedEventArgs e)
        {
            // Clears both selections. When a selection existed, this fires the SelectionChanged
            // handlers, which disable the buttons that need one.
            lstPresetBox.SelectedIndex = -1;
            lstChanelBox.SelectedIndex = -1;
        }

        /// <summary>
        /// 创建副本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPresetName_Click(object sender, RoutedEventArgs e)
        {
            // Copies the selected preset under a new name typed into a text box, which sits in a
            // context menu opened at the mouse.
            if (lstPresetBox.SelectedIndex == -1) return;
            string srcPreset = (lstPresetBox.SelectedItem as ListBoxItem).Content as string;
            // The box starts with a free name from FileHelper.GetFreeFileName for this folder,
            // base name and extension, and is shown fully selected.
            string newFreeName = FileHelper.GetFreeFileName(presetDir, srcPreset, ext);
            //弹出输入队列名称的文本框
            TextBox txtPresetName=controlExtend.textBox(0, 340, 20, 0, new SolidColorBrush(Colors.White),
                FontWeights.Light, 18, new Thickness(0), null, newFreeName);
            // The length limit is derived from ConstValue.maxPresetLen: a maxPresetLen of 10, for
            // example, allows 10 * 3 + 4 = 34 characters.
            txtPresetName.MaxLength = ConstValue.maxPresetLen * 3 + 4;
            //通过矩阵获取点击当前位置的屏幕绝对坐标
            Matrix matrix = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
            Point p = matrix.Transform(new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
            txtPresetName.SelectAll();
            //创建ContextMenu
            ContextMenu menu = new ContextMenu();
            menu.PlacementTarget = this;
            menu.Placement = System.Windows.Controls.Primitives.PlacementMode.AbsolutePoint;
            menu.HorizontalOffset = p.X;
            menu.VerticalOffset = p.Y;
            menu.IsOpen = true;
            //失去焦点时
            txtPresetName.LostFocus += delegate
            {
                //关闭彈窗的同时判断是否有重名
                if (txtPresetName.Text.Length < 1)
                    menu.IsOpen = false;
                else
                {
                    // IOHelper.CanCreateDirectory gets the typed text and newFreeName by
                    // reference. The copy goes to newFreeName as it stands after that call. When
                    // the call returns false, a message is shown and nothing is copied.
                    bool isReName = IOHelper.CanCreateDirectory(presetDir, txtPresetName.Text, ref newFreeName);
                    if (isReName == false)//重命名 自动加序号
                    {
                        MessageBox.Show((string)GetResourceStr("USERTEMPLATETITLEEXIST"));
                        menu.IsOpen = false;
                    }
                    else
                    {
                        menu.IsOpen = false;
                        // The list is refreshed once the copy is made, so it shows the new file.
                        KeyCountHelper.KeyCounters["createPresetCopy"].OnEvent(null, delegate
                        {
                            IOHelper.TCopyFile(PathExt.joinPath(presetDir, srcPreset + ext),
                            PathExt.joinPath(presetDir, newFreeName + ext), true);
                        });
                        PresetOperate();
                    }
                }
            };
            //回车事件
            txtPresetName.KeyDown += delegate (object send, System.Windows.Input.KeyEventArgs d)
            {
                // Enter closes the menu and is marked handled, so it does not reach the box as
                // input.
                if (d.Key == System.Windows.Input.Key.Enter)
                {
                    menu.IsOpen = false;
                    d.Handled = true;
                }                        
            };
            //加载MenuItem
            txtPresetName.ApplyTemplate();
            MenuItem item = new MenuItem();
            item.Padding = new Thickness(0);
            // The text box is the item's header, not a child item, so it is shown directly in the
            // menu without a submenu.
            item.Header = txtPresetName;
            menu.Items.Add(item);
            menu.FocusVisualStyle = null;
            txtPresetName.Focus();//获取焦点
        }

        /// <summary>
        /// Rebuilds the preset list from presetDir with the same extension filter and row handlers
        /// as the rename path, then clears both selections.
        /// </summary>
        private void PresetOperate()
        {
            lstPresetBox.Items.Clear();
            var nFiles = Directory.GetFiles(presetDir);
            foreach (var itm in nFiles)
            {
                FileInfo info = new FileInfo(itm);
                if (info.Extension != ext) continue;

                ListBoxItem li = new ListBoxItem();
                li.Content = info.Name.Replace(info.Extension, "");
                li.Selected += delegate
                {//点击item，反选
                    li.IsSelected = false;
                };
                li.MouseDoubleClick += delegate(object s, System.Windows.Input.MouseButtonEventArgs d)
                {//双击菜单不消失
                    d.Handled = true;
                };
                lstPresetBox.Items.Add(li);
            }
            btnClearPreset_Click(new object(), new RoutedEventArgs());
        }

        /// <summary>
        /// 频道选择改变了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstChanelBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no channel selected, the channel buttons are disabled. If some channel lock is
            // open and a preset is selected, the preset lock buttons follow that preset's lock
            // state. If every channel is locked, those two buttons keep their current state and
            // only copy is enabled.
            if (lstChanelBox.SelectedIndex == -1)
            {
                this.btnChannelName.IsEnabled = this.btnReset.IsEnabled = false;
                //频道是锁定状态，此时不能更改频道名称
                bool allChanIsLocked = this.GetChannelIsLock(null);
                string preset;
                if (lstPresetBox.SelectedIndex != -1)
                {
                    //频道未锁定的情况下根据预设情况确定是否锁定
                    if (!allChanIsLocked)
                    {
                        preset = (lstPresetBox.SelectedItem as ListBoxItem).Content as string;
                        bool isLocked = CusFileExtend.GetChannelParamPresetLockState(DevRow["ModelName"] as string, preset);
                        this.btnLockPreset.IsEnabled = !isLocked;
                        this.btnUnLockPreset.IsEnabled = isLocked;
                    }
                    //可以修改预设名，但是修改时 将不保存锁定状态
                    this.btnPresetName.IsEnabled = true;
                }
                else this.btnLockPreset.IsEnabled = this.btnUnLockPreset.IsEnabled = this.btnPresetName.IsEnabled = false;
                return;
            }
            // 锁定/解锁按钮状态设置
            var checkList = ListBoxExtend.GetSelectedItem(this.lstChanelBox);
            // isAllChanLock ends true only if the mark of every selected row is visible. The first
            // unlocked row sets it false, enables channel rename and stops the loop. With no
            // selected rows, it stays true.
            bool isAllChanLock = true;
            this.btnChannelName.IsEnabled = false;
            foreach (ListBoxItem chanBoxItem in checkList)
            {
                var tb = chanBoxItem.FindChildObject<TextBlock>(null, 2, 0);
                isAllChanLock = tb.Visibility == Visibility.Visible;
                if (!isAllChanLock)
                {
                    this.btnChannelName.IsEnabled = true;
                    break;
                }
            }
            // When every selected row is locked, whichever one of Lock and Unlock is visible is
            // swapped for the other. If both or neither are visible, nothing changes.
            if (isAllChanLock)
            {
                if (btnLock.Visibility == Visibility.Visible)
                {
                    if (btnUnLock.Visibility != Visibility.Visible)
                    {
                        btnLock.Visibility = Visibility.Collapsed;
                        btnUnLock.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (btnUnLock.Visibility == Visibility.Visible)
                    {
                        btnLock.Visibility = Visibility.Visible;
                        btnUnLock.Visibility = Visibility.Collapsed;
                    }
                }
            }
            else
            {
                // If any selected row is unlocked, Lock is shown and Unlock hidden.
                if (btnLock.Visibility != Visibility.Visible)
                {
                    btnLock.Visibility = Visibility.Visible;
                    btnUnLock.Visibility = Visibility.Collapsed;
                }
            }

            // 频道复位/还原按键状态设置
            var num = ListBoxExtend.GetSelectItemNum(this.lstChanelBox);
            // Reset acts on a single channel, so it is enabled only when exactly one channel is
            // selected.
            if (num == 1) this.btnReset.IsEnabled = true;
            else this.btnReset.IsEnabled = false;
        }
    }
}
