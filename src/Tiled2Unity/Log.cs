/*
 * Writes messages to Console output; Enabled is a readonly true, so every Report prints, and the
 * params overload formats first.
 */
using System;

namespace Tiled2Unity
{
    public static class Log
    {
		private static readonly bool Enabled = true;

        public static void Report(string msg)
        {
            if (Log.Enabled)
            {
                Console.WriteLine(msg);
            }
        }

        public static void Report(string fmt, params object[] args)
        {
            string msg = string.Format(fmt, args);
            Log.Report(msg);
        }
    }
}
