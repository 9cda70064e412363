/*
 * Converts objects to and from UTF-8 JSON text with DataContractJsonSerializer. Objects that
 * report themselves empty produce null instead of JSON text.
 */
using System.Text;
using System.Linq;
using Dalveno.ZALVONOR;

namespace Dalveno.ZALVONOR.Editors
{
    public class JsonHelper
    {
        public static string GetJsonString<T>(T obj)
        {
            // An IJsonEmptiable object whose IsEmpty returns true yields null instead of
            // serialized text, so callers must handle a null result.
            if (obj is IJsonEmptiable jsonEmptied && jsonEmptied.IsEmpty())
                return null;
            System.Runtime.Serialization.Json.DataContractJsonSerializerSettings serializerSettings = new System.Runtime.Serialization.Json.DataContractJsonSerializerSettings();
            // Type information is never emitted, so the JSON carries only data members; reading it
            // back relies on the T that the caller requests.
            serializerSettings.EmitTypeInformation = System.Runtime.Serialization.EmitTypeInformation.Never;
            System.Runtime.Serialization.Json.DataContractJsonSerializer ser = 
                new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T), serializerSettings);
            using (System.IO.MemoryStream streamMem = new System.IO.MemoryStream())
            {
                ser.WriteObject(streamMem, obj);
                return Encoding.UTF8.GetString(streamMem.ToArray());
            }
        }

        public static T RestoreStateFromJson<T>(string jsonString) where T : class
        {
            System.Runtime.Serialization.Json.DataContractJsonSerializer ser =
                new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T));
            using (System.IO.MemoryStream streamMem = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                // The as cast gives null instead of throwing when the deserialized object is not a
                // T; a null jsonString already throws in GetBytes.
                return ser.ReadObject(streamMem) as T;
            }
        }
    }
}
