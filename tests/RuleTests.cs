/*
 * Checks two value types on their own, without a host: a list of masks must round-trip through its
 * XML form, with malformed or empty XML throwing, and a FrameData copy must clone its input
 * images, share its output image and release that output when it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using App.Licensing;
using OpenCvSharp;
using Xunit;

namespace EvneNor.Tests
{
    public class RuleTests
    {
        [Fact]
        public void MasksSurviveTheirXmlAndMalformedXmlThrows()
        {
            List<MaskingPoints> masks = new List<MaskingPoints>
            {
                new MaskingPoints(false, new List<System.Drawing.Point> { new System.Drawing.Point(1, 2), new System.Drawing.Point(3, 4), new System.Drawing.Point(5, 6) }),
                new MaskingPoints()
            };
            // The second mask is built with no arguments and comes back as a blur mask with no
            // points, which shows the defaults survive the round trip.
            List<MaskingPoints> back = MaskingConfig.DeserializeMasks(MaskingConfig.SerializeMasks(masks));
            Assert.Equal(2, back.Count);
            Assert.False(back[0].IsBlur);
            Assert.Equal(masks[0].Points, back[0].Points);
            Assert.True(back[1].IsBlur);
            Assert.Empty(back[1].Points);

            Assert.Throws<InvalidOperationException>(() => MaskingConfig.DeserializeMasks("<ArrayOfMaskingPoints>"));
            // An empty string throws the same exception as unclosed XML.
            Assert.Throws<InvalidOperationException>(() => MaskingConfig.DeserializeMasks(string.Empty));
        }

        [Fact]
        public void AFrameCopyClonesItsImagesSharesItsOutputAndReleasesOnce()
        {
            FrameData frame = new FrameData("camera", new Mat(4, 4, MatType.CV_8UC3), new Mat(2, 2, MatType.CV_32FC1), 416, 312, 416, 999, new Mat(1, 1, MatType.CV_8UC1));
            Assert.Equal(416, frame.Width);
            Assert.Equal(312, frame.Height);
            Assert.Equal(416, frame.SourceSize);
            Assert.Equal(416, frame.TargetSize);
            frame.Scores = new[] { 0.5f };

            FrameData copy = new FrameData(frame);
            Assert.NotSame(frame.Source, copy.Source);
            Assert.NotSame(frame.Input, copy.Input);
            // The output Mat is shared and not cloned, so disposing either frame frees it for
            // both.
            Assert.Same(frame.Output, copy.Output);
            // Scores is a new array holding the same values.
            Assert.NotSame(frame.Scores, copy.Scores);
            Assert.Equal(frame.Scores, copy.Scores);

            Mat output = copy.Output;
            // After Dispose the image and score references are null and the label is empty.
            copy.Dispose();
            Assert.Null(copy.Source);
            Assert.Null(copy.Output);
            Assert.Null(copy.Scores);
            Assert.Equal(string.Empty, copy.Label);
            // The shared output is freed even though the original frame still refers to it, while
            // the original's own cloned Source stays alive.
            Assert.True(output.IsDisposed);
            Assert.False(frame.Source.IsDisposed);
            // A second Dispose on the same frame must not throw.
            copy.Dispose();
        }
    }
}
