/*
 * Plain data classes for a login request, a login result and a user-detail change, with no
 * behaviour. UserLogin_Result stores UserID as a string, while ChangeUser uses an int. Moving an
 * ID between them therefore needs a parse that fails on non-numeric text such as "u12".
 */
using ShareXayDung.Enums;

namespace ShareXayDung.Models
{
    public class UserLogin
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Imei { get; set; }
        public string Model { get; set; }
        public string Platform { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
        
    }

    public class UserLogin_Result
    {
        public string UserID { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
        /// <summary>
        /// The new and old token strings travel side by side; nothing here relates them or checks
        /// them.
        /// </summary>
        public string Token_New { get; set; }
        
        public string Token_Old { get; set; }

        public string Code { get; set; }
    }

    public class ChangeUser
    {
        public int UserID { get; set; }

        public string FullName { get; set; }

        public string Email { get; set; }

        public string Address { get; set; }

        public string Phone { get; set; }

        public string Avatar { get; set; }


    }
}
