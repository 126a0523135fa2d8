namespace AppControl
{
    /// <summary>
    /// FIR 幅频响应: the panel the WPF MyFIRPannel view holds (FirPan). It draws nothing.
    /// </summary>
    public class MyFIRPannel
    {
    }
}
