/*
 * Holds the OTP together with the old and new password strings for a password change.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoMobileChangePawordUserNonAD
    {
        public string OTP { get; set; }
        public string NewPassword { get; set; }
        public string OldPassword { get; set; }
    }
}
