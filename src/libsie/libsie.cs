using System;
using System.Runtime.InteropServices;

namespace Quatezo.DownloadManager.libsie
{
    /// <summary>
    /// P/Invoke declarations for the libsie C API. Every object that libsie returns is reference
    /// counted and freed with <see cref="sie_release"/>.
    /// </summary>
    public static class libsie
    {
        private const string Library = "libsie";

        /// <summary>
        /// Receives a progress message; returning non-zero aborts the running libsie call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int SetMessageCallback(IntPtr data, string message);

        /// <summary>
        /// Receives the percent done, 0 to 100; returning non-zero aborts the running libsie call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PercentCallback(IntPtr data, double percent_done);

        /// <summary>
        /// One row of a raw dimension of an output.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct sie_raw
        {
            public IntPtr ptr;
            public UIntPtr size;
            public int reserved;
        }

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sie_context_new();

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int sie_context_done(IntPtr ctx);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sie_retain(IntPtr obj);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void sie_release(IntPtr obj);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void sie_free(IntPtr p);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl, EntryPoint = "sie_file_open")]
        private static extern IntPtr sie_file_open_native(IntPtr ctx_obj, string name);

        /// <summary>
        /// Opens a SIE file.
        /// </summary>
        /// <returns>The libsie file handle.</returns>
        /// <exception cref="Exception">libsie could not open the file, or the open was aborted by
        /// a progress callback; the message is libsie's report.</exception>
        public static IntPtr sie_file_open(SieContext context, string name)
        {
            IntPtr file = sie_file_open_native(context, name);

            if (file == IntPtr.Zero)
            {
                IntPtr exception = sie_get_exception(context);
                string report = (exception == IntPtr.Zero) ? "unknown libsie error" : Marshal.PtrToStringAnsi(sie_report(exception));

                sie_release(exception);
                throw new Exception(report);
            }

            return file;
        }

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sie_get_channels(IntPtr reference);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sie_iterator_next(IntPtr iter);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sie_get_tag(IntPtr reference, string id);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sie_get_name(IntPtr reference);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sie_tag_get_value(IntPtr tag);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sie_attach_spigot(IntPtr reference);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sie_spigot_get(IntPtr spigot);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr sie_spigot_seek(IntPtr spigot, UIntPtr block);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr sie_spigot_tell(IntPtr spigot);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr sie_output_get_num_rows(IntPtr output);

        /// <returns>An array of <see cref="sie_raw"/>, one per row.</returns>
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sie_output_get_raw(IntPtr output, UIntPtr dim);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sie_get_exception(IntPtr ctx_obj);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sie_report(IntPtr exception);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl, EntryPoint = "sie_set_progress_callbacks")]
        private static extern void sie_set_progress_callbacks_native(IntPtr ctx_obj, IntPtr data, SetMessageCallback set_message, PercentCallback percent);

        /// <summary>
        /// Sets the progress callbacks of a context; <c>null</c> clears them. The context keeps the
        /// delegates referenced while libsie holds them.
        /// </summary>
        public static void sie_set_progress_callbacks(SieContext context, IntPtr data, SetMessageCallback set_message, PercentCallback percent)
        {
            context.ProgressCallbacks = new Delegate[] { set_message, percent };
            sie_set_progress_callbacks_native(context, data, set_message, percent);
        }
    }
}
