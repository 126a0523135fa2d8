using System;
using System.IO;
using AppHelper;

namespace WpfApp
{
    public partial class App
    {
        /// <summary>The texts the windows show, from the program's language files (system/Language).</summary>
        public static MessageBag MessageBag { get; } = new MessageBag(Path.Combine(PathExt.appDir, ConstValue.Language));
    }
}
