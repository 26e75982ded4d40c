namespace Seldenex.AppServer
{
    /// <summary>
    /// Attribute to identify events to be exported to spread logger.
    /// This attribute may only be declared on events.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Event)]
    public class PublishedEventAttribute : System.Attribute
    {
        /// <summary>
        /// It takes no arguments; its presence alone marks the event.
        /// </summary>
        public PublishedEventAttribute()
        {
        }
    }
}
