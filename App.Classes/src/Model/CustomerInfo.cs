/*
 * SQLite table row for a customer, filled from a customer DTO plus a device ID.
 */
using SQLite.Net.Attributes;

namespace App.Classes.Model
{
	[Table("CustomerInfo")]
	public class CustomerInfo
	{
		public CustomerInfo()
		{

		}

		/// <summary>
		/// Copies every DTO field except the key; customerId keeps its default until the
		/// AutoIncrement column assigns it on insert.
		/// </summary>
		public CustomerInfo(DTOs.Customer customer, string _deviceId)
		{
			code = customer.code;
			name = customer.name;
			address = customer.address;
			phoneNumber1 = customer.phoneNumber1;
			phoneNumber2 = customer.phoneNumber2;
			phoneNumber3 = customer.phoneNumber3;
			phoneNumber4 = customer.phoneNumber4;
			taxCode = customer.taxCode;

			deviceId = _deviceId;
		}

		[AutoIncrement, Unique, PrimaryKey]
		public int customerId { get; set; }

		/// <summary>
		/// The database's NOT NULL constraint makes inserts without code or name fail.
		/// </summary>
		[NotNull]
		public string code { get; set; }

		[NotNull]
		public string name { get; set; }

		public string deviceId { get; set; }

		public string address { get; set; }

		public string phoneNumber1 { get; set; }

		public string phoneNumber2 { get; set; }

		public string phoneNumber3 { get; set; }

		public string phoneNumber4 { get; set; }

		/// <summary>
		/// Returns the first non-empty number in order 1 to 4, e.g. phoneNumber1 "" and
		/// phoneNumber2 set gives phoneNumber2, or null if all four are empty.
		/// </summary>
		public string phoneNumber
		{
			get
			{
				if (!string.IsNullOrEmpty(phoneNumber1)) return phoneNumber1;
				else if (!string.IsNullOrEmpty(phoneNumber2)) return phoneNumber2;
				else if (!string.IsNullOrEmpty(phoneNumber3)) return phoneNumber3;
				else if (!string.IsNullOrEmpty(phoneNumber4)) return phoneNumber4;
				else return null;
			}
		}
		public string taxCode { get; set; }
	}
}
