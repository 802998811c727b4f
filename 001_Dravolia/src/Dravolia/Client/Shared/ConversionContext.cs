/*
 * Keeps a list of unmanaged pointers and releases each with Marshal.FreeHGlobal on disposal; the
 * flag set in CleanUp makes repeated Dispose calls free them only once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dravolia.Client.Shared
{
    internal class ConversionContext : IDisposable
    {
        private bool m_isDisposed = false;

        List<IntPtr> ptrList;

        public ConversionContext()
        {
            ptrList = new List<IntPtr>();
        }

        private void CleanUp()
        {
            if (!m_isDisposed)
            {
                FreeAll();
                m_isDisposed = true;
            }
        }

        private void FreeAll()
        {
            foreach (IntPtr ptr in ptrList)
            {
                Marshal.FreeHGlobal(ptr);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// true goes through CleanUp and its once-only flag; false calls FreeAll directly, neither
        /// checking nor setting the flag.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.CleanUp();
            }
            else
            {
                this.FreeAll();
            }
        }

        /// <summary>
        /// Cleans up the unmanaged resources referenced in this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
