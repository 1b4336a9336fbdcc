/*
 * Joins the parts with an underscore: "user" and "7" give "user_7".
 */
namespace MiriRen.Lib
{
    public partial class Util
    {
        public static string GetUserCompUniqueID(string username, string uniqueID)
        {
            return username + "_" + uniqueID;
        }
    }
}
