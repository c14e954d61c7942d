/*
 * Base class that stores a server object for derived client classes to use.
 */
namespace AsyncGen
{
  public class ClientBase<TServer>
  {
    protected readonly TServer Server;
    protected ClientBase(TServer server)
    {
      this.Server = server;
    }
  }
}
