/*
 * Contract whose single method returns an HttpClientHandler, for building HTTP clients.
 */
using System.Net.Http;

namespace PrivaVel.Services
{
    public interface IHTTPClientHandlerCreationService
    {
        HttpClientHandler GetInsecureHandler();
    }
}
