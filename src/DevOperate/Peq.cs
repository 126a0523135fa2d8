namespace DevOperate
{
    /// <summary>
    /// One PEQ band of a channel as the device holds it. Its values are added as their readers come
    /// into the build (FrmEQ and the EQ view read none yet).
    /// </summary>
    public class Peq
    {
    }
}
