namespace AppHelper.Global
{
    /// <summary>Small helpers of the windows.</summary>
    public static class FrmHelper
    {
        /// <summary>The object, or a plain object when it is null, so that "as" casts need no null check first.</summary>
        public static object NotNullObject(object obj)
        {
            return obj ?? new object();
        }
    }
}
