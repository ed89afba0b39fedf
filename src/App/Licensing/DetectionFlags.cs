/*
 * Holds three switches, for head, body and number plate, as a mutable value type that is copied on
 * assignment. RedactionSettings embeds it, and ObjectDetector's tracking import takes the same
 * three booleans.
 */
namespace App.Licensing
{
    internal struct DetectionFlags
    {
        public bool IsHead { get; set; }

        public bool IsBody { get; set; }

        public bool IsNumberPlate { get; set; }

        public DetectionFlags(bool isHead, bool IsBody, bool IsNumberPlate)
        {
            IsHead = isHead;
            this.IsBody = IsBody;
            this.IsNumberPlate = IsNumberPlate;
        }

        /// <summary>
        /// Copies each field in turn, which gives the same result as plain assignment of the
        /// struct.
        /// </summary>
        public DetectionFlags(DetectionFlags toCopy)
        {
            IsHead = toCopy.IsHead;
            IsBody = toCopy.IsBody;
            IsNumberPlate = toCopy.IsNumberPlate;
        }
    }
}
