/*
 * Two constant messages, one for a wrong user ID or password and one for an empty user ID.
 */
namespace WebApiLib
{
    public class Constants
    {
        public const string IncorrectUserID = "Incorrect user ID or password";
        public const string UserIdCannotBeEmpty = "User ID can not be empty.";
    }
}
