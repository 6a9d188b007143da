using System;
using System.Collections.Generic;

namespace Quatezo.DownloadManager.libsie
{
    /// <summary>
    /// Represents an opened SIE file and owns its libsie handle.
    /// </summary>
    public class SieFile : IDisposable
    {
        private SieContext _context;
        private IntPtr _handle;

        /// <summary>
        /// Initializes a new instance of the <see cref="SieFile"/> class that takes over the handle
        /// that <c>sie_file_open</c> returned.
        /// </summary>
        public SieFile(string filename, SieContext context, IntPtr handle)
        {
            FileName = filename;
            _context = context;
            _handle = handle;
        }

        /// <summary>
        /// Gets the path of the SIE file.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Gets the file's channels, in the order of its metadata.
        /// </summary>
        public List<SieChannel> Channels
        {
            get
            {
                List<SieChannel> channels = new List<SieChannel>();
                IntPtr iterator = libsie.sie_get_channels(_handle);
                IntPtr channel;

                while ((channel = libsie.sie_iterator_next(iterator)) != IntPtr.Zero)
                    channels.Add(new SieChannel(_context, channel));

                libsie.sie_release(iterator);
                return channels;
            }
        }

        ~SieFile()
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
