/*
 * Bundles redaction choices into one value type: threshold, blur degree, on/off status, AI switch,
 * detection flags and mask regions.
 */
using EvneNor;
using System.Collections.Generic;

namespace App.Licensing
{
    internal struct RedactionSettings
    {
        public double Threshold;

        public int DegreeOfBlur;

        public bool Status;

        public bool IsAIEnable;

        public DetectionFlags Detections;

        private List<MaskingPoints> maskListRegions;

        public List<MaskingPoints> MaskListRegions { get => maskListRegions; set => maskListRegions = value; }

        public RedactionSettings(double threshold, bool status, bool isAIEnable, DetectionFlags detections)
        {
            maskListRegions = new List<MaskingPoints>();
            Threshold = threshold;
            // The constructor takes no blur value, so DegreeOfBlur always starts at 11 here.
            DegreeOfBlur = 11;
            Status = status;
            IsAIEnable = isAIEnable;
            Detections = detections;
        }

        public RedactionSettings(RedactionSettings toCopy)
        {
            // Copies the list but not the MaskingPoints objects in it, which stay shared with
            // toCopy. A default-constructed source has a null list and makes this throw.
            maskListRegions = new List<MaskingPoints>(toCopy.MaskListRegions);
            Threshold = toCopy.Threshold;
            DegreeOfBlur = toCopy.DegreeOfBlur;
            Status = toCopy.Status;
            IsAIEnable = toCopy.IsAIEnable;
            Detections = toCopy.Detections;
        }
    }
}
