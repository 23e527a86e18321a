// Stand-in for Mirror.NetworkMessage: the mark of a struct that is sent between client and server.
namespace Mirror
{
    public interface NetworkMessage { }
}
