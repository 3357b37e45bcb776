/*
 * Web service reply to a user update, with the village data attached.
 */
namespace IxmeTor.Core
{
    public class UpdateUserWebServiceResult : WebServiceResult
    {
        public VillageWebServiceResult Village { get; set; }
    }
}
