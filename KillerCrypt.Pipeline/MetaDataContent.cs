using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace KillerCrypt
{
    /// <summary>
    /// Reads a stage or level file, the XmlSerializer form of its metadata type.
    /// </summary>
    public abstract class MetaDataImporter<T> : ContentImporter<T>
    {
        public override T Import(string filename, ContentImporterContext context)
        {
            using (FileStream stream = File.OpenRead(filename))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// Writes the metadata as XmlSerializer's XML, which the game's reader deserializes from the
    /// rest of the content file.
    /// </summary>
    public abstract class MetaDataWriter<T> : ContentTypeWriter<T>
    {
        protected override void Write(ContentWriter output, T value)
        {
            new XmlSerializer(typeof(T)).Serialize(output.BaseStream, value);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "KillerCrypt." + typeof(T).Name + "ContentReader, KillerCrypt";
        }
    }

    [ContentImporter(".xml", DisplayName = "Stage MetaData Importer", DefaultProcessor = "PassThroughProcessor")]
    public class StageMetaDataImporter : MetaDataImporter<StageMetaData>
    {
    }

    [ContentImporter(".xml", DisplayName = "Level MetaData Importer", DefaultProcessor = "PassThroughProcessor")]
    public class LevelMetaDataImporter : MetaDataImporter<LevelMetaData>
    {
    }

    [ContentTypeWriter]
    public class StageMetaDataWriter : MetaDataWriter<StageMetaData>
    {
    }

    [ContentTypeWriter]
    public class LevelMetaDataWriter : MetaDataWriter<LevelMetaData>
    {
    }
}
