using System;
using System.Runtime.CompilerServices;

namespace Ellavio.Common
{
  [Serializable]
  public class ConnectionChangedEventWrapper : MarshalByRefObject
  {
    private ConnectionChangedEventHandler onConnectionChangedLocal;

    public event ConnectionChangedEventHandler OnConnectionChangedLocal
    {
      // Synchronized locks this instance, so concurrent subscribe and unsubscribe calls cannot
      // lose a handler.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { onConnectionChangedLocal += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { onConnectionChangedLocal -= value; }
    }

    public ConnectionChangedEventWrapper()
    {
    }

    public void LocallyHandleConnectionChange(object sender, ConnectionChangedEventArgs e)
    {
      // Does nothing when no listener is attached. Read once, so a listener removed on another
      // thread meanwhile leaves no null to call.
      ConnectionChangedEventHandler handler = onConnectionChangedLocal;
      if (handler != null)
        handler(sender, e);
    }

    /// <summary>
    /// Returning null gives this remoted object an infinite lease, so listeners stay reachable
    /// across domains instead of expiring.
    /// </summary>
    public override object InitializeLifetimeService()
    {
      return null;
    }
  }
}
