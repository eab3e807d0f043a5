namespace MidiIn
{
	/// <summary>
	/// Covers the complexity of the MidiIn dll.
	/// </summary>
	static internal class MidiInDevice
	{

		static private MidiIn midiIn = null; // open a new MidiIn instance to open up the windows Midi driver
		public delegate void MidiInNoteReceived(int noNote, int? volume);
		static public event MidiInNoteReceived EventMidiInNoteReceived;
		/// <summary>
		/// Held in a static field so the delegate given to the device stays reachable for as long
		/// as the device can call it.
		/// </summary>
		private static MidiIn.MidiInSignal midiInSignal;
        public static bool MidiInReceiveVelocity { get; set; }
        public static int? MidiInDeviceNumber { get; private set; }
        /// <summary>
        /// 1-based MIDI channel to listen to. 0 accepts every channel.
        /// </summary>
        public static int MidiInChannelsUsed { get; set; }
		/// <summary>
		/// Note-on status bytes. The low nibble is the channel 0..15.
		/// </summary>
		private const int NOTE_ON_MIN = 0x90; // min
		private const int NOTE_ON_MAX = 0x9F; // max

		/// <summary>
		/// Opens the MIDI device.
		/// </summary>
		/// <param name="deviceNumber">Device number.</param>
		/// <returns>Error code, MMSYSERR_NOERROR for no error.</returns>
		static public int OpenMidiInDevice(int deviceNumber)
		{
			// Opening always closes any open device first. The result of that close is ignored.
			int errorCode = -1; // assume error code

			// close possibly open MIDI in and output device
			CloseMidiInDevice();

			// open a new MidiIn instance to open up the windows Midi in driver
			midiIn = new MidiIn();

			midiInSignal = new MidiIn.MidiInSignal(MidiInCallBack);

			// try to open the MIDI in device
			errorCode = midiIn.OpenDevice(deviceNumber, midiInSignal);

			if (errorCode == MidiIn.MMSYSERR_NOERROR)
			{
				// Recorded before Start, so it stays set even if Start fails.
				MidiInDeviceNumber = deviceNumber;
				// try to start the input
				errorCode = midiIn.Start();
			}
			return errorCode;
		}

		/// <summary>
		/// Call-back function for incoming MIDI messages. The call-back
		/// function is setup in the OpenDevice procedure above.
		/// </summary>
		/// <param name="status">MIDI status byte of incoming message.</param>
		/// <param name="receivedNote">First parameter of incoming MIDI message.</param>
		/// <param name="receivedVelocity">Second parameter of incoming MIDI message.</param>
		/// <param name="timeStamp">Windows multimedia system time stamp for incoming message.</param>
		static private void MidiInCallBack(byte status, byte receivedNote, byte receivedVelocity, int timeStamp)
		{
			if ((status >= NOTE_ON_MIN) && (status <= NOTE_ON_MAX))
			{
                // Velocity 0 is a note-off sent as note-on and is ignored. With MidiInChannelsUsed
                // 3 only status 0x92 passes.
                if ((receivedVelocity > 0) && ((MidiInChannelsUsed == 0) || (MidiInChannelsUsed -1 == (status & 0x0F)))) // Channel = 0 means 'all'.
				{
                    if (EventMidiInNoteReceived != null)
					{
						int? convertedVelocity = null;
					    if (MidiInReceiveVelocity)
					    {
					        // Maps velocity 1..127 to volume 1..15, e.g. 127 gives 15 and 5 gives
					        // 0, which is raised to 1. volume stays null when velocity is not
					        // wanted.
					        convertedVelocity = receivedVelocity / 8;
					        if (convertedVelocity == 0)
					        {
					            convertedVelocity++;
					        }
					    }
					    EventMidiInNoteReceived(receivedNote, convertedVelocity);
					}
				}
			}
		}


		/// <summary>
		/// Closes MIDI in device if it is currently open.
		/// </summary>
		/// <returns>Error code, MMSYSERR_NOERROR for success.</returns>
		static public int CloseMidiInDevice()
		{
			int errorCode = MidiIn.MMSYSERR_NOERROR;
			if (midiIn != null) // Make sure the device was initialised.
			{
				// e.g. we're receiving
				errorCode = midiIn.Stop(); // Stop the input.

				// If Stop fails the instance is kept, so a later call can try again, and the Stop
				// error is returned. A failed CloseDevice still clears both fields.
				if (errorCode == MidiIn.MMSYSERR_NOERROR) // All right
				{
					// try to close the input
					errorCode = midiIn.CloseDevice();
					MidiInDeviceNumber = null;
					midiIn = null;
				}
			}
			return errorCode;
		}
	}
}
