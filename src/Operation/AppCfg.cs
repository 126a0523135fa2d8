using System;
using System.Collections.Generic;
using System.Xml;

namespace WpfApp.Operation
{
    public class AppCfg
    {
        public String Name { get; set; }
        public String DevName { get; set; }
        public UInt32 ProID { get; set; }
        public String VerDate { get; set; }
        public String Ver { get; set; }
        public String Theme { get; set; }
        public bool HidePanel { get; set; }
        public String Company { get; set; }
        public String Programname { get; set; }
        public String Connecttype { get; set; }
        public bool Networkedition { get; set; }
        public String Homepage { get; set; }
        public String Copyright { get; set; }
        /// <summary>
        /// Filled from the config element's ProgressSw attribute, not from an attribute named
        /// SetComPara.
        /// </summary>
        public bool SetComPara { get; set; }//限定MCU1的UART串口波特率
        /// <summary>
        /// Filled from the Protocol attribute. It is true when that attribute is absent, empty or
        /// exactly "ON". Any other value, including lowercase "on", makes it false.
        /// </summary>
        public bool AllowVirtual { get; set; }//允许虚拟设备
        public bool Showmainlogo { get; set; }
        public bool Showlistlogo { get; set; }
        public String AssemblyProduct { get; set; }
        public String AssemblyCompany { get; set; }
        public String AssemblyTitle { get; set; }
        public bool MainIcoClickToSelect { get; set; }//主页图标直接点击会跳转选择页面
        public bool ChannelMultiSelect { get; set; }

        public bool ShowTopLeftLogo { get; set; }//在软件左上角显示公司Logo
        public bool HideCamera { get; set; }//隐藏摄像头控件


        /// <summary>
        /// Holds the root MainVer attribute, or an empty string when that attribute is absent. It
        /// serves as the version for any config element without its own Ver.
        /// </summary>
        public static String MainVersion;
        /// <summary>
        /// Keyed by each config's Name, using the default case-sensitive string comparison.
        /// </summary>
        private static Dictionary<string, AppCfg> sAppConfigMap;

        /// <summary>
        /// Nothing here assigns it, so it stays null until a caller sets it.
        /// </summary>
        public static AppCfg CurrentAppConfig { get; set; }

        /// <summary>
        /// A null name returns null instead of reaching TryGetValue, which would throw
        /// ArgumentNullException. An unknown name also returns null.
        /// </summary>
        public static AppCfg GetAppConfig(string name)
        {
            return name != null && sAppConfigMap.TryGetValue(name, out AppCfg config) ? config : null;
        }

        /// <summary>
        /// Runs once, before the first use of any static member. If the XML is malformed or a
        /// required attribute is missing, the exception surfaces as a TypeInitializationException,
        /// and the type cannot be used after that.
        /// </summary>
        static AppCfg()
        {
            MainVersion = "";
            sAppConfigMap = new Dictionary<string, AppCfg>();
            String configXml = Properties.Resources.Config;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(configXml);

            String defaultCopyright = "";
            String defaultProduct = "";
            String defaultTitle = "";
            String defaultCompany = "";

            // The document element must be named Root. Otherwise root is null and the next line
            // throws.
            XmlNode root = doc.SelectSingleNode("/Root");
            XmlNodeList configNodes = root.SelectNodes("./configs/config");
            XmlAttribute mainVerAttr = root.Attributes["MainVer"];
            XmlAttribute copyrightAttr = root.Attributes["Copyright"];
            XmlAttribute productAttr = root.Attributes["AssemblyProduct"];
            XmlAttribute companyAttr = root.Attributes["AssemblyCompany"];
            XmlAttribute titleAttr = root.Attributes["AssemblyTitle"];
            if (mainVerAttr != null)
            {
                MainVersion = mainVerAttr.Value;
            }
            if (copyrightAttr != null)
            {
                defaultCopyright = copyrightAttr.Value;
            }
            if (productAttr != null)
            {
                defaultProduct = productAttr.Value;
            }
            if (companyAttr != null)
            {
                defaultCompany = companyAttr.Value;
            }
            if (titleAttr != null)
            {
                defaultTitle = titleAttr.Value;
            }
            // The Name, DevName, ProID, Company, Programname, VerDate, Connecttype,
            // Networkedition, ProgressSw, Showmainlogo and Showlistlogo attributes are read
            // directly, so each config element must carry all of them.
            for (int i = 0; i < configNodes.Count; i++)
            {
                String name = configNodes[i].Attributes["Name"].Value;
                String devName = configNodes[i].Attributes["DevName"].Value;
                String proId = configNodes[i].Attributes["ProID"].Value;
                String company = configNodes[i].Attributes["Company"].Value;
                String programName = configNodes[i].Attributes["Programname"].Value;
                String ver = "";
                String print = "";
                String allowVirtual = "";
                String theme = "";
                String homepage = "";
                bool hidePanel = false;
                // These four values start from the root-level defaults, and the element's own
                // attributes replace them further down when present.
                String copyright = defaultCopyright;
                String title = defaultTitle;
                String assemblyCompany = defaultCompany;
                String product = defaultProduct;
                bool mainIcoClickToSelect = false;
                bool channelMultiSelect = false;
                bool showTopLeftLogo = false;
                bool hideCamera = false;

                XmlAttribute verAttr = configNodes[i].Attributes["Ver"];
                XmlAttribute printAttr = configNodes[i].Attributes["Print"];
                XmlAttribute hidePanelAttr = configNodes[i].Attributes["HidePanel"];
                XmlAttribute themeAttr = configNodes[i].Attributes["Theme"];
                XmlAttribute allowVirtualAttr = configNodes[i].Attributes["Protocol"];
                XmlAttribute homepageAttr = configNodes[i].Attributes["Homepage"];
                XmlAttribute configCopyrightAttr = configNodes[i].Attributes["Copyright"];
                XmlAttribute configProductAttr = configNodes[i].Attributes["AssemblyProduct"];
                XmlAttribute configCompanyAttr = configNodes[i].Attributes["AssemblyCompany"];
                XmlAttribute configTitleAttr = configNodes[i].Attributes["AssemblyTitle"];
                XmlAttribute mainIcoAttr = configNodes[i].Attributes["MainIcoClickToSelect"];
                XmlAttribute multiSelectAttr = configNodes[i].Attributes["ChannelMultiSelect"];
                XmlAttribute topLeftLogoAttr = configNodes[i].Attributes["ShowTopLeftLogo"];
                XmlAttribute hideCameraAttr = configNodes[i].Attributes["HideCamera"];
                if (verAttr != null) ver = verAttr.Value;
                if (printAttr != null) print = printAttr.Value;
                if (allowVirtualAttr != null) allowVirtual = allowVirtualAttr.Value;
                if (themeAttr != null) theme = themeAttr.Value;
                if (homepageAttr != null) homepage = homepageAttr.Value;
                // Optional flags go through DataOpr.ToBoolean with false as the fallback value.
                // The required flags further down use Convert.ToBoolean instead.
                if (hidePanelAttr != null) hidePanel = DevOperate.DataOpr.ToBoolean(hidePanelAttr.Value, false);
                if (configCopyrightAttr != null) copyright = configCopyrightAttr.Value;
                if (configProductAttr != null) product = configProductAttr.Value;
                if (configCompanyAttr != null) assemblyCompany = configCompanyAttr.Value;
                if (configTitleAttr != null) title = configTitleAttr.Value;
                if (mainIcoAttr != null) mainIcoClickToSelect = DevOperate.DataOpr.ToBoolean(mainIcoAttr.Value, false);
                if (multiSelectAttr != null) channelMultiSelect = DevOperate.DataOpr.ToBoolean(multiSelectAttr.Value, false);
                if (topLeftLogoAttr != null) showTopLeftLogo = DevOperate.DataOpr.ToBoolean(topLeftLogoAttr.Value, false);
                if (hideCameraAttr != null) hideCamera = DevOperate.DataOpr.ToBoolean(hideCameraAttr.Value, false);

                // An empty Protocol value counts the same as a missing one, and both turn on
                // virtual devices.
                if (allowVirtual == "") allowVirtual = "ON";
                // Example: with Ver absent and MainVer="2.1", ver becomes "2.1". If Print="A", the
                // fixed suffix and then "A" are appended after "2.1". A Print value is appended
                // even when Ver was given explicitly.
                if (ver == "") ver = MainVersion;
                if (print != "") ver += "-打印版" + print;
                String verDate = configNodes[i].Attributes["VerDate"].Value;
                String connectType = configNodes[i].Attributes["Connecttype"].Value;
                // Convert.ToBoolean accepts only "True" or "False" in any letter case. Text such
                // as "1" or "yes" throws a FormatException here.
                bool networkEdition = Convert.ToBoolean(configNodes[i].Attributes["Networkedition"].Value);
                bool setComPara = Convert.ToBoolean(configNodes[i].Attributes["ProgressSw"].Value);
                bool showMainLogo = Convert.ToBoolean(configNodes[i].Attributes["Showmainlogo"].Value);
                bool showListLogo = Convert.ToBoolean(configNodes[i].Attributes["Showlistlogo"].Value);
                // ProID goes through Convert.ToUInt32, so a negative or non-numeric value throws
                // and aborts the whole load.
                AppCfg config = new AppCfg
                {
                    Name = name,
                    DevName = devName,
                    ProID = Convert.ToUInt32(proId),
                    Ver = ver,
                    Company = company,
                    Theme = theme,
                    Programname = programName,
                    HidePanel = hidePanel,
                    VerDate = verDate,
                    Connecttype = connectType,
                    Networkedition = networkEdition,
                    AllowVirtual = allowVirtual == "ON",
                    SetComPara = setComPara,
                    Showmainlogo = showMainLogo,
                    Showlistlogo = showListLogo,
                    Homepage = homepage,
                    Copyright = copyright,
                    AssemblyProduct = product,
                    AssemblyCompany = assemblyCompany,
                    AssemblyTitle = title,
                    MainIcoClickToSelect = mainIcoClickToSelect,
                    ChannelMultiSelect = channelMultiSelect,
                    ShowTopLeftLogo = showTopLeftLogo,
                    HideCamera = hideCamera
                };

                // The indexer is used rather than Add, so when two elements share a Name, the
                // later one silently replaces the earlier one.
                sAppConfigMap[name] = config;
            }
        }
    }
}
