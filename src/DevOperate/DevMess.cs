namespace DevOperate
{
    /// <summary>A device: its identity and parameters.</summary>
    public class DevMess
    {
    }
}
