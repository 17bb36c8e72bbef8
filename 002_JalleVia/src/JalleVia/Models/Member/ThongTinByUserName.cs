/*
 * Plain data shape for a user's details, with int ids and string contact fields and no behavior.
 */
namespace JalleVia.Models.Member
{
	public class ThongTinByUserName
	{
		public int Id { get; set; }       

        public string FullName { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string User_PortalID { get; set; }

        public string Address { get; set; }

        public int ChucVuID { get; set; }
    }
}
