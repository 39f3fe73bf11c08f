/*
 * Holds a shipping document's format, type and optional label for Newtonsoft JSON serialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace TForce.Models.Shipping
{
    public class DocumentSpec
    {
        public string format { get; set; }
        public string type { get; set; }
        /// <summary>
        /// A null label is left out of the JSON instead of being written as null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Label label { get; set; }
    }
}
