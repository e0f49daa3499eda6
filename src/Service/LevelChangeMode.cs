namespace CalsaVel.Service
{
    /// <summary>
    /// Defines which level a change refers to.
    /// </summary>
    public enum LevelChangeMode
    {
        /// <summary>
        /// Explicit values keep stored or transmitted numbers stable if members are reordered.
        /// </summary>
        Current = 0,
        Next = 1,
        Previous = 2
    }
}
