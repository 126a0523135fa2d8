namespace DevOperate
{
    /// <summary>One frame sent to or received from a device.</summary>
    public class DataFrame
    {
    }
}
