using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;

namespace WpfApp.Operation
{
    public partial class LinkOpr
    {
        private System.Data.DataTable dt;
        private System.Windows.Window _win;
        private UInt32 _proid;
        public UInt32 ProID
        {
            get { return _proid; }
        }
        /// <summary>
        /// This constructor leaves _proid at 0; the other leaves dt null.
        /// </summary>
        public LinkOpr(System.Windows.Window win)
        {
            dt = new System.Data.DataTable();
            _win = win;
        }
        public LinkOpr(System.Windows.Window win, uint proid)
        {
            _win = win;
            _proid = proid;
        }
        //重新加载
        public void Reset(UInt32 proid)
        {
            _proid = proid;
        }
        /// <summary>
        /// 根据参数得到设备全参
        /// </summary>
        /// <param name="paramsItemMap"></param>
        /// <returns></returns>
        public string GetFullString(Dictionary<string, System.Windows.Controls.CheckBox> paramsItemMap)
        {
            // These two lookups are not guarded. A missing MainDevIndex entry leaves d at 0.
            byte c = DevOperate.DevAction.AwfulTable[_proid];
            byte b = DevOperate.DevAction.ProAndParams[_proid];
            byte d = 0;
            //避免索引溢出
            try
            {
                d = DevOperate.DevAction.MainDevIndex[_proid];
            }
            catch{}

            LinkPara paramLink = new LinkPara(0);
            foreach (var ch in paramsItemMap)
            {
                paramLink.Update(ch.Value.IsChecked == true, ch.Value.Name, ch.Key.Last()=='*');
            }

            Dictionary<string, string> linkdic = new Dictionary<string, string>();
            foreach (var ch in paramsItemMap)
            {
                linkdic.Add(ch.Key, ch.Value.IsChecked == true ? "1" : "0");
            }
            string S = "";
            byte len;
            // len is the number of checkbox values encoded and depends on b and d. An unknown b
            // returns "00".
            if (b == 1)//线路锁定
            {
                len = (byte)(ProductModeType(_proid) == modelType.B ? 5 : 8);
            }
            else if ((b == 2) && (_proid == 204))//301/208锁定
            {
                len = 8;
                if (d == 1) len = 30;
                else if (d == 3) len = 255;
            }
            else if ((b == 2) || (b == 3))
            {
                len = (byte)((d == 1) ? 30 : 255);
            }
            else if (b == 4)
            {
                len = (byte)((d == 1) ? 8 : 255);
            }
            else
            {
                len = 2;
                S = "00";
                return S;
            }

            // Walks pairs from the top down and prepends each one, so the lowest pair ends up
            // first. With len 8 the order is (1,0)(3,2)(5,4)(7,6).
            for (int i = len; i > 0; i -= 2)
            {
                string fir = "1";
                string nes = "";
                if (b == 1)
                {
                    // The b == 1 layout concatenates raw "0"/"1" values without packing, and skips
                    // i of 1, 2 and 5. ElementAt relies on the dictionary enumerating in insertion
                    // order.
                    var x3 = ((d == 3) && (ProductModeType(_proid) != modelType.B)) ? (i == 2 ? (ProductModeType(_proid) == modelType.C ? 12 : 0) : i == 5 ? 12 : i) : i;
                    if ((i != 1) && (i != 2) && (i != 5))
                        S = S.Insert(0, linkdic.ElementAt(x3).Value + linkdic.ElementAt(x3 - 1).Value);
                    continue;
                }
                if (b == 2)//网络路标
                {
                    fir = linkdic.ElementAt(i - 1).Value;
                    nes = linkdic.ElementAt(i - 2).Value;
                }
                else if (b == 3)
                {
                    // For b == 3, the topmost high value stays "1" whatever its checkbox says.
                    if (i < len)
                        fir = linkdic.ElementAt(i - 1).Value;
                    nes = linkdic.ElementAt(i - 2).Value;
                }
                else if (b == 4)
                {
                    fir = linkdic.ElementAt(i - 1).Value;
                    nes = linkdic.ElementAt(i - 2).Value;
                }
                int num1 = Convert.ToInt32(fir, 16);
                int num2 = Convert.ToInt32(nes, 16);
                // The high value goes in the upper nibble: fir "1" and nes "0" give 0x10, written
                // "10".
                int num = (num1 << 4) | num2;
                S = S.Insert(0, num.ToString("X2"));
            }
            if (paramLink.LookedFiled == true)
            {
                // Distribution goes before the last byte pair: for an 8-character S it is inserted
                // at index 6.
                S = S.Insert((S.Length / 2 - 1) * 2, paramLink.Distribution);
            }
            // Only c == 23 with the locked field set appends the mic values.
            if (c == 1) return S;
            if ((c == 23) && (paramLink.LookedFiled == true))
                S = S + DevOperate.DevCommon.ConvertStrToBinString(StrHelper.GetStrFromBinChDw(paramLink.Mic1 + paramLink.Mic2)
                    + StrHelper.GetStrFromBinChDw(paramLink.Mic3 + paramLink.Mic4));
            return S;
        }
        /// <summary>
        /// 解析读取回来的值
        /// </summary>
        /// <param name="linkpara"></param>
        /// <param name="type"></param>
        /// <param name="mainDevStates"></param>
        /// <returns></returns>
        public Dictionary<string, System.Windows.Controls.CheckBox> CreateNodes(string linkpara, string type, string mainDevStates)
        {
            if (string.IsNullOrWhiteSpace(linkpara)) return null;
            Dictionary<string, System.Windows.Controls.CheckBox> optionDic = new Dictionary<string, System.Windows.Controls.CheckBox>();
            byte b = 0;
            //避免索引溢出
            try
            {
                b = DevOperate.DevAction.ProAndParams[_proid];
            }
            catch
            {
            }
            if (b == 0) return null;
            string[] allPara = null;
            // Above 15, names come from the window Tag. Otherwise type is split at its digits and
            // its second part becomes the type.
            if (_proid > 15)
                allPara = this._win.Tag as string[];
            else
            {
                allPara = StrHelper.Split2(type,(m) => "0123456789".Contains(m)==true ) ;
                type = allPara[1];
            }
            if (allPara == null) throw new Exception("BTLibReader.Operation.LinkOpr allPara Is Null");
            string str1 = linkpara;
            byte count;
            if (b == 1)//线路锁定
            {
                count = (byte)(ProductModeType(_proid) == modelType.B ? 5 : 8);//Default
            }
            else if ((b == 2) && (_proid == 204))//301/208锁定
            {
                count = 8;
                if (mainDevStates == "30") count = 30;
                else if (mainDevStates == "All*") count = 255;

            }
            else if ((b == 2) || (b == 3))
            {
                count = (byte)((mainDevStates == "30") ? 30 : 255);
            }
            else if (b == 4)
            {
                count = (byte)((mainDevStates == "30") ? 8 : 255);
            }
            else
            {
                return null;
            }
            count = (byte)(count / 2);
            for (int i = 0; i < count; i++)
            {
                var str2 = StrHelper.GetStrFromHex2(str1.Substring((i) * 2, 2));
                // Each hex pair yields four checkboxes keyed "1*".."4*", then "5*".."8*", with the
                // bit order swapped within each half. The "*" suffix is what GetFullString checks.
                optionDic.Add(i * 4 + 1 + "*", new System.Windows.Controls.CheckBox { Name = allPara[i * 4] ?? ("Para" + i * 4), IsChecked = str2[1] == '1' ? true : false });
                optionDic.Add(i * 4 + 2 + "*", new System.Windows.Controls.CheckBox { Name = allPara[i * 4 + 1] ?? ("Para" + (i * 4 + 1)), IsChecked = str2[0] == '1' ? true : false });
                optionDic.Add(i * 4 + 3 + "*", new System.Windows.Controls.CheckBox { Name = allPara[i * 4 + 2] ?? ("Para" + (i * 4 + 2)), IsChecked = str2[3] == '1' ? true : false });
                optionDic.Add(i * 4 + 4 + "*", new System.Windows.Controls.CheckBox { Name = allPara[i * 4 + 3] ?? ("Para" + (i * 4 + 3)), IsChecked = str2[2] == '1' ? true : false });
            }
            // Strings shorter than 10 characters carry no LinkPara fields. Otherwise characters
            // 4..9 are parsed as decimal, so "ABCD000123" gives 123.
            if (linkpara.Length < 10) return optionDic;
            LinkPara paramLink = new LinkPara(uint.Parse(linkpara.Substring(4, 6)));
            foreach (var m in System.Enum.GetNames(typeof(LinkPara.Type)))
            {
                optionDic.Add(m + "*", new System.Windows.Controls.CheckBox { Name = m, IsChecked = paramLink.GetFiled(m) == true ? true : false });
            }
            return optionDic;
        }
    }
}
