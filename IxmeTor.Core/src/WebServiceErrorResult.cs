/*
 * One error in a web service reply: the property, the attempted value and the message; ToString
 * yields only the message.
 */
namespace IxmeTor.Core
{
    public class WebServiceErrorResult
    {
        public int AttemptedValue { get; set; }

        public string ErrorMessage { get; set; }

        public string PropertyName { get; set; }

        public override string ToString()
        {
            return this.ErrorMessage;
        }
    }
}
