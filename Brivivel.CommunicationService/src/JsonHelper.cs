/*
 * Wraps Newtonsoft.Json so errors are printed to the console instead of thrown: GetJson gives null
 * and ParseFromJson gives default(T) when conversion fails.
 */
using System;
using System.Text;

namespace Brivivel.CommunicationService
{
    public class JsonHelper
    {
        public static string GetJson<T>(T obj)
        {
            string json = null;
            try
            {
                json = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return json;
        }

        public static T ParseFromJson<T>(string szJson)
        {
            T t = default(T);
            try
            {
                t = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(szJson);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return t;
        }

        public static T ParseFromJson<T>(byte[] bytes)
        {
            // Null or empty input returns default(T) without parsing; any other bytes are decoded
            // as UTF-8 and passed to the string overload.
            if (bytes == null || bytes.Length == 0)
            {
                return default(T);
            }

            return ParseFromJson<T>(UTF8Encoding.UTF8.GetString(bytes));
        }
    }
}
