using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dravolia.Client.Shared
{
    class ConversionContext: IDisposable
    {
        /// <summary>
        /// Every unmanaged buffer handed out by this context. All of them are freed together on
        /// dispose.
        /// </summary>
        private List<IntPtr> ptrList;
        private bool m_isDisposed = false;

        public ConversionContext()
        {
            ptrList = new List<IntPtr> { };
        }

        private void ReleaseOnce()
        {
            // The flag ensures the buffers are freed only once.
            if (!m_isDisposed)
            {
                releasePointers();
                m_isDisposed = true;
            }
        }

        private void releasePointers()
        {
            foreach (IntPtr ptr in ptrList) {
                Marshal.FreeHGlobal(ptr);
            }
            GC.KeepAlive(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                // The finalizer path frees the buffers directly, without checking m_isDisposed.
                releasePointers();
            }
            else
            {
                //dispose was called by the user.
                //First, free the unmanaged memory
                if (!m_isDisposed)
                {
                    releasePointers();
                    m_isDisposed = true;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            //If the Dispose method has been called, that
            //mean that all managed and unmanaged objects
            //can be released. Cancel the finalizer call
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
