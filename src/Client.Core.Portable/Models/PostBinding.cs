using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Client.Core.Portable.Models
{
    /// <summary>
    /// What a post is bound to in its content, carried as base64 JSON; fields of a derived binding
    /// that a plain PostBinding does not know are kept, so that it converts back whole.
    /// </summary>
    public class PostBinding
    {
        [JsonExtensionData]
        private IDictionary<string, JToken> _otherFields;

        public string Type { get; set; }

        public string Title { get; set; }

        public string PageNumber { get; set; }

        [JsonIgnore]
        public int PageNumberAsInt
        {
            get
            {
                int result;
                if (int.TryParse(PageNumber, out result))
                {
                    return result - 1;
                }

                return -1;
            }
        }

        public static string ToBase64(PostBinding binding)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(binding)));
        }

        public static T FromBase64<T>(string data) where T : PostBinding
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(Convert.FromBase64String(data)));
        }
    }
}
