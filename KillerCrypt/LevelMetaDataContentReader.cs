/*
 * Loads LevelMetaData content by running XmlSerializer over the content stream; the existing
 * instance passed in is ignored, and a new object is returned.
 */
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Content;

namespace KillerCrypt
{
    public class LevelMetaDataContentReader : ContentTypeReader<LevelMetaData>
    {
        protected override LevelMetaData Read(ContentReader input, LevelMetaData existingInstance)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(LevelMetaData));
            return (LevelMetaData)deserializer.Deserialize(input.BaseStream);
        }
    }
}
