using System;
using System.Windows;

namespace WpfApp.Form
{
    /// <summary>A question to the user, answered Yes or No; Callback gets the answer (a bool) when the window closes.</summary>
    public class ResizePromptWindow : ConfirmWindow
    {
        /// <summary>A question over the window that holds owner.</summary>
        public ResizePromptWindow(FrameworkElement owner)
            : base(owner == null ? null : GetWindow(owner), GetStr("Yes"), GetStr("No"))
        {
            Closed += (s, e) => Callback?.Invoke(Answer);
        }

        /// <summary>Gets the answer (true for Yes) when the window closes.</summary>
        public Action<object> Callback { get; set; }

        /// <summary>The text of key from the program's resources (the key itself when there is none).</summary>
        public static string GetStr(string key)
        {
            return SysMess.SysResource.GetSr(key);
        }
    }
}
