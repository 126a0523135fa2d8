using System.Collections.Generic;
using DevOperate;

namespace x450v3_0.Ospreyindex
{
    public static class StaticClass
    {
        /// <summary>What a device's reply code means.</summary>
        public static readonly IReadOnlyDictionary<ushort, string> x450Errors = new Dictionary<ushort, string>
        {
            { DataFrame.Ok, "OK" },
            { DataFrame.Unknown, "Unknown parameter" },
        };
    }
}
