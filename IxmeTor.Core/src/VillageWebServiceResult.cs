/*
 * Village data in a web service reply; coordinates arrive as strings and the default map zoom as a
 * whole number of kilometres.
 */
namespace IxmeTor.Core
{
    public class VillageWebServiceResult : WebServiceResult
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Landsbylift { get; set; }
        public int DefaultMapZoomInKilometres { get; set; }
    }
}
