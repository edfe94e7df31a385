namespace PELDENOR
{
    /// <summary>
    /// What a dispatched event hands its listeners.
    /// </summary>
    public class EventArgs
    {
        public object param;
    }
}
