using System;
using System.Windows;

namespace WpfApp.Form
{
    /// <summary>A question the user confirms or cancels, shown without blocking; confirming runs its action.</summary>
    public class SelectFrmMess : ConfirmWindow
    {
        private readonly Action _action;

        /// <summary>A window that asks text and runs action when the user confirms.</summary>
        public SelectFrmMess(string text, Action action)
            : base(Application.Current?.MainWindow, SysMess.SysResource.GetSr(SysMess.SysResource.Okk), SysMess.SysResource.GetSr(SysMess.SysResource.cannel))
        {
            _action = action;
            Text = text;
        }

        protected override void OnConfirmed()
        {
            _action?.Invoke();
        }
    }
}
