/*
 * Describes one company linked to an institution, identified by institution ID, symbol and names,
 * with SubInstitutionType classifying the kind of link. Each value is a plain property backed by
 * its own private field. Ownership, share count and charter capital are nullable, so unknown
 * figures stay null, while IsListed defaults to false.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using System.ComponentModel;
using TelriDex.Api.Models;

namespace TelriDex.Api.Models.Company
{
    public class SubCompanyInfo
    {
        private int _InstitutionID;
        private string _Symbol;
        private string _Exchange;
        private string _CompanyName;
        private string _ShortName;
        private string _InternationalName;
        private string _CompanyProfile;
        /// <summary>
        /// A new instance holds Subsidiary here, the enum member with value 0, not Unknown, until
        /// Type is set.
        /// </summary>
        private SubInstitutionType _Type;
        private double? _Ownership;
        private double? _Shares;
        private bool _IsListed;
        private double? _CharterCapital;

        [Description("ID của tổ chức")]
        public int InstitutionID { get => _InstitutionID; set => _InstitutionID = value; }

        [Description("Mã chứng khoán")]
        public string Symbol { get => _Symbol; set => _Symbol = value; }

        [Description("Sàn niêm yết")]
        public string Exchange { get => _Exchange; set => _Exchange = value; }

        [Description("Tên doanh nghiệp")]
        public string CompanyName { get => _CompanyName; set => _CompanyName = value; }

        [Description("Tên viết tắt")]
        public string ShortName { get => _ShortName; set => _ShortName = value; }

        [Description("Tên quốc tế")]
        public string InternationalName { get => _InternationalName; set => _InternationalName = value; }

        [Description("Hồ sơ doanh nghiệp")]
        public string CompanyProfile { get => _CompanyProfile; set => _CompanyProfile = value; }

        [Description("Loại hình công ty con")]
        public SubInstitutionType Type { get => _Type; set => _Type = value; }

        [Description("Tỉ lệ sở hữu")]
        public double? Ownership { get => _Ownership; set => _Ownership = value; }

        [Description("Số lượng cổ phiếu")]
        public double? Shares { get => _Shares; set => _Shares = value; }

        [Description("Đã niêm yết")]
        public bool IsListed { get => _IsListed; set => _IsListed = value; }

        [Description("Vốn điều lệ")]
        public double? CharterCapital { get => _CharterCapital; set => _CharterCapital = value; }

    }
    /// <summary>
    /// Members take implicit values 0 to 4 in declaration order, so inserting or reordering members
    /// changes their numeric values. Unknown is the last member, not the default.
    /// </summary>
    public enum SubInstitutionType
    {
        [Description("Công ty con")]
        Subsidiary,
        [Description("Công ty liên kết")]
        Linked,
        [Description("Công ty liên doanh")]
        Venture,
        [Description("Công ty đầu tư góp vốn")]
        Investment,
        [Description("Chưa xác định")]
        Unknown
    }
}
