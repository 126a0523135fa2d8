using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>One part of a parameter definition (ParamsDefine.defines): its name, kind (e.g. "enum") and value.</summary>
    public class Define
    {
        public string Name { get; set; }
        public string dType { get; set; }
        public string Value { get; set; }
    }

    /// <summary>What a model of device has: the parameter definitions (DevParams) of a device of that model.</summary>
    public class DevSpec
    {
        public List<ParamsDefine> paramsDefine { get; set; } = new List<ParamsDefine>();
    }

    /// <summary>The models' specs, by model (a device row's "model"); a model no device has gives an empty spec.</summary>
    public class DevSpecs
    {
        public DevSpec this[string model]
        {
            get
            {
                DevMess dm;
                lock (DevMess.DevMessList)
                    dm = DevMess.DevMessList.Values.FirstOrDefault(d => d.Model != null && d.Model == model);
                return new DevSpec { paramsDefine = dm == null ? new List<ParamsDefine>() : dm.DevParams.Values.ToList() };
            }
        }
    }
}
