/*
 * Holds static members shared across the application: a project name read once from the
 * configuration file, a process-wide dictionary, and static methods that callers reach through the
 * class name. As written, the methods do not read their arguments. The void ones return at once,
 * and the others hand back fixed results: null, default(T), true, DialogResult.OK or
 * DialogResult.Yes. Each method is marked NoInlining, so the JIT keeps every call as a real call
 * with its own stack frame.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Configuration;
using System.Runtime.CompilerServices;
using DevOperate;

namespace WpfApp.Operation
{
    /// <summary>
    /// With no access modifier the class is internal to its assembly, and because every member is
    /// static no instance is ever needed.
    /// </summary>
    class AppCommon
    {
        
        #region 业务代码 
        
        /// <summary>
        /// 项目名称
        /// </summary>
        public static string ProName = System.Configuration.ConfigurationManager.AppSettings["ProName"];

        /// <summary>
        /// 剪贴板内容
        /// </summary>
        public static Dictionary<string, object> CopyDic = new Dictionary<string, object>();

        /// <summary>
        /// 复制功能
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CopyFilter(string Ex, DataRow dr,string chn)
        {
        }

        /// <summary>
        /// 粘贴功能
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PrasteFilter(string Ex, DataRow dr, string chn)
        {
            // flag starts true and nothing changes it before the return, so every call reports
            // success whatever Ex, dr or chn hold, null included.
            bool flag = true;

            return flag;
        }
        
        /// <summary>
        /// 初始化均衡器参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InilitiEqForm(DataRow dr)
        {
        }

        /// <summary>
        /// 系统设置初始化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitiSystemSet(string path)
        {
        }

        /// <summary>
        /// 构造设备档案对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DevArchive BuildArchive(DataRow dr)
        {
            // Any row, including null, yields null here, so callers that dereference the returned
            // archive must check for null first.
            return null;
        }
        
        /// <summary>
        /// 构造机器预设对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DevPreset BuildDevSet(DataRow dr)
        {
            // Likewise returns null for every row, so a caller using the result as a DevPreset
            // needs its own null check.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Serialize<T>(T obj)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Deserialize<T>(string json)
        {
            // default(T) is null for reference types and the zero value for value types, so
            // Deserialize<int>(json) gives 0 and Deserialize<DevPreset>(json) gives null for any
            // json.
            return default(T);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Dictionary<string, object>> DataTableToList(DataTable dt)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ListToDataTable(List<Dictionary<string, object>> list, DataTable dt)
        {
        }

        private static string encryptKey = "FlowerFly";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encrypt(string str)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Decrypt(string str)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PcSave(string path)
        {
            // Reports true for any path, null included, so a caller that treats true as a
            // completed save always takes that branch.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveChannelPreset(ChannelPreset cp, string filename)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ChannelPreset LoadChannelPreset(string filename)
        {
            // cp is never assigned after this line, so the method returns null whatever filename
            // names.
            ChannelPreset cp = null;

            return cp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResolvePcSave(SysPreset pcset)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow ResolveRow(DevPreset ps)
        {            
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLanguage(object frm)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetText(string type, string key)
        {
            // A null result concatenated into a larger string drops out silently, while calling a
            // member on it throws NullReferenceException.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetText(object frm, string key)
        {
            return null;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult ShowTips(string key)
        {
            // Returns OK without using key, so callers that branch on the result always take the
            // OK path.
            return DialogResult.OK;
        }

        /// <summary>
        /// params lets callers pass zero or more args, so args is an empty array rather than null
        /// when none are given, and the result is OK either way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult ShowTips(string key, params string[] args)
        {
            return DialogResult.OK;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowYesNoQuestion(string key)
        {
            return DialogResult.Yes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowYesNoCancelAndQuestion(string key)
        {
            // Only Yes is ever returned here, so No and Cancel branches in callers are not reached
            // through this method.
            return DialogResult.Yes;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveFac(DevFactory fac, string path)
        {

        }

        /// <summary>
        /// 设置当前预设的标签
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TbCurrPreset(DevMess dm,DevArchive arc)
        {
        }

        /// <summary>
        /// 和设备通讯
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Queue<DataFrame> GetDevParam(DataRow dr,CFunIndex funIndex, byte presetIndex, bool getPresetNames)
        {
            // The result is null rather than an empty queue, so callers must null-check before
            // Count or Dequeue.
            return null;
        }
        


        /// <summary>
        /// 设置独奏、静音等功能点
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Queue<DataFrame> SetChannelParam(DataRow dr, string key)
        {
            // As with GetDevParam, the returned queue is null for any dr and key.
            return null;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void keyDown2NextElement()
        {
        }
        #endregion
    }
}
