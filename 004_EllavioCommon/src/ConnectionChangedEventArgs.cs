/*
 * Carries whether a connection is up, and the reason it changed, as event data. Both values are
 * set once in the constructor and can only be read afterwards.
 */
using System;

namespace Ellavio.Common
{
  public class ConnectionChangedEventArgs : EventArgs
  {
    private bool isConnected;
    private ConnectionChangedEventReason reason;

    public ConnectionChangedEventArgs(bool isConnected, ConnectionChangedEventReason reason)
    {
      this.isConnected = isConnected;
      this.reason = reason;
    }

    public bool IsConnected
    {
      get { return isConnected; }
    }

    public ConnectionChangedEventReason Reason
    {
      get { return reason; }
    }
  }
}
