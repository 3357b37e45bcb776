using System.IO;
using Newtonsoft.Json;

namespace IxmeTor.Core
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Reads the whole stream as JSON; an empty body gives the default value.
        /// </summary>
        public static T ReadJsonFromStream<T>(this Stream stream)
        {
            using (var reader = new StreamReader(stream))
            using (var jsonReader = new JsonTextReader(reader))
            {
                return new JsonSerializer().Deserialize<T>(jsonReader);
            }
        }
    }
}
