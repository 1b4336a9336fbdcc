using IdentityModel.Client;
using System.Net.Http;
using System.Threading.Tasks;

namespace MiriRen.Trading
{
    /// <summary>
    /// Asks the token endpoint for access and refresh tokens with the user's name and password
    /// (OAuth2 password grant). Errors come back in the response (IsError), not as exceptions.
    /// </summary>
    public static class TokenManager
    {
        private const string ClientId = "miriren";

        public static async Task<TokenResponse> RequestToken(string endpoint, string userName, string password)
        {
            using (var httpClient = new HttpClient())
            {
                return await httpClient.RequestPasswordTokenAsync(new PasswordTokenRequest
                {
                    Address = endpoint,
                    ClientId = ClientId,
                    UserName = userName,
                    Password = password
                });
            }
        }
    }
}
