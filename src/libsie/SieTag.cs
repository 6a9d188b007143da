using System;
using System.Runtime.InteropServices;

namespace Quatezo.DownloadManager.libsie
{
    /// <summary>
    /// Represents a SIE tag and owns the libsie reference that <c>sie_get_tag</c> returned.
    /// </summary>
    public class SieTag : IDisposable
    {
        private SieContext _context;
        private IntPtr _handle;

        public SieTag(SieContext context, IntPtr handle)
        {
            _context = context;
            _handle = handle;
        }

        /// <summary>
        /// Gets the tag value; or <c>null</c> if libsie can't give it.
        /// </summary>
        public string Value
        {
            get
            {
                IntPtr value = libsie.sie_tag_get_value(_handle);

                if (value == IntPtr.Zero)
                    return null;

                string text = Marshal.PtrToStringAnsi(value);
                libsie.sie_free(value);
                return text;
            }
        }

        ~SieTag()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            libsie.sie_release(_handle);
            _handle = IntPtr.Zero;
        }
    }
}
