using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace FendarenCommon
{
    /// <summary>
    /// state points to the int key the timer was made with.
    /// </summary>
    public delegate void AccurateTimerCallback(IntPtr state, bool timerOrWaitFired);

    /// <summary>
    /// A periodic timer that hands its callback a pointer to the int it was made with.
    /// </summary>
    public class AccurateTimer : IDisposable
    {
        private readonly IntPtr _state;
        private readonly Timer _timer;

        public AccurateTimer(AccurateTimerCallback callback, int state, uint dueTime, uint period)
        {
            _state = Marshal.AllocHGlobal(sizeof(int));
            Marshal.WriteInt32(_state, state);
            _timer = new Timer(o => callback(_state, true), null, dueTime, PeriodOf(period));
        }

        /// <summary>
        /// Period 0 fires once after dueTime.
        /// </summary>
        public void ChangeAccurateTimer(uint dueTime, uint period)
        {
            _timer.Change(dueTime, PeriodOf(period));
        }

        private static long PeriodOf(uint period)
        {
            return period == 0 ? Timeout.Infinite : period;
        }

        public void Dispose()
        {
            _timer.Dispose();
        }

        /// <summary>
        /// The key is freed only once no callback can still read it.
        /// </summary>
        ~AccurateTimer()
        {
            Marshal.FreeHGlobal(_state);
        }
    }
}
