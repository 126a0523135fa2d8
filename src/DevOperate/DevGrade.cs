namespace DevOperate
{
    /// <summary>The device families some dialogs treat apart, named as their models are (DevMess.GetDevGrade).</summary>
    public enum DevGrade
    {
        None = 0,
        ProCamera,
        PA555T1,
        MiPro,
        TiPro,
    }
}
