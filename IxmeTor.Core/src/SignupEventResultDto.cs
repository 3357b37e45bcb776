/*
 * Signup outcome returned to the view model: success, error message and payment URL.
 */
namespace IxmeTor.Core
{
    public class SignupEventResultDto
    {
        public bool Success { get; set; }

        public string ErrorMessage { get; set; }

        public string PaymentUrl { get; set; }
    }
}
