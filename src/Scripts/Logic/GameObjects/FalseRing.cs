namespace Scripts.Logic.GameObjects
{
    /// <summary>
    /// A decoy: going through it scores nothing, and it may be passed by.
    /// </summary>
    public class FalseRing : RingBase
    {
        protected override bool IsDecoy
        {
            get { return true; }
        }
    }
}
