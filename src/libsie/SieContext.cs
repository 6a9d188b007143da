using System;

namespace Quatezo.DownloadManager.libsie
{
    /// <summary>
    /// Encapsulates a libsie context, which owns the files opened in it.
    /// </summary>
    public class SieContext : IDisposable
    {
        private IntPtr _handle;

        /// <summary>
        /// Initializes a new instance of the <see cref="SieContext"/> class with a new libsie context.
        /// </summary>
        public SieContext()
        {
            _handle = libsie.sie_context_new();
        }

        /// <summary>
        /// The progress callbacks that libsie holds, kept here so the collector can't free them.
        /// </summary>
        internal Delegate[] ProgressCallbacks { get; set; }

        ~SieContext()
        {
            Dispose(false);
        }

        /// <summary>
        /// Finishes the libsie context; objects still alive keep it until they are released.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_handle != IntPtr.Zero)
                libsie.sie_context_done(_handle);

            _handle = IntPtr.Zero;
        }

        public static implicit operator IntPtr(SieContext context)
        {
            return context._handle;
        }
    }
}
