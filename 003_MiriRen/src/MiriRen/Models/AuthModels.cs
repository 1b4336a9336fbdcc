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
    }

    public class UserMembership
    {
        public int Level { get; set; }
        public System.DateTime? EndDate { get; set; }
    }
}
