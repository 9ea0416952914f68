using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Content;

namespace KillerCrypt
{
    /// <summary>
    /// Reads the content being imported into the new project.
    /// </summary>
    /// <remarks>
    /// The type is marked as public to allow for it be utilized as a referenced type.
    /// </remarks>
    public class StageMetaDataContentReader : 
        ContentTypeReader<StageMetaData>
    {
        /// <summary>
        /// Initializes the content type reader.
        /// </summary>
        /// <param name="input">Input stream to read from.</param>
        /// <param name="existingInstance">
        /// The existing object to read into, or null to create a new object.
        /// </param>
        protected override StageMetaData Read(ContentReader input, 
            StageMetaData existingInstance)
        {
            // The stored content is read back as XML and turned into StageMetaData by
            // XmlSerializer, rather than field by field from the binary reader.
            XmlSerializer serializer = 
                new XmlSerializer(typeof(StageMetaData));
            XmlReaderSettings settings = new XmlReaderSettings();
            // Prohibiting DTDs and clearing the resolver keeps the parser from expanding entities
            // or fetching external resources; a document with a DTD throws instead.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(input.BaseStream, settings))
            {
                // existingInstance is never used, so each read returns a new object.
                return (StageMetaData)serializer.Deserialize(reader);
            }
        }
    }
}
