/*
 * Runs an action once after the given number of milliseconds on a System.Timers callback thread,
 * disposing the timer first so it does not repeat.
 */
using System;
using System.Timers;

namespace RenbeMex.CustomLib
{
    public class Utils
    {
        public static void SetTimeOut(double interval,Action action)
        {
            var timer = new Timer(interval);
            timer.Elapsed += (sender, args) =>
            {
                timer.Dispose();
                action();
            };
            timer.Start();
        }
    }
}
