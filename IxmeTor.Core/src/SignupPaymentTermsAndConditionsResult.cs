/*
 * Web service reply that carries the signup payment terms text.
 */
namespace IxmeTor.Core
{
    public class SignupPaymentTermsAndConditionsResult : WebServiceResult
    {
        public string TermAndCondition { get; set; }
    }
}
