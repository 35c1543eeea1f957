using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace IXVANOR.Json
{
    public static class Parser
    {
        /// <summary>
        /// Writes a data contract as JSON text; dictionaries are written as plain JSON objects when
        /// <paramref name="useSimpleDictionaryFormat"/> is set.
        /// </summary>
        public static string Parse(object objToParse, bool useSimpleDictionaryFormat)
        {
            var serializer = new DataContractJsonSerializer(objToParse.GetType(),
                new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = useSimpleDictionaryFormat });
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, objToParse);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
