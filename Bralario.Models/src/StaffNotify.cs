namespace Bralario.Models
{
	/// <summary>
	/// Data for a staff notification email, including a token.
	/// </summary>
	public class StaffNotify
	{
		public string Email { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string UserName { get; set; }
		public string Token { get; set; }
	}
}
