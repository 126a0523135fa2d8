namespace DevOperate
{
    /// <summary>The kind of work a command a dialog sends belongs to (carried in its frame).</summary>
    public enum Page : byte
    {
        /// <summary>Setting parameters.</summary>
        SetParams = 1,
    }
}
