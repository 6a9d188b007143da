using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace Quatezo.DownloadManager.libsie
{
    /// <summary>
    /// Represents a data channel (sub-block) in a SIE file and encapsulates the libsie sie_chan handle.
    /// </summary>
    public class SieChannel : IDisposable
    {
        /// <summary>
        /// Kept so that tags read from this channel share the context that owns the file.
        /// </summary>
        private SieContext _context;
        private IntPtr _handle;

        /// <summary>
        /// Initializes a new instance of the <see cref="SieChannel"/> class with the specified context and libsie handle.
        /// </summary>
        /// <param name="context">
        /// The <see cref="SieContext"/> object which owns the SIE file from which this channel originates.
        /// </param>
        /// <param name="handle">
        /// A unmanaged pointer to the libsie sie_chan object.
        /// </param>
        internal SieChannel(SieContext context, IntPtr handle)
        {
            _context = context;
            // Takes its own libsie reference, paired with the release in Dispose, so the handle
            // stays valid independent of the caller's.
            _handle = libsie.sie_retain(handle);
        }

        #region IDisposable
        /// <summary>
        /// Finalizes an instance of the <see cref="SieChannel"/> class.
        /// </summary>
        ~SieChannel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Frees resources used by this channel and its libsie handle.
        /// </summary>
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
        #endregion

        #region sie_chan API
        /// <summary>
        /// Gets the specified SIE channel tag.
        /// </summary>
        /// <param name="id">The tag ID</param>
        /// <returns>If the tag exists, returns a <see cref="SieTag"/> object containing the tag; otherwise,
        /// returns <c>null</c>.</returns>
        /// <remarks>
        /// This method wraps the libsie <c>sie_get_tag</c> function.
        /// </remarks>
        public SieTag Tag(string id)
        {
            IntPtr tag = libsie.sie_get_tag(_handle, id);

            // A zero pointer means the channel has no such tag.
            if (tag == IntPtr.Zero)
                return null;

            return new SieTag(_context, tag);
        }
        #endregion

        /// <summary>
        /// Gets the channel data type.
        /// </summary>
        /// <value>
        /// The channel data type (e.g. <c>float</c>).
        /// </value>
        public string DataType
        {
            get
            {
                // A missing tag gives null rather than an empty string; Description and
                // MessageFormat follow the same rule.
                SieTag tag = this.Tag("data_type");

                if (tag == null)
                    return null;

                return tag.Value;
            }
        }

        /// <summary>
        /// Gets the channel description.
        /// </summary>
        /// <value>
        /// The channel description.
        /// </value>
        public string Description
        {
            get
            {
                SieTag tag = this.Tag("core:description");

                if (tag == null)
                    return null;

                return tag.Value;
            }
        }

        public string MessageFormat
        {
            get
            {
                SieTag tag = this.Tag("quatezo:message_format");

                if (tag == null)
                    return null;

                return tag.Value;
            }
        }

        /// <summary>
        /// Gets the channel name.
        /// </summary>
        /// <value>
        /// The channel name.
        /// </value>
        public string Name
        {
            get
            {
                // A zero name pointer gives null.
                return Marshal.PtrToStringAnsi(libsie.sie_get_name(_handle));
            }
        }

        /// <summary>
        /// Gets the channel sample rate.
        /// </summary>
        /// <value>
        /// The channel sample rate; or <c>null</c> if the sample rate cannot be determined, or if the data is asynchronous.
        /// </value>
        public double? SampleRate
        {
            // The JSON metadata tag takes priority over core:sample_rate. For example,
            // {"sample_rate_legacy_uncorrected": 1000} gives 1000 whatever core:sample_rate says.
            // A missing key or an unparsable value falls through to core:sample_rate, and if that
            // is missing or unparsable the result is null.
            get
            {
                double fs = 0;

                SieTag tag = Tag("quatezo:armada_input_metadata");

                if (tag != null)
                {
                    try
                    {
                        JObject obj = JObject.Parse(tag.Value);
                        JToken token = obj["sample_rate_legacy_uncorrected"];

                        if (token != null && double.TryParse(Convert.ToString(token, CultureInfo.InvariantCulture), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fs))
                            return fs;
                    }
                    catch (Exception)
                    {
                        // Not valid JSON; fall back to core:sample_rate
                    }
                }

                tag = Tag("core:sample_rate");

                if (tag == null || !double.TryParse(tag.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fs))
                    return null;

                return fs;
            }
        }

        /// <summary>
        /// Exposes the raw handle for libsie calls without adding a reference, so it is valid only
        /// while this channel is alive.
        /// </summary>
        public static implicit operator IntPtr(SieChannel channel)
        {
            return channel._handle;
        }
    }
}
