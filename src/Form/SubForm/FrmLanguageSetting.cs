/*
 * Lets the user choose the UI language. On load, the current language is read from the registry,
 * and the default is written there if none is set. Each subfolder of the language folder becomes a
 * choice, checked by reading its DEVICENAME, DEVICECONFIG and ORDER .ini files, and the current
 * language is marked with '√ '. OK switches to the chosen language through DevOprMain and saves it
 * to the same registry value.
 */
using AppControl;
using AppHelper;
using DevOperate;
using Microsoft.Win32;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmLanguageSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmLanguageSetting : FrmWinBase
    {
        /// <summary>
        /// 语言设置窗口
        /// </summary>
        public FrmLanguageSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 应用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, OK closes without changing the language, but it still sets
            // PopAccCountNumber to 1.
            if (comLanguage.SelectedIndex != -1)
            {
                DevOprMain.ExchangeLanguage(comLanguage.GetSelectedItem<string>());
                Registry.SetValue(ConstValue.IO_PelbeNoRegisterKeyPath, ConstValue.IO_USER_LANGUAGE, comLanguage.GetSelectedItem<string>());
            }
            FrmWinBase.PopAccCountNumber = 1;
            this.DialogResult = true;
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            //取当前语言
            string curLanguage=Registry.GetValue(ConstValue.IO_PelbeNoRegisterKeyPath, ConstValue.IO_USER_LANGUAGE, null) as string;
            // A missing or empty value is replaced by ConstValue.IO_DEFAULT_LANGUAGE and stored,
            // so later reads find it.
            if(string.IsNullOrEmpty(curLanguage))
            {
                curLanguage = ConstValue.IO_DEFAULT_LANGUAGE;
                Registry.SetValue(ConstValue.IO_PelbeNoRegisterKeyPath, ConstValue.IO_USER_LANGUAGE, ConstValue.IO_DEFAULT_LANGUAGE);
            }
            //遍历语言存放的文件夹，如果有配置文件就添加该语言
            DirectoryInfo TheFolder = new DirectoryInfo(PathExt.appDir+"\\"+ConstValue.Language);
            int curIndex = 0;
            foreach (DirectoryInfo file in TheFolder.GetDirectories())
            {
                // The display text carries the '√ ' mark, but the stored value is the plain folder
                // name, which OK passes on.
                comLanguage.AddValue(file.Name == curLanguage?"√ "+file.Name:file.Name, file.Name);
                bool isClear = false;
                // If DEVICENAME.ini fails to read, the folder is kept as it is. If a later file
                // fails after an earlier one was read, the folder's files are deleted, empty
                // folders are cleared and the entry is removed.
                foreach(var itm in new string[]{"DEVICENAME","DEVICECONFIG","ORDER"}){
                    if (!dictHelper.ReadDictHelper(file.FullName + "\\" + itm + ".ini", true, null, null).IsDo)
                    {
                        if(isClear)
                        {
                            FileHelper.deleteFile(file.FullName, true);
                            DirectoryHelper.clearEmptyDirs(file.FullName);
                            comLanguage.RemoveValue(file.Name);
                        }
                        break;
                    }
                    isClear = true;
                }
                
                // If no folder name matches the current language, curIndex stays 0 and the first
                // entry is selected.
                if (file.Name == curLanguage) curIndex = comLanguage.Items.Count - 1;
            }
            comLanguage.SelectedIndex = curIndex;
        }
    }
}
