using System.Collections.Generic;

namespace AppControl
{
    /// <summary>The states of a firmware update, as its button shows them.</summary>
    public enum UpdateBtnState
    {
        Ready,
        Updating,
        Done,
        Failed,
    }

    /// <summary>The firmware update button's texts.</summary>
    public static class BtnUpdate
    {
        /// <summary>The text the button shows in each state.</summary>
        public static readonly IReadOnlyDictionary<UpdateBtnState, string> ButtonText = new Dictionary<UpdateBtnState, string>
        {
            { UpdateBtnState.Ready, "Start" },
            { UpdateBtnState.Updating, "Updating..." },
            { UpdateBtnState.Done, "Done" },
            { UpdateBtnState.Failed, "Failed" },
        };
    }
}
