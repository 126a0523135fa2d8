using System.Collections.Generic;

namespace WpfApp.Operation
{
    public partial class LinkOpr
    {
        /// <summary>How many values a product's line lock has: B five, the others eight.</summary>
        private enum modelType
        {
            A,
            B,
            C,
        }

        /// <summary>The products whose model type is not A; none of this program's.</summary>
        private static readonly Dictionary<uint, modelType> ModelTypes = new Dictionary<uint, modelType>();

        private static modelType ProductModeType(uint proid)
        {
            return ModelTypes.TryGetValue(proid, out modelType t) ? t : modelType.A;
        }
    }
}
