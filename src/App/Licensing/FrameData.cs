/*
 * Carries one video frame through detection: the original image, the image passed to the detector,
 * the detector's result, optional scores and size values. DetectInFrame fills Output.
 * ProcessFrames takes these values paired with native frame pointers and hands them on with each
 * batch result. The struct holds OpenCV Mats, so its copy constructor and Dispose decide which
 * Mats are shared and which are released.
 */
using OpenCvSharp;
using System;

namespace App.Licensing
{
    public struct FrameData
    {
        public string Label;

        public Mat Source;

        public Mat Input;

        public Mat Output;

        public float[] Scores;

        public int Width;

        public int Height;

        public int TargetSize;

        public int SourceSize;

        /// <summary>
        /// Both size fields take paddedWidth, the width of the image the blob was made
        /// from, and paddedHeight is unused.
        /// </summary>
        public FrameData(string label, Mat source, Mat input, int width, int height, int paddedWidth, int paddedHeight, Mat output)
        {
            Label = label;
            Source = source;
            Input = input;
            Scores = null;
            Width = width;
            Height = height;
            Output = output;
            SourceSize = paddedWidth;
            TargetSize = paddedWidth;
        }

        /// <summary>
        /// Source and Input get their own clones and Scores gets a new array, but Output stays the
        /// same Mat as in toCopy. Source and Input must be non-null because they are cloned without
        /// a check.
        /// </summary>
        public FrameData(FrameData toCopy)
        {
            Label = toCopy.Label;
            Source = toCopy.Source.Clone();
            Input = toCopy.Input.Clone();
            Height = toCopy.Height;
            Width = toCopy.Width;
            SourceSize = toCopy.SourceSize;
            TargetSize = toCopy.TargetSize;
            Output = toCopy.Output;
            if (toCopy.Scores != null)
            {
                Scores = new float[toCopy.Scores.Length];
                Array.Copy(toCopy.Scores, 0, Scores, 0, toCopy.Scores.Length);
            }
            else
            {
                Scores = null;
            }
        }

        /// <summary>
        /// Errors from Release are swallowed so the plain fields are still reset. Because FrameData
        /// is a value type, the nulling affects only this copy, and other copies still hold the
        /// released Mats.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (!(Source is null))
                {
                    Source.Release();
                    Source = null;
                }
                if (!(Input is null))
                {
                    Input.Release();
                    Input = null;
                }
                if (!(Output is null))
                {
                    Output.Release();
                    Output = null;
                }
            }
            catch (Exception)
            {
            }
            Scores = null;
            Label = string.Empty;
            Height = 0;
            Width = 0;
        }
    }
}
