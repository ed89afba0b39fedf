/*
 * Declares a five-value int-backed stage enum and a public struct pairing a native pointer with an
 * integer index.
 */
namespace App.Licensing
{
    internal enum ResultStage : int
    {
        PhaseOne = 0,
        PhaseTwo = 1,
        PhaseThree = 2,
        PhaseFour = 3,
        PhaseFive = 4
    }
    public struct NativeHandle
    {
        public System.IntPtr Handle;
        public int Index;
    }
}
