/*
 * Holders for unmanaged memory used in interop marshaling, each owning one pointer that it frees
 * at most once. NativeBuffer frees its pointer through Module1.FreeNativeBuffer.
 * MarshaledUniString copies a managed string into unmanaged UTF-16 memory and writes the address
 * into a caller's pointer slot. Both free their memory from Dispose or, if Dispose was never
 * called, from the finalizer. Dispose suppresses finalization, so memory already freed is not
 * visited again.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{

    internal class context_node_base
    {
        public context_node_base()
        {
        }

        public static bool _Needs_Context = true;
    }

    ////////////////////////////////////////////////////////////////////////////////
    //
    //  NATIVE BUFFER
    //

    internal class NativeBuffer : context_node_base, IDisposable
    {
        private unsafe sbyte* _ptr;

        ~NativeBuffer()
        {
            Dispose(false);
        }

        private void Destroy()
        {
            ReleasePointer();
        }

        /// <summary>
        /// _ptr is cleared after release, so a second Dispose frees nothing.
        /// </summary>
        private unsafe void ReleasePointer()
        {
            if (_ptr != null)
            {
                Module1.FreeNativeBuffer((void*)_ptr);
                _ptr = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Destroy();
            }
            else
            {
                ReleasePointer();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }  // class NativeBuffer

    ////////////////////////////////////////////////////////////////////////////////
    //
    //  UNICODE STRING TO NATIVE
    //

    internal class MarshaledUniString : context_node_base, IDisposable
    {
        private IntPtr _ip;

        /// <summary>
        /// The caller's char* stays valid only until this object is disposed or finalized. A null
        /// string yields a zero handle, so the caller gets a null pointer and ReleaseHGlobal has
        /// nothing to free.
        /// </summary>
        public unsafe MarshaledUniString(char** _to_object, string _from_object)
        {
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
        }

        ~MarshaledUniString()
        {
            Dispose(false);
        }

        private void Destroy()
        {
            ReleaseHGlobal();
        }

        private void ReleaseHGlobal()
        {
            // Zeroing the handle after freeing makes repeated Dispose calls harmless.
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
                _ip = IntPtr.Zero;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Destroy();
            }
            else
            {
                ReleaseHGlobal();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }  // class MarshaledUniString

}  // Namespace msclr.interop
