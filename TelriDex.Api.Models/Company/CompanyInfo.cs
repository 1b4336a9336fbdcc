/*
 * Holds one company's profile and stock-listing data as a plain set of settable properties with no
 * logic. Each property carries a System.ComponentModel Description attribute with a Vietnamese
 * label, which reflection or TypeDescriptor can read to caption the field.
 */
using System;
using System.ComponentModel;

namespace TelriDex.Api.Models.Company
{
	/// <summary>
	/// Strings default to null, and the nullable number and date properties stay null when no value
	/// is supplied, so callers must tell "unknown" apart from zero or an early date.
	/// </summary>
	public class CompanyInfo
	{
		[Description("Mã chứng khoán")]
		public string Symbol { get; set; }
		[Description("Mã ngành ICB")]
		public string ICBCode { get; set; }
		[Description("Tên doanh nghiệp")]
		public string CompanyName { get; set; }
		[Description("Tên viết tắt của doanh nghiệp")]
		public string ShortName { get; set; }
		[Description("Tên quốc tế của doanh nghiệp")]
		public string InternationalName { get; set; }
		[Description("Trụ sở")]
		public string HeadQuarters { get; set; }
		[Description("Điện thoại")]
		public string Phone { get; set; }
		[Description("Fax")]
		public string Fax { get; set; }
		[Description("Email")]
		public string Email { get; set; }
		[Description("Website")]
		public string WebAddress { get; set; }
		[Description("Tổng quan")]
		public string Overview { get; set; }
		[Description("Lịch sử hình thành")]
		public string History { get; set; }
		[Description("Ngành nghề kinh doanh")]
		public string BusinessAreas { get; set; }
		[Description("Số nhân viên")]
		public long? Employees { get; set; }
		[Description("Số chi nhánh")]
		public int? Branches { get; set; }
		[Description("Ngày thành lập")]
		public DateTime? EstablishmentDate { get; set; }
		[Description("Số đăng ký kinh doanh")]
		public string BusinessLicenseNumber { get; set; }
		[Description("Ngày cấp đăng ký kinh doanh")]
		public DateTime? DateOfIssue { get; set; }
		[Description("Mã số thuế")]
		public string TaxIDNumber { get; set; }
		[Description("Vốn điều lệ")]
		public double? CharterCapital { get; set; }
		[Description("Ngày niêm yết")]
		public DateTime? DateOfListing { get; set; }
		[Description("Sàn niêm yết")]
		public string Exchange { get; set; }
		[Description("Giá niêm yết")]
		public double? InitialListingPrice { get; set; }
		[Description("Khối lượng niêm yết")]
		public double? ListingVolume { get; set; }
		/// <summary>
		/// The three ownership ratios are independent properties, and nothing here checks that they
		/// add up to a whole.
		/// </summary>
		[Description("Tỉ lệ sở hữu nhà nước")]
		public double? StateOwnership { get; set; }
		[Description("Tỉ lệ sở hữu nước ngoài")]
		public double? ForeignOwnership { get; set; }
		[Description("Tỉ lệ sở hữu khác")]
		public double? OtherOwnership { get; set; }
		/// <summary>
		/// Unlike the nullable values above, IsListed is a plain bool, so an instance where it was
		/// never set reads as false (not listed) rather than unknown.
		/// </summary>
		[Description("Đã niêm yết")]
		public bool IsListed { get; set; }
	}
}
