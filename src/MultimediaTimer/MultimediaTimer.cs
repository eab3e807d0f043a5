/*
 * Wraps the Windows multimedia timer API in winmm.dll so that a managed callback is fired
 * periodically. The constructor reads the device's minimum period once into a static cache and
 * keeps the larger of that minimum and the requested period. Start registers a periodic event with
 * that period and the given resolution, and Stop kills it. The started flag keeps Start from
 * registering a second event and Stop from killing one twice.
 */
using System;
using System.Runtime.InteropServices;

namespace MultimediaTimer
{
    class MultimediaTimer
    { 
        [StructLayout(LayoutKind.Sequential)]
        internal struct TimeCaps
        {
            public uint wPeriodMin;
            public uint wPeriodMax;
        }
        
        [DllImport("winmm.dll", SetLastError = true)]
        private static extern uint timeGetDevCaps(ref TimeCaps timeCaps, Int32 size);

        private const int TIME_ONESHOT = 0x0;  // program timer for single event
        private const int TIME_PERIODIC = 0x1; // program for continuous periodic event

        public delegate void TimeProc(int id, int msg, int user, int param1, int param2); // Prototype for how our static function should be declared
        
        [DllImport("winmm.dll", SetLastError = true)]
        private static extern uint timeSetEvent( uint uDelay, uint uResolution, TimeProc lpTimeProc, uint dwUser, uint fuEvent);

        [DllImport("winmm.dll", SetLastError = true)]
        private static extern uint timeKillEvent(uint uTimerID);

        /// <summary>
        /// Holding the delegate in this field keeps it referenced while native code may still call
        /// it.
        /// </summary>
        private TimeProc timeProc;   
        private uint idTimer;
        private uint tolerance;
        private static TimeCaps tc;
        public uint actualPeriod { get; private set; }
        private bool started = false;

        public MultimediaTimer(int desiredPeriod, int resolution, TimeProc callBack)
        {
            tolerance = (uint)resolution;
            this.actualPeriod = this.GetMinimumPeriodPossible();
            // Example: with wPeriodMin 1 and desiredPeriod 10 the period is 10, while a
            // desiredPeriod of 0 or less keeps 1.
            if (desiredPeriod > this.actualPeriod) this.actualPeriod = (uint)desiredPeriod;
            this.timeProc = callBack;
        }

        public void Start()
        {
            if (this.timeProc != null && !this.started)
            {
                this.idTimer = MultimediaTimer.timeSetEvent(this.actualPeriod, this.tolerance, this.timeProc, 0, MultimediaTimer.TIME_PERIODIC);
                // timeSetEvent returns 0 on failure, and since started stays false, Start can be
                // called again.
                if (0 == this.idTimer) throw new Exception("Unable to create a TimeSetEvent.");
                this.started = true;
            }
        }

        public void Stop()
        {
            if (this.timeProc != null && this.started)
            {
                MultimediaTimer.timeKillEvent(this.idTimer);
                this.started = false;
            }
        }

        private uint GetMinimumPeriodPossible()
        {
            // The device capabilities are queried once, on first construction, and then shared by
            // all instances.
            if (!isTcDefined)
            {
                isTcDefined = true;
                tc = new TimeCaps();
                MultimediaTimer.timeGetDevCaps(ref tc, Marshal.SizeOf(tc));
            }
            
            return tc.wPeriodMin;
        }

        private static bool isTcDefined = false;
        
    }
}
