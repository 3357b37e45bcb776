/*
 * Web service reply to a signup, adding the signup id and the payment URL.
 */
namespace IxmeTor.Core
{
    public class SignupEventWebServiceResult : WebServiceResult
    {
        public string SignupEventId { get; set; }

        public string PaymentUrl { get; set; }
    }
}
