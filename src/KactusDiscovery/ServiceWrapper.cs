using System.ServiceModel;


namespace KactusDiscovery
{
    /// <summary>
    /// This builds the channel of the contract T to the application server at host and port. The
    /// contract needs a session, so the binding is net.tcp.
    /// </summary>
  public class ServiceWrapper<T>
  {
      public T Channel { get; private set; }

      public ServiceWrapper(string host, string port)
      {
          ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
              new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name));
          KnownTypesBehavior.Apply(factory.Endpoint.Contract);
          Channel = factory.CreateChannel();
      }
  }
}
