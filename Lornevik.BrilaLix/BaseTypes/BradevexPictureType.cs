namespace Lornevik.BrilaLix.BaseTypes
{
    /// <summary>
    /// The result type from the notification callback - should be used to describe the result returned via the notification
    /// so that the IMD can determine how to save an image
    /// </summary>
    public enum BradevexPictureType
    {
        Unknown = 0,
        /// <summary>
        /// Front is pinned to 1, so Back, Inlay and CD become 2, 3 and 4.
        /// </summary>
        Front = 1,
        Back,
        Inlay,
        CD
    }
}
