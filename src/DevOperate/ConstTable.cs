using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>What a parameter's constant data says of it: its kind (iType).</summary>
    public class DevConstData
    {
        /// <summary>The kinds of constant data.</summary>
        public enum ConstType
        {
            /// <summary>An output parameter an input parameter follows.</summary>
            InOutLink = 1,
        }

        /// <summary>The kind (a ConstType); 0 when none is known.</summary>
        public int iType { get; set; }
    }

    /// <summary>The constant data of parameters, by key; an entry is made (of no kind) when first asked for.</summary>
    public class ConstTable
    {
        private readonly Dictionary<string, DevConstData> _data = new Dictionary<string, DevConstData>();

        public static ConstTable Instance { get; } = new ConstTable();

        public DevConstData this[string key]
        {
            get
            {
                lock (_data)
                {
                    if (!_data.TryGetValue(key, out DevConstData data))
                        _data[key] = data = new DevConstData();
                    return data;
                }
            }
        }
    }
}
