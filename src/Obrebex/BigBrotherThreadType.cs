namespace Obrebex
{
    /// <summary>
    /// Which engine cycle ticks a BigBrotherThread.
    /// </summary>
    public enum BigBrotherThreadType
    {
        Update,
        FixedUpdate,
        LateUpdate,
        Coroutine
    }
}
