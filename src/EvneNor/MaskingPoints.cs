/*
 * Describes one mask region as a list of points plus a blur flag, in a form that XmlSerializer
 * reads and writes with Points and Point element names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace EvneNor
{
    [Serializable]
    public class MaskingPoints
    {
        [XmlArray(ElementName = "Points")]
        [XmlArrayItem(ElementName = "Point")]
        public List<Point> Points { get; set; }

        public bool IsBlur { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. It sets IsBlur to true and starts
        /// with an empty point list.
        /// </summary>
        public MaskingPoints()
        {
            IsBlur = true;
            Points = new List<Point>();
        }

        public MaskingPoints(bool isBlur, List<Point> points)
        {
            Points = new List<Point>(points);
            IsBlur = isBlur;
        }

        /// <summary>
        /// Point is a struct, so the new list is a full copy, independent of toCopy.
        /// </summary>
        public MaskingPoints(MaskingPoints toCopy)
        {
            Points = new List<Point>(toCopy.Points);
            IsBlur = toCopy.IsBlur;
        }
    }
}
