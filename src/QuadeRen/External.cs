/*
 * Declares the P/Invoke entry points this program calls in three native libraries. Each
 * string-like argument is a raw IntPtr, so callers must copy text into unmanaged memory themselves
 * and release it after the call. Most functions return an Int32 status, GetResultString returns
 * bool, and ref parameters let the native side write values back.
 */
using System;
using System.Runtime.InteropServices; 

namespace QuadeRen
{
    /// <summary>
    /// Holds only extern declarations; none has a managed body, so every behaviour comes from the
    /// native export of the same name.
    /// </summary>
    internal static class External
    {

        [DllImport("WriteAMark.dll")]
        public static extern void FreeMemory(IntPtr memToFree);

        /// <summary>
        /// The two ref IntPtr arguments are written by the native call: callers pass locals and
        /// read them afterwards as native pointers, copying the data out with Marshal before use.
        /// </summary>
        [DllImport("WriteAMark.dll")]
        public static extern Int32 Get2DMIMark(Int32 companyToken, IntPtr serialNumber, IntPtr markTypePtr, IntPtr imageFormat, Int32 imageHeight, Int32 imageWidth, ref IntPtr twoDMIImagePtr, ref IntPtr sizeOf2DMIImagePtr);

        [DllImport("WriteAMark.dll")]
        public static extern Int32 Save2DMIMark(Int32 companyToken, IntPtr serialNumber, IntPtr markTypePtr, IntPtr imageFormat, Int32 imageHeight, Int32 imageWidth, Int32 leftMargin, Int32 topMargin, IntPtr filename);

        [DllImport("WriteAMark.dll")]
        public static extern Int32 Save2DMIMarkSet(Int32 companyToken,
            IntPtr markTypePtr,
            IntPtr imageFormat,
            Int32 imageHeight,
            Int32 imageWidth,
            Int32 leftMargin,
            Int32 topMargin,
            IntPtr fileExtension,
            IntPtr sourceFile,
            IntPtr destinationDirectory,
            Int32 benchmarkYN,
            Int32 logType);

        /// <summary>
        /// Matches Save2DMIMarkSet with optionalFileExtension and optionalDestinationDirectory
        /// inserted; arguments bind by position only, so two swapped IntPtr slots compile and pass
        /// silently.
        /// </summary>
        [DllImport("WriteAMark.dll")]
        public static extern Int32 Save2DMIMarkSets(Int32 companyToken,
            IntPtr markTypePtr,
            IntPtr imageFormat,
            Int32 imageHeight,
            Int32 imageWidth,
            Int32 leftMargin,
            Int32 topMargin,
            IntPtr fileExtension,
            IntPtr optionalFileExtension,
            IntPtr sourceFile,
            IntPtr destinationDirectory,
            IntPtr optionalDestinationDirectory, 
            Int32 benchmarkYN,
            Int32 logType);

        /// <summary>
        /// Takes 26 positional arguments whose order must match the native export exactly, since
        /// the marshaller cannot tell one IntPtr from another.
        /// </summary>
        [DllImport("WriteAMark.dll")]
        public static extern Int32 Print2DMIMarkSet(Int32 companyToken,
            IntPtr markTypePtr,
            IntPtr markTypeToPLTPtr,
            IntPtr imageFormat,
            Int32 imageHeight,
            Int32 imageWidth,
            Int32 leftMargin,
            Int32 topMargin,
            IntPtr fileExtension,
            IntPtr sourceFile,
            IntPtr destinationDirectory,
            Int32 benchmarkYN,
            Int32 logType,
            Int32 numCopies,
            Int32 printX,
            Int32 printY,
            IntPtr settingsColumnsCharPtr,
            IntPtr settingsRowsCharPtr,
            IntPtr settingsLeftMarginCharPtr,
            IntPtr settingsTopMarginCharPtr,
            IntPtr settingsStepXCharPtr,
            IntPtr settingsStepYCharPtr,
            IntPtr settingsTextXCharPtr,
            IntPtr settingsTextYCharPtr,
            IntPtr settingsFontSizeCharPtr,
            IntPtr settingsPrintTypePtr);

        [DllImport("ConfigAuth.dll")]
        public static extern Int32 LoadConfiguration(IntPtr filename);

        [DllImport("ConfigAuth.dll")]
        public static extern Int32 SaveConfiguration(IntPtr filename);

        /// <summary>
        /// The count arrives through the ref parameter, separately from the Int32 status return.
        /// </summary>
        [DllImport("ConfigAuth.dll")]
        public static extern Int32 GetNumberMarksRemaining(Int32 token, ref Int32 numberMarksRemaining);

        [DllImport("ConfigAuth.dll")]
        public static extern Int32 ValidateMachine();

        /// <summary>
        /// bufResultString is passed by value, so the caller allocates it; bufferSize goes by ref
        /// and may hold a different value after the call.
        /// </summary>
        [DllImport("Orbidres.dll")]
        public static extern bool GetResultString(int garvabexErrorID, IntPtr bufResultString, ref int bufferSize);

        [DllImport("ConfigAuth.dll")]
        public static extern Int32 MergeLicenseFiles(IntPtr source, IntPtr destination, IntPtr specialId);
    }
}
