namespace Scripts.Logic.GameObjects
{
    /// <summary>
    /// A still hoop.
    /// </summary>
    public class NormalRing : RingBase
    {
    }
}
