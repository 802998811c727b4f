/*
 * Converts nullable C# booleans into the native tri-state optional-bool enum, and keeps a list of
 * unmanaged pointers that it frees with Marshal.FreeHGlobal. Public Dispose goes through
 * Dispose(true) to Dispose_Explicit, which frees the list and then sets the disposed flag.
 * Dispose(false) calls Releases directly, without checking or setting that flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using sdwan_connectivity_info_t = DravoliaClientImports.sdwan_connectivity_info_t;
using sdwan_connectivity_info_ptr_t = System.IntPtr;
using sdwan_expected_services_t = DravoliaClientImports.sdwan_expected_services_t;
using sdwan_libsdwan_t = DravoliaClientImports.sdwan_libsdwan_t;
using sdwan_logger_t = DravoliaClientImports.sdwan_logger_t;
using sdwan_model_update_t = DravoliaClientImports.sdwan_model_update_t;
using sdwan_model_update_ptr_t = System.IntPtr;
using sdwan_optional_bool_t = DravoliaClientImports.sdwan_optional_bool_t;
using sdwan_routes_t = DravoliaClientImports.sdwan_routes_t;
using sdwan_service_status_t = DravoliaClientImports.sdwan_service_status_t;
using sdwan_system_policies_ptr_t = System.IntPtr;
using sdwan_system_policies_t = DravoliaClientImports.sdwan_system_policies_t;
using sdwan_todo_t = DravoliaClientImports.sdwan_todo_t;

namespace CydaVio
{
    public partial class ConversionContext : IDisposable
    {
        /// <summary>
        /// Set after the first explicit release, so later Dispose calls skip freeing the same
        /// pointers again.
        /// </summary>
        private bool m_isDisposed; // To detect redundant calls
        public ConversionContext()
        {
            this.ptrList = new List<IntPtr>();
        }

        /// <summary>
        /// Maps true to TRUE, false to FALSE and null to UNSET, so a missing value stays distinct
        /// from false on the native side.
        /// </summary>
        public sdwan_optional_bool_t NullableBoolToSdwan(bool? nullable)
        {
            if (nullable.HasValue)
            {
                if (nullable.Value)
                {
                    GC.KeepAlive(this);
                    return sdwan_optional_bool_t.SDWAN_OPTIONAL_BOOL_TRUE;
                }
                else
                {
                    return sdwan_optional_bool_t.SDWAN_OPTIONAL_BOOL_FALSE;
                }
            }
            return sdwan_optional_bool_t.SDWAN_OPTIONAL_BOOL_UNSET;
        }

        private void Dispose_Explicit()
        {
            if (!this.m_isDisposed)
            {
                this.Releases();
                this.m_isDisposed = true;
            }
        }

        /// <summary>
        /// Frees every pointer in the list with FreeHGlobal, so each entry has to come from
        /// Marshal.AllocHGlobal.
        /// </summary>
        private void Releases()
        {
            foreach (var element in this.ptrList)
            {
                Marshal.FreeHGlobal(element);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// When disposing is true, the release is guarded by the disposed flag; when it is false,
        /// the pointers are freed with no check.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (!disposing)
            {
                this.Releases();
            }
            else
            {
                this.Dispose_Explicit();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the runtime not to finalize this object, since its pointers have already been
            // released.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
