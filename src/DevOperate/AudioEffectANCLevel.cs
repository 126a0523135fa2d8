namespace DevOperate
{
    /// <summary>The levels of the noise-cancelling (ANC) effect, in the order the device numbers them (from 0).</summary>
    public enum AudioEffectANCLevel
    {
        Low,
        Middle,
        High,
    }
}
