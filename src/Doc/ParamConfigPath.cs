using System;
using System.IO;

namespace WpfApp.Doc
{
    /// <summary>Where the program's settings files are.</summary>
    public static class ParamConfigPath
    {
        /// <summary>The device database: the devices' names by device id (section DEVICEINFO), beside the device descriptions.</summary>
        public static readonly string DEVICEDATABASE = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system", "device", "devices.ini");
    }

    /// <summary>The files the program publishes its changes to.</summary>
    public static class ParamPublish
    {
        /// <summary>The SQL script device changes are added to, when it exists (relative to the working folder).</summary>
        public const string SQLPATH = "system/device/devices.sql";
    }
}
