/*
 * Holds a weather description and temperature; Village carries one without storing it.
 */
namespace IxmeTor.Core
{
    public class Weather
    {
        public Weather()
        {
        }

        public string WeatherDescription { get; set; }
        public float Temperture { get; set; }

    }
}
