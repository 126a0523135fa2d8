using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml.Linq;
using DataBase;

namespace WpfApp.Operation
{
    /// <summary>The program's device data: the product definitions, and the devices it knows by guid.</summary>
    public class MDBOpen
    {
        public static MDBOpen Inst { get; } = new MDBOpen();

        /// <summary>Every product definition (system/device/devices.xml).</summary>
        public XElement AllDevice
        {
            get { return SqlDataFresh.New("system/device/").Definitions(); }
        }

        /// <summary>The definition of the product last taken up.</summary>
        public XElement DefDev { get; set; }

        public DeviceGuid deviceGuid { get; } = new DeviceGuid();

        /// <summary>A column of the device with the guid; null when it is not known.</summary>
        public object deviceModify(string guid, string column)
        {
            return deviceGuid.IsExistGuid(guid) ? deviceGuid[guid][column] : null;
        }
    }

    /// <summary>The rows of the devices the program knows, by guid.</summary>
    public class DeviceGuid
    {
        private readonly Dictionary<string, DataRow> _rows = new Dictionary<string, DataRow>();

        public DataRow this[string guid]
        {
            get { lock (_rows) return _rows[guid]; }
        }

        public IEnumerable Rows
        {
            get { lock (_rows) return new List<DataRow>(_rows.Values); }
        }

        public bool IsExistGuid(object guid)
        {
            lock (_rows) return guid is string key && _rows.ContainsKey(key);
        }

        public void Add(DataRow row)
        {
            lock (_rows) _rows[(string)row[ParameterField.guid]] = row;
        }
    }
}
