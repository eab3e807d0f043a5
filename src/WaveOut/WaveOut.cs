using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;


namespace WaveOut
{
	/******************************************************/


	#region WaveOut enums & structures


	/// <summary>
	/// Wave format structure.
	/// </summary>
	internal struct WaveFormatEx
	{
		public const uint FORMAT_TAG_PCM = 1;			// Pulse Code Modulation

		public ushort wFormatTag;							// Type de format d'onde
		public ushort nChannels;							// Number of channels
		public uint nSamplesPerSec;						// For sample rate
		public uint nAvgBytesPerSec;						// Average bit rate
		public ushort nBlockAlign;						// Number of bytes for one coding
		public ushort wBitsPerSample;						// Bit rate
		public ushort cbSize;

        /// <summary>
        /// Builder with PCM coding data initialization.
        /// </summary>
        public WaveFormatEx(int sampleRate, int bitRate, int nbChannels)
        {
            wFormatTag = (ushort)FORMAT_TAG_PCM;     // PCM coding
            nChannels = (ushort)nbChannels;      // Number of channels
            nSamplesPerSec = (uint)sampleRate;   // Sample rate
            wBitsPerSample = (ushort)bitRate;     // Bit rate

            // Number of bytes for one coding
            nBlockAlign = (ushort)((nChannels * wBitsPerSample) >> 3);

            // Average bit rate
            nAvgBytesPerSec = nSamplesPerSec * nBlockAlign;
            // PCM carries no extra format bytes after this structure.
            cbSize = 0;
        }
	}
	/******************************************************/
	#endregion WaveOut enums & structures


	/******************************************************/


	/// <summary>
	/// Buffer class.
	/// </summary>
	internal class WaveOutBuffer
    {
        #region static ids


		/// <summary>
		/// Id of the last buffer that has been played.
		/// </summary>
        private static int idBufferBeingPlayed;
        /// <summary>
        /// Get the last id.
        /// </summary>
        public static int IdBufferBeingPlayed
        {
            // This is static, so it is shared by every buffer of every WaveOut. The callback adds
            // one to it to pick the next buffer to queue.
            get { return WaveOutBuffer.idBufferBeingPlayed; }
        }
        /// <summary>
        /// Set the last id to 0. 
        /// </summary>
        public static void ResetIdBufferBeingPlayed()
        {
            WaveOutBuffer.idBufferBeingPlayed = 0;
        }


        #endregion static ids


        #region members


        /// <summary>
        /// Buffer id.
        /// </summary>
        private int id;
		/// <summary>
		/// Handle of the WaveOut instance accessing the buffer.
		/// </summary>
		private IntPtr hWaveOut;
		/// <summary>
		/// Waveform header associated with the buffer, alone in an array pinned as long as the
		/// buffer lives: the device keeps its address after waveOutWrite returns.
		/// </summary>
		private WaveHdr[] waveHdr = new WaveHdr[1];
		/// <summary>
		/// Pins of the header and of the wave data, freed by Release.
		/// </summary>
		private GCHandle waveHdrHandle;
		private GCHandle waveDataHandle;
		/// <summary>
		/// Size of the Waveform header associated with the buffer.
		/// </summary>
		private uint waveHdrSize;
		/// <summary>
		/// Buffer that contains the wave data.
		/// </summary>
		private byte[] waveData;


		#endregion members

		/// <summary>
		/// This is static, so Start or Stop on any WaveOut enables or blocks Play for all buffers.
		/// </summary>
		public static bool Started { get; set; }

		/// <summary>
		/// Byte buffer.
		/// </summary>
		public byte[] WaveData() 
		{
			return this.waveData; 
		}
		/// <summary>
        /// Instance builder.
		/// Sets the waveform header, prepares and clears the buffer.
		/// </summary>
		public WaveOutBuffer(IntPtr pHWaveOut, ref WaveHdr pWaveHdr, int bufferSize, int noId)
		{
			// Initialize members
			this.id = noId;
            this.waveHdr[0] = pWaveHdr;
            this.waveHdrHandle = GCHandle.Alloc(this.waveHdr, GCHandleType.Pinned);
            this.hWaveOut = pHWaveOut;
			this.waveData = new byte[bufferSize];

			// Clear the buffer
			this.Clear();		

			// Set the waveform header members
			this.waveDataHandle = GCHandle.Alloc(waveData, GCHandleType.Pinned);
			this.waveHdr[0].lpData = this.waveDataHandle.AddrOfPinnedObject(); 
			// The length is in bytes and matches the array allocated above.
			this.waveHdr[0].dwBufferLength = (uint)bufferSize;

			// The same size is passed to every waveOut call on this header.
			this.waveHdrSize = (uint)Marshal.SizeOf(this.waveHdr[0]);

			// Preparation of a waveform header
			uint mmrslt = WaveOut.waveOutPrepareHeader(this.hWaveOut, ref this.waveHdr[0], this.waveHdrSize);
			if (mmrslt != WaveOut.MMSYSERR_NOERROR) // Error
			{
				// Throwing here stops the WaveOut constructor, so no buffer that failed
				// preparation ends up in the list.
				throw new Exception("waveOutPrepareHeader error.");
			}
		} 

        /// <summary>
        /// Play the buffer.
        /// </summary>
        public void Play()
        {
			// After Stop this is false, so done messages that arrive later do not requeue
			// anything.
			if (Started == true)
			{
				lock (this)
				{
					// The id of the last queued buffer. With 4 buffers and 2 to load, Start queues
					// 0 and 1. Each completion then queues 2, 3, 0 and so on, which keeps 2
					// buffers queued.
					WaveOutBuffer.idBufferBeingPlayed = this.id;
					uint mmrslt = WaveOut.waveOutWrite(this.hWaveOut, ref this.waveHdr[0], this.waveHdrSize);
					if (mmrslt != WaveOut.MMSYSERR_NOERROR)
					{
					}
				}
			}
		}


        /// <summary>
        /// Clear the data buffer.
        /// </summary>
        /// 
        public void Clear()
		{
            for (int i = 0; i < this.waveData.Length; i++)
			{
				this.waveData[i] = 0;
			}
		}

        /// <summary>
        /// Return the flags of the waveform header.
        /// </summary>
        public uint GetWaveHdrFlags()
        {
            return waveHdr[0].dwFlags;
        }

        /// <summary>
        /// Unprepares the header and unpins the header and the data, once the device gave the
        /// buffer back.
        /// </summary>
        public void Release()
        {
            WaveOut.waveOutUnprepareHeader(this.hWaveOut, ref this.waveHdr[0], this.waveHdrSize);
            this.waveDataHandle.Free();
            this.waveHdrHandle.Free();
        }
    }

	/******************************************************/
	#region main class


	/// <summary>
	/// Waveform-audio output class.
	/// </summary>
	internal class WaveOut : IDisposable
	{
		// Audio device number
		public const int WAVE_MAPPER = -1;						// Means any device

		// Flags for the opening state of the device 
		public const uint CALLBACK_FUNCTION = 0x00030000;		// Use of a callback function

		// Error code
		public const uint MMSYSERR_NOERROR = 0;						// No error

		// Waveform-audio output device messages
		public const uint MM_WOM_OPEN = 0x03BB;						// Open
		public const uint MM_WOM_CLOSE = 0x03BC;						// Close
		public const uint MM_WOM_DONE = 0x03BD;						// The valid buffer has been sent to the device

		[DllImport("winmm.dll", SetLastError = true)]
		public static extern uint waveOutGetNumDevs();

		[DllImport("winmm.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern uint waveOutOpen(out IntPtr hWaveOut, int uDeviceID, ref WaveFormatEx lpFormat, delegateWaveOutProc dwCallback, UIntPtr dwInstance, uint dwFlags);
		[DllImport("winmm.dll", SetLastError = true)]
		public static extern uint waveOutPrepareHeader(IntPtr hWaveOut, ref WaveHdr waveHdr, uint waveHdrSize);
		[DllImport("winmm.dll", SetLastError = true)]
		public static extern uint waveOutUnprepareHeader(IntPtr hWaveOut, ref WaveHdr waveHdr, uint waveHdrSize);
		[DllImport("winmm.dll", SetLastError = true)]
		public static extern uint waveOutWrite(IntPtr hWaveOut, ref WaveHdr waveHdr, uint waveHdrSize);
		[DllImport("winmm.dll", SetLastError = true)]
		public static extern uint waveOutReset(IntPtr hWaveOut);
		[DllImport("winmm.dll", SetLastError = true)]
		public static extern uint waveOutClose(IntPtr hWaveOut);

		/// <summary>
		/// Receives the buffer's own array, its size in bytes, and a start offset. This class
		/// always passes offset 0.
		/// </summary>
		public delegate void delegateFillBufferFunction(byte[] bufferData, int bufferSize, int bufferOffset);
		public delegate void delegateWaveOutProc(IntPtr hWaveOut, int message, IntPtr user, ref WaveHdr waveHdr, IntPtr reserved);


		#region members


		/// <summary>
		/// Instance handle of the WaveOut class obtained when opening a peripherical with waveOutOpen.
		/// </summary>
		private IntPtr hWaveOut;
		/// <summary>
		/// Delegate fill buffer function.
		/// </summary>
        private delegateFillBufferFunction fillBufferFunction;
		/// <summary>
		/// Callback passed to waveOutOpen, kept referenced while the device is open.
		/// </summary>
		private delegateWaveOutProc ptWaveOutProc;
		// Waveform header
		private WaveHdr waveHdr;
		// Waveform buffers
		private int nbBuffers;						// number of buffers

		private int nbBuffersToLoad;
		private List<WaveOutBuffer> buffers;
		private int bufferSize;
		// Controls
		private bool started;							// Sound begin
		private bool closed;							// Peripherical state (opened - closed)


		#endregion members


		/// <summary>
		/// Instance builder.
		/// Sets the members of the Waveform Header, 
		/// Allocates and lock the memory for all buffers.
		/// </summary>
		/// <param name="sampleRate">Sample rate in Hz (44100 Hz for example).</param>
		/// <param name="bitRate">Bit rate (8 or 16 bits).</param>
		/// <param name="nbChannels">Number of channels (1 for Mono, 2 for Stereo).</param>
		/// <param name="bufferSize">Buffer size.</param>
		/// <param name="nbBuffers">Number of buffers.</param>
		/// <param name="nbBuffersToLoad">Number of buffers to store before playing the sound.</param>
		/// <param name="fillBufferFunction">Delegate fill buffer function.</param>
		public WaveOut(int sampleRate, int bitRate, int nbChannels, int bufferSize, int nbBuffers, int nbBuffersToLoad, delegateFillBufferFunction fillBufferFunction)
		{
			// Initialize members
			this.fillBufferFunction = fillBufferFunction;
			this.bufferSize = bufferSize;
			this.nbBuffers = nbBuffers;
			this.nbBuffersToLoad = nbBuffersToLoad;

			// Peripherical enrollment
			WaveFormatEx wfx = new WaveFormatEx(sampleRate, bitRate, nbChannels);
			// Kept in a field so the garbage collector does not reclaim the delegate while winmm
			// still holds its function pointer. A reclaimed delegate would crash on the next
			// callback.
			this.ptWaveOutProc = new delegateWaveOutProc(this.WaveOutProc);
			// WAVE_MAPPER lets the system pick any device that accepts the format.
			// CALLBACK_FUNCTION routes open, done and close messages to WaveOutProc.
			uint mmrslt = WaveOut.waveOutOpen(out this.hWaveOut, WaveOut.WAVE_MAPPER, ref wfx, this.ptWaveOutProc, UIntPtr.Zero, WaveOut.CALLBACK_FUNCTION);
			if (mmrslt != WaveOut.MMSYSERR_NOERROR) // Error
			{
				throw new Exception("Error opening the output device. Error number : " + mmrslt);
			}

			// Prepare and allocate memory for WavHdr
			this.waveHdr = new WaveHdr();

			// Allocation and lock memory for all Buffers.
			this.buffers = new List<WaveOutBuffer>(nbBuffers);
			// Each buffer's id equals its list index, and the callback relies on this to index
			// buffers.
			for (int i = 0; i < nbBuffers; i++)
			{
				this.buffers.Add(new WaveOutBuffer(this.hWaveOut, ref this.waveHdr, bufferSize, i));
			}

		}
		/// <summary>
		/// Starts sound playing. 
		/// Clears the buffer, stores nbBuffersToLoad empty buffers before playing.
		/// </summary>
		public void Start()
		{
            // Start does nothing while already running or after Close.
            if (this.started == false && this.closed == false)
            {
                for (int i = 0; i < this.nbBuffers; i++)
                {
                    this.buffers[i].Clear();
                }

				WaveOutBuffer.ResetIdBufferBeingPlayed();
				// This must be set before the Play calls below, because Play checks it.
				WaveOutBuffer.Started = true;

				this.started = true;

				// nbBuffersToLoad must not exceed nbBuffers, or the indexer throws.
				for (int i = 0; i < this.nbBuffersToLoad; i++)
                {
					this.buffers[i].Play();
				}
			}
		}


        /// <summary>
        /// Stops sound playing.
        /// </summary>     
        public void Stop()
        {
            if (this.started)
            {
                // Both flags are cleared before the reset. waveOutReset hands back every pending
                // buffer as done, and the callback must not queue them again.
                this.started = false;
				WaveOutBuffer.Started = false;
                uint mmrslt = WaveOut.waveOutReset(this.hWaveOut);
                if (mmrslt != WaveOut.MMSYSERR_NOERROR)
                {
                    throw new Exception("waveOutReset error.");
                }

            }

        }


        /// <summary>
        /// Closes the peripherical.
        /// </summary>
        public void Close()
        {
            // Stop runs first so queued buffers are returned. waveOutClose refuses while buffers
            // are still queued.
            this.Stop();
            if (this.closed == false)
            {
                // This is set before the call, so a failed close is not retried on a later Close
                // or Dispose.
                this.closed = true;
                // Stop has reset the device, so every buffer is back and can be released.
                foreach (WaveOutBuffer buffer in this.buffers)
                {
                    buffer.Release();
                }
                
                uint mmrslt = WaveOut.waveOutClose(this.hWaveOut);
                if (mmrslt != WaveOut.MMSYSERR_NOERROR)
                {
                    throw new Exception("waveOutReset error.");
                }
            }
        }

		/// <summary>
		/// Gets the number of available peripericals.
		/// </summary>
		/// 

		public static int GetNbDevices()
		{
			return (int)WaveOut.waveOutGetNumDevs();
		}

		/// <summary>
		/// Wave player callback passed to waveOutOpen.
		/// Played the next buffer when the previous one sent ends. 
		/// Fills the buffer with wave data before playing.
		/// </summary>
		private void WaveOutProc(IntPtr hWaveOut, int message, IntPtr user, ref WaveHdr waveHdr, IntPtr reserved)
        {
            // The current buffer ends : play automatically the next buffer
            if (message == (int)WaveOut.MM_WOM_DONE)
            {
                if (this.started == true)
                {
                    // determine the ID of the next buffer to play
                    int newBufferId = WaveOutBuffer.IdBufferBeingPlayed + 1;
                    // Wraps around the ring. With 4 buffers, after id 3 comes 0.
                    if (newBufferId >= this.nbBuffers)
                        newBufferId = 0;

					// Fill the next buffer, before it is queued: the device may read it at once.
					{ 
						if (this.fillBufferFunction != null)
						{
							// This runs on the thread winmm uses for callbacks, not the UI thread,
							// so the fill function must not touch controls directly.
							this.fillBufferFunction(this.buffers[newBufferId].WaveData(), this.bufferSize, 0);
						}
					}

                    // Play the corresponding buffer
                    this.buffers[newBufferId].Play();
				}
			}
		}



		#region IDisposable Members

		/// <summary>
		/// Calls Close when closing the instance.
		/// </summary>
		public void Dispose()
        {
            // Calling this more than once is harmless, because Stop and Close both check their
            // flags.
            this.Close();
        }


        #endregion IDisposable Members


    }


	#endregion main class


}
