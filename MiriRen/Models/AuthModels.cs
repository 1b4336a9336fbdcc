namespace MiriRen.Models
{
    public class LoginInput
    {
        public string Email { get; set; }

        public string Password { get; set; }
    }

    public class LoginResult
    {
        public bool Succeeded { get; set; }

        public string ErrorMessage { get; set; }

        public MiriRen.Entities.SubscribedService SubscribedService { get; set; }

        public string Token { get; set; }

        /// <summary>
        /// The query-string prefix that carries the login token to the SignalR hubs.
        /// </summary>
        public static string Current { get; } = "Token=";
    }

    public class UserMembership
    {
        public int Level { get; set; }
        public System.DateTime? EndDate { get; set; }
    }
}
