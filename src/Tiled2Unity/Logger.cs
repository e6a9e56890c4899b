/*
 * Brackets work in log output: construction reports a Begin line and Dispose an End line with the
 * same message, so a using block pairs them.
 */
using System;

namespace Tiled2Unity
{
    public class Logger : IDisposable
    {
        private readonly string message;

        public Logger(string fmt, params object[] args) : this(string.Format(fmt, args))
        {
        }

        public Logger(string message)
        {
            this.message = message;
            Log.Report("[Tiled2Unity]Begin: {0}", this.message);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Log.Report("[Tiled2Unity]End: {0}", this.message);
        }

        #endregion
    }
}
