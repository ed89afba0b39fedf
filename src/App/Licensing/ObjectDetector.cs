/*
 * Owns a native detector handle and feeds frames to it, either one FrameData at a time or as
 * batches of native frame pointers that a polling loop takes from a queue. The constructor creates
 * the handle from a model path. Detection calls wrap the native result in an OpenCV Mat and mostly
 * swallow errors, leaving the native error text readable through GetLastError. The handle is freed
 * once, by Dispose or by the finalizer, and the other members depend on it.
 */
using Localization;
using OpenCvSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace App.Licensing
{
    public class ObjectDetector : IDisposable
    {
        /// <summary>
        /// Lets DetectCameras show its failure message box at most once per detector. It starts
        /// true and is cleared after the first show.
        /// </summary>
        private bool showErrorMessage;
        private IntPtr detectorHandle;
        /// <summary>
        /// ProcessFrames keeps looping until this is set to true from outside.
        /// </summary>
        public bool IsStopped;

        [DllImport(MaskingConfig.NativeLibraryName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "CSEvlelorObjectDetection")]
        public static extern IntPtr CSEvlelorObjectDetection(string modelPath, out IntPtr error);

        [DllImport(MaskingConfig.NativeLibraryName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CSEvlelorObjectDetection_LoadDnnModel")]
        public static extern IntPtr CSEvlelorObjectDetection_LoadDnnModel(IntPtr detector);

        [DllImport(MaskingConfig.NativeLibraryName, EntryPoint = "CSEvlelorObjectDetection_DetectSingleBlobDetection")]
        public static extern IntPtr CSEvlelorObjectDetection_DetectSingleBlobDetection(IntPtr detector, IntPtr blob, out IntPtr output);

        [DllImport(MaskingConfig.NativeLibraryName, EntryPoint = "CSEvlelorObjectDetection_DetectMultiCamera")]
        public static extern void CSEvlelorObjectDetection_DetectMultiCamera(IntPtr detector, IntPtr[] frames, int frameCount, out int count, out IntPtr output);

        [DllImport(MaskingConfig.NativeLibraryName, EntryPoint = "CSEvlelorObjectGetExceptionErrors")]
        public static extern IntPtr CSEvlelorObjectGetExceptionErrors(IntPtr detector);

        [DllImport(MaskingConfig.NativeLibraryName, EntryPoint = "CSEvlelorObjectDetectionDispose")]
        public static extern void CSEvlelorObjectDetectionDispose(IntPtr detector);

        [DllImport(MaskingConfig.NativeLibraryName, EntryPoint = "CSEvlelorObjectDetection_DetectSingleCamera")]
        public static extern IntPtr CSEvlelorObjectDetection_DetectSingleCamera(IntPtr detector, IntPtr input, out IntPtr output);

        [DllImport(MaskingConfig.NativeLibraryName, EntryPoint = "CSEvlelorObjectDetection_TrackCamera")]
        public static extern IntPtr CSEvlelorObjectDetection_TrackCamera(IntPtr output, int targetSize, int sourceSize, bool isHead, bool isBody, bool isNumberPlate);

        public ObjectDetector(string modelPath)
        {
            IntPtr errorPointer = IntPtr.Zero;
            showErrorMessage = true;
            try
            {
                // errorPointer is read only if this call throws a managed exception. The rethrown
                // plain Exception carries the native text when there is any, and the original
                // message otherwise.
                detectorHandle = CSEvlelorObjectDetection(modelPath, out errorPointer);
            }
            catch (Exception ex)
            {
                if (errorPointer != IntPtr.Zero)
                {
                    throw new Exception(Marshal.PtrToStringAnsi(errorPointer));
                }
                throw new Exception(ex.Message);
            }
            IsStopped = false;
        }

        public void ProcessFrames(ConcurrentQueue<IEnumerable<(FrameData, IntPtr)>> inputQueue, ConcurrentQueue<(Mat, IEnumerable<FrameData>)> outputQueue)
        {
            while (!IsStopped)
            {
                try
                {
                    if (inputQueue.TryDequeue(out IEnumerable<(FrameData, IntPtr)> batch))
                    {
                        try
                        {
                            IntPtr[] pointers = batch.Select(((FrameData, IntPtr) entry) => entry.Item2).ToArray();
                            // Keeps the output queue short. When it already holds three entries,
                            // the oldest is removed and its result Mat is disposed before the new
                            // one goes in: 3 becomes 2, then 3 again. With this loop as the only
                            // producer, the queue therefore never grows past three.
                            if (outputQueue.Count > 2 && outputQueue.TryDequeue(out var dropped))
                            {
                                dropped.Item1.Dispose();
                            }
                            // Both Select calls are lazy. The FrameData sequence paired with the
                            // result is evaluated again from batch each time it is enumerated, in
                            // the same order as the pointers sent to the native call.
                            outputQueue.Enqueue((DetectCameras(pointers), batch.Select(((FrameData, IntPtr) entry) => entry.Item1)));
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        // Waits 10 ms when no batch is queued, so the loop polls instead of
                        // spinning.
                        Thread.Sleep(10);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public void DetectInFrame(ref FrameData frame)
        {
            try
            {
                // Passes the raw pixel pointer of Input. If the native call returns a null output
                // pointer, frame.Output keeps its previous value. The ref parameter makes the new
                // Output visible in the caller's struct.
                CSEvlelorObjectDetection_DetectSingleCamera(detectorHandle, frame.Input.Data, out IntPtr output);
                if (output != IntPtr.Zero)
                {
                    frame.Output = Mat.FromNativePointer(output);
                }
            }
            catch (Exception ex)
            {
                GetLastError();
                Console.WriteLine(ex.Message);
            }
        }

        public string GetLastError()
        {
            return Marshal.PtrToStringAnsi(CSEvlelorObjectGetExceptionErrors(detectorHandle));
        }

        /// <summary>
        /// Calls the native model-loading export for this handle and returns the text it reports,
        /// or null for a null pointer.
        /// </summary>
        public string LoadModelMessage()
        {
            return Marshal.PtrToStringAnsi(CSEvlelorObjectDetection_LoadDnnModel(detectorHandle));
        }

        /// <summary>
        /// Always returns a Mat and never null: an empty one when the native call gives no output
        /// or throws.
        /// </summary>
        public Mat DetectCameras(IntPtr[] frames)
        {
            Mat result = new Mat();
            int count = 0;
            try
            {
                CSEvlelorObjectDetection_DetectMultiCamera(detectorHandle, frames, frames.Length, out count, out IntPtr output);
                if (output != IntPtr.Zero)
                {
                    result = Mat.FromNativePointer(output);
                }
            }
            catch (Exception)
            {
                if (showErrorMessage)
                {
                    // MessageBox.Show blocks the calling thread until it is dismissed, which
                    // pauses ProcessFrames when that loop is the caller.
                    MessageBox.Show(StringTable.GetString0());
                    showErrorMessage = false;
                }
                GetLastError();
            }
            return result;
        }

        public void Dispose()
        {
            ReleaseResources(disposing: true);
        }

        /// <summary>
        /// Zeroing the handle makes a second call do nothing. With disposing true, the finalizer is
        /// suppressed and a full garbage collection is forced. The finalizer path frees only the
        /// native handle.
        /// </summary>
        protected virtual void ReleaseResources(bool disposing)
        {
            if (detectorHandle != IntPtr.Zero)
            {
                CSEvlelorObjectDetectionDispose(detectorHandle);
                detectorHandle = IntPtr.Zero;
            }
            if (disposing)
            {
                GC.SuppressFinalize(this);
                GC.Collect();
            }
        }

        ~ObjectDetector()
        {
            ReleaseResources(disposing: false);
        }
    }
}
