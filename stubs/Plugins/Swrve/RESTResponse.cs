// Stand-in for the Swrve analytics SDK: the reply type that IRESTClient in src/Swrve names
namespace Swrve.REST
{
    public class RESTResponse { }
}
