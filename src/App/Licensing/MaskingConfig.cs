/*
 * Holds shared constants: the native library name that ObjectDetector's imports use, a scale, a
 * network input size and common frame sizes. It also converts lists of mask regions to and from
 * XML text.
 */
using EvneNor;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace App.Licensing
{
    internal static class MaskingConfig
    {
        public const string NativeLibraryName = "EvlelorRedaction.dll";

        public const double DefaultScale = 1.5;

        public const int DnnInputSize = 416;

        public const int SmallWidth = 640;

        public const int SmallHeight = 480;

        public const int QvgaWidth = 320;

        public const int QvgaHeight = 240;

        public const int VgaWidth = 640;

        public const int VgaHeight = 480;

        public const int HdWidth = 1280;

        public const int HdHeight = 720;

        public const int FullHdWidth = 1920;

        public const int FullHdHeight = 1080;

        /// <summary>
        /// XmlSerializer writes the list under its default root element, with each mask's points
        /// named by the attributes on MaskingPoints. The resulting text is what DeserializeMasks
        /// reads back.
        /// </summary>
        public static string SerializeMasks(List<MaskingPoints> masks)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<MaskingPoints>));
            using StringWriter stringWriter = new StringWriter();
            xmlSerializer.Serialize(stringWriter, masks);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Malformed XML makes Deserialize throw InvalidOperationException, and a null string makes
        /// StringReader throw.
        /// </summary>
        public static List<MaskingPoints> DeserializeMasks(string xml)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<MaskingPoints>));
            using StringReader textReader = new StringReader(xml);
            return (List<MaskingPoints>)xmlSerializer.Deserialize(textReader);
        }
    }
}
