// Stand-in for the fastJSON library (not served by any registry here): the two calls the
// project makes, handing on to Newtonsoft.Json with type names so ToObject gives back the
// type that ToJSON wrote.
namespace fastJSON
{
    using Newtonsoft.Json;

    public class JSON
    {
        public static readonly JSON Instance = new JSON();

        private readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects };

        public string ToJSON(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        public object ToObject(string json)
        {
            return JsonConvert.DeserializeObject(json, Settings);
        }
    }
}
