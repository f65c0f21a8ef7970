namespace Brivivel.Events
{
    /// <summary>
    /// Handler of an event raised through <see cref="EventBus{TSender, TEventArgs}"/>.
    /// </summary>
    public delegate void CommonEventHandler<TSender, TEventArgs>(TSender sender, TEventArgs eventArgs);
}
