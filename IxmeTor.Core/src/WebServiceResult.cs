/*
 * Base web service reply: a success flag and its list of errors.
 */
namespace IxmeTor.Core
{
    using System.Collections.Generic;

    public class WebServiceResult
    {
        public bool Success { get; set; }
        public IList<WebServiceErrorResult> Errors { get; set; }
    }
}
