/*
 * Plain record holding a nullable int Id and FullName and Token strings.
 */
namespace JalleVia.Models
{
   public class DM_UserByPhuongXaID
    {
        public int? Id { get; set; }
        public string FullName { get; set; }
        public string Token { get; set; }
    }
}
