namespace AppControl
{
    /// <summary>What a status light shows, from off to the worst: signal (green), muted or near clipping (yellow), clipping (red).</summary>
    public enum Status
    {
        OFF,
        Green,
        Yellow,
        Red,
    }
}
