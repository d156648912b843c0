using System.Collections.Generic;
using Newtonsoft.Json;

namespace Cynofen
{
    class JsonHelper
    {
        public static List<T> DeserializeJsonToList<T>(string json)
        {
            return JsonConvert.DeserializeObject<List<T>>(json);
        }
    }
}
