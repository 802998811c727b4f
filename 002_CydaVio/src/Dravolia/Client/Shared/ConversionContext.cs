/*
 * Collects unmanaged HGlobal pointers and frees them all together on Dispose; the disposed flag
 * stops repeated Dispose calls from freeing twice.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dravolia.Client.Shared
{
	internal class ConversionContext : IDisposable
	{
		private bool m_isDisposed;
		private List<IntPtr> ptrList;
		public ConversionContext()
		{
			ptrList = new List<IntPtr>();
		}
		private void Release()
		{
			if (!m_isDisposed)
			{
				FreeAll();
				m_isDisposed = true;
			}
		}
		private void FreeAll()
		{
			// An empty list skips the loop; otherwise every stored pointer goes to FreeHGlobal
			// once, in list order.
			List<IntPtr>.Enumerator enumerator = ptrList.GetEnumerator();
			if (enumerator.MoveNext())
			{
				do
				{
					Marshal.FreeHGlobal(enumerator.Current);
				}
				while (enumerator.MoveNext());
			}
			GC.KeepAlive(this);
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				if (!m_isDisposed)
				{
					FreeAll();
					m_isDisposed = true;
				}
			}
			else
			{
				FreeAll();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
