using System;
using System.Linq;
//needed for .Net file I/O
using System.IO;
//needed for XML
//needed for XML Serialization
using System.Xml.Serialization;


namespace KillerCrypt
{
    public class XMLObjectSerialization
    {
        /// <summary>
        /// objectType must be public with a parameterless constructor, or XmlSerializer throws.
        /// </summary>
        public static string Serialize(object serializableObject, System.Type objectType)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(objectType);

            using (StringWriter textWriter = new StringWriter())
            {
                xmlSerializer.Serialize(textWriter, serializableObject);
                textWriter.Flush();

                return textWriter.ToString();
            }
        }

        /// <summary>
        /// Deserializes an object from XML held in a string
        /// </summary>
        public static object Deserialize(string objectXML, System.Type objectType)
        {
            // Malformed XML causes an InvalidOperationException; the caller must cast the result
            // to objectType.
            XmlSerializer xmlSerializer = new XmlSerializer(objectType);
            StringReader textReader = new StringReader(objectXML);
            return xmlSerializer.Deserialize(textReader);


        }
    }
}
