namespace CalsaVel.Support
{
    /// <summary>
    /// Represents a pre processor that should be called before any activity should happen.
    /// </summary>
    public interface IPreProcessor
    {
        /// <summary>
        /// The method to process this pre processor.
        /// </summary>
        void PreProcess();
    }
}
