/*
 * Plain result holders for a subscription, a phone-number lookup and a trial request. None of them
 * is serializable.
 */
using System;

namespace MiriRen.Entities
{
    public class SubscribedService
    {
        public int Version { get; set; }
        /// <summary>
        /// Nullable here, unlike LicenseInfo.ExpiredDate, so a missing expiry stays null.
        /// </summary>
        public DateTime? ExpiredDate { get; set; }
    }

    public class PhoneNumberResult
    {
        public bool Succeeded { get; set; }
        public string PhoneNumber { get; set; }
        public bool Confirmed { get; set; }
    }

    public class RequestTrialResult
    {
        public bool Succeeded { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
