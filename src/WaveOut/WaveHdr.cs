namespace WaveOut
{
    using System;

    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/dd743837%28v=vs.85%29.aspx
    /// </summary>
    struct WaveHdr
    {
        /// <summary>
        /// Field order and sizes follow the native WAVEHDR for marshalling. nint keeps pointer
        /// fields correct in both 32- and 64-bit processes.
        /// </summary>
        public nint lpData;
        public uint dwBufferLength;
        public uint dwBytesRecorded;
        public nint dwUser;
        public uint dwFlags;
        public uint dwLoops;
        public nint lpNext;
        public uint reserved;

        public const uint WHDR_DONE = 0x00000001;     // Done bit 
        public const uint WHDR_PREPARED = 0x00000002; // Set if this header has been prepared 
        public const uint WHDR_BEGINLOOP = 0x00000004;// loop start block 
        public const uint WHDR_ENDLOOP = 0x00000008;  // loop end block 
        public const uint WHDR_INQUEUE = 0x00000010;  // reserved for driver 
    };
}
