using System.Linq;
using RaldaRex.Devices.BioRadio.Configuration;
using System.Web.Script.Serialization;

namespace BioCapture {
    /// <summary>
    /// Allows the serialization of <see cref="BioRadioConfiguration"/> objects to and from JSON formatted strings.
    /// </summary>
    public class BioRadioConfigurationJsonConverter {
        /// <summary>
        /// GetJson and DeserializeJson share this one serializer, so the registered converter
        /// governs both directions.
        /// </summary>
        public BioRadioConfigurationJsonConverter() {
            jsSerializer = new JavaScriptSerializer();
            // Adds custom handling for BioRadioConfiguration's serialization.
            jsSerializer.RegisterConverters(new JavaScriptConverter[] {
                new BioRadioConfigurationJavaScriptConverter()
                });
        }

        /// <summary>
        /// Gets the JSON serialized string of the <see cref="BioRadioConfiguration"/> object given.
        /// </summary>
        /// <param name="bioRadioConfiguration">The <see cref="BioRadioConfiguration"/> to serialize.</param>
        /// <returns>The JSON serialized string.</returns>
        public string GetJson(BioRadioConfiguration bioRadioConfiguration) {
            return jsSerializer.Serialize(bioRadioConfiguration);
        }

        /// <summary>
        /// Deserializes a JSON formatted string into a <see cref="BioRadioConfiguration"/> object.
        /// </summary>
        /// <param name="bioRadioConfiguration">The JSON serialized string.</param>
        /// <returns>The deserialized <see cref="BioRadioConfiguration"/>.</returns>
        public BioRadioConfiguration DeserializeJson(string bioRadioConfiguration) {
            // JavaScriptSerializer throws an ArgumentException on malformed JSON.
            return (BioRadioConfiguration)jsSerializer.Deserialize(bioRadioConfiguration, typeof(BioRadioConfiguration));
        }

        private JavaScriptSerializer jsSerializer;
    }
}
