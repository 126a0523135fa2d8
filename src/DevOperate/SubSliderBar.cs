namespace DevOperate
{
    /// <summary>A range of a parameter's slider: where its scale starts (LowScaleVal) and how far its steps go (BtwScaleVal).</summary>
    public class SubSliderBar
    {
        public float LowScaleVal { get; set; }
        public float BtwScaleVal { get; set; }
    }
}
