/*
 * Abstracts HTTP GET and POST as IEnumerator routines the caller steps through, delivering each
 * result as a RESTResponse to a listener callback.
 */
using System.Collections;
using System.Collections.Generic; 

namespace Swrve
{
    namespace REST
    {
        public interface IRESTClient
        {
            IEnumerator Get(string url, System.Action<RESTResponse> listener);
            IEnumerator Post(string url, byte[] encodedData, Dictionary<string, string> headers, System.Action<RESTResponse> listener);
        
        }
    }
}
