/*
 * Reads MIDI input through the Windows multimedia functions in winmm.dll. The static methods count
 * the input devices and list their names by index, and each instance wraps one opened device.
 * OpenDevice must run first, because the native open fills in the handle that Start, Stop and
 * CloseDevice pass on; until then that handle is IntPtr.Zero. Once the device is started, the
 * native layer calls the private callback, which splits the packed parameter into three bytes and
 * passes them, with the timestamp, to the delegate given to OpenDevice.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MidiIn
{
    class MidiIn
    {
        public const int MMSYSERR_NOERROR = 0;
        
        const int CALLBACK_FUNCTION = 0x30000;
        
        const int MM_OPEN = 0x3C1;
        const int MM_CLOSE = 0x3C2;
        const int MM_DATA = 0x3C3;
        const int MM_LONGDATA = 0x3C4;
        const int MM_ERROR = 0x3C5;
        const int MM_LONGERROR = 0x3C6;
        const int MM_MOREDATA = 0x3CC;

        const string UNREACHABLE_DEVICE_NAME = "<Unknown device>";

        /// <summary>
        /// Mirrors the native capabilities record, so the field order and widths must match it; the
        /// name is marshalled as an inline buffer of 32 characters, and Marshal.SizeOf of this
        /// struct gives the size the native call is told.
        /// </summary>
        internal struct MidiInCaps
        {
            public ushort idManufacturer;
            public ushort idProduct;
            public int driverVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string deviceName;
            public int support;
        }

        [DllImport("winmm.dll", SetLastError = true)]
        static extern int midiInGetNumDevs();

        [DllImport("winmm.dll", SetLastError = true)]
        static extern int midiInGetDevCaps(int deviceId,
                                           ref MidiInCaps midiInCaps,
                                           int midiInCapsSize);

        private delegate void MidiInProc(IntPtr handle,
                                         int message,
                                         int instanceData,
                                         int messageParam1,
                                         int timeStamp);


        /// <summary>
        /// Holds the delegate handed to native code, so it stays reachable for as long as this
        /// object is and is not collected while the device may still call it.
        /// </summary>
        private MidiInProc midiInProc;

        [DllImport("winmm.dll", SetLastError = true)]
        static extern int midiInOpen(ref IntPtr handle,
                                     int deviceID,
                                     MidiInProc midiInProc,
                                     int callbackInstance,
                                     int flags);
        [DllImport("winmm.dll", SetLastError = true)]
        static extern int midiInClose(IntPtr handle);

        [DllImport("winmm.dll", SetLastError = true)]
        static extern int midiInStart(IntPtr handle);

        [DllImport("winmm.dll", SetLastError = true)]
        static extern int midiInStop(IntPtr handle);

        public delegate void MidiInSignal(byte status, byte firstDataByte, byte secondDataByte, int timeStamp);
        private MidiInSignal userCallBack;

        private int deviceUsed = 0;
        private IntPtr handle = IntPtr.Zero;

        public MidiIn()
        {
        }

        /// <summary>
        /// Gets the number of inputs.
        /// </summary>
        /// <returns></returns>
        public static int GetNbDevices()
        {
            return midiInGetNumDevs();
        }

        /// <summary>
        /// Gets the devices names.
        /// </summary>
        /// <returns>The list of all midi devices names.</returns>
        public static List<string> GetDevicesNames()
        {
            List<string> namesList = new List<string>();

            int nbDevices = GetNbDevices();
            for (int i = 0; i < nbDevices; ++i)
            {
                // Gets the name of the corresponding input which have the id "i".
                MidiInCaps midicaps = new MidiInCaps();

                string name;
                // A device whose capabilities cannot be read still gets an entry with the
                // placeholder name, so each list index stays equal to the device id that
                // OpenDevice expects.
                if (MMSYSERR_NOERROR == midiInGetDevCaps(i, ref midicaps, Marshal.SizeOf(midicaps)))
                {
                    name = midicaps.deviceName;
                }
                else
                {
                    name = MidiIn.UNREACHABLE_DEVICE_NAME;
                }
                namesList.Add(name);
            }

            return namesList;
        }


        public int OpenDevice(int noDevice, MidiInSignal midiInformationCallback)
        {
            deviceUsed = noDevice;
            userCallBack = midiInformationCallback;
            midiInProc = new MidiInProc(callback);

            // The native call fills the handle through the ref parameter. The raw result code is
            // returned as is, MMSYSERR_NOERROR (0) on success, and with CALLBACK_FUNCTION the
            // events arrive through midiInProc.
            return midiInOpen(ref handle,
                                     deviceUsed,
                                     midiInProc,
                                     0,
                                     CALLBACK_FUNCTION);
        }

        public int Start()
        {
            return midiInStart(handle);
        }
        public int Stop()
        {
            return midiInStop(handle);
        }
        public int CloseDevice()
        {
            return midiInClose(handle);
        }

        private void callback(IntPtr handle, int message, int instanceData, int midiParameter, int timeStamp)
        {
            // Takes the low three bytes of the parameter in order; dividing by 256 or 65536 shifts
            // a byte down before the mask, so 0x00647F90 gives status 0x90, first byte 0x7F and
            // second byte 0x64.
            byte status = (byte)((midiParameter) & 0xFF);
            byte firstByte = (byte)((midiParameter / 256) & 0xFF);
            byte secondByte = (byte)((midiParameter / 65536) & 0xFF);

            // Sends the user the 3 bytes read. It will only work with 3-bytes only messages, but it is WellaFen-limited.
            if (userCallBack != null)
                userCallBack(status, firstByte, secondByte, timeStamp);
        }
    }
}
