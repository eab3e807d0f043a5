using System;
using System.Linq;
using System.IO.Ports;

namespace WellaFen
{
    internal static class SerialCommunication
    {
        private static bool _portCreated=false;
        public static bool IsPortCreated { get { return _portCreated; } }

        //Create the specified port
        //false if failed to create the port
        public static bool Create(string portName)
        {
            // 115200 baud, no parity, one stop bit. Other settings keep the SerialPort defaults.
            port = new SerialPort(portName);
            port.BaudRate = 115200;
            port.Parity = Parity.None;
            port.ReadTimeout = 1000;
            port.StopBits = StopBits.One;
            // Any failure to open (a missing or busy port) is swallowed. The result comes only
            // from IsOpen.
            try
            {
                port.Open();
            }
            catch
            {}

            //update the port state
            _portCreated = port.IsOpen;

            return _portCreated;
        }

        /// <summary>
        /// Does nothing when the port is not open or the array is null or empty.
        /// </summary>
        public static void Transmit(byte[] byteArray)
        {
            //Port ok ?
            if (_portCreated == false)
                    return;

            //Data to send ?
            if (byteArray == null)
                    return;

            //Get length of the data 
            int tableLength = byteArray.Count();

    
            //At least, a byte to write ?
            if (tableLength > 0)
                port.Write(byteArray, 0, tableLength);

        }

        public static void Close()
        {
            // Calling Close again after the port is closed does nothing.
            if (_portCreated == false)
                return;

            port.Close();
            port.Dispose();
            _portCreated = false;

        }

        private static SerialPort port;
    }
}
