/*
 * Holds unmanaged memory created while marshaling values to native code and releases it
 * deterministically. marshal_context keeps strong references in a linked list and, when disposed,
 * walks that list and disposes each entry that is IDisposable. NativeStringHandle copies a string
 * into wide-character global memory and writes the address into a caller-supplied pointer.
 * NativePointerHolder hands its native array to CPBValueHelper.DeleteArray. Both holders release
 * their memory on an explicit Dispose, or from their finalizer if Dispose is never called.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class context_node_base
    {
        public static bool _Needs_Context = true;
    }

    // This class holds the resources created while marshaling.
    // It destroys them in a deterministic manner.
    internal class marshal_context : IDisposable
    {
        // list holding strong references to objects
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public marshal_context()
        {
        }

        private void clean_up()
        {
            // Iterate over the list,
            // calling Dispose on any disposable elements:
            LinkedList<object>.Enumerator enumerator = _clean_up_list.GetEnumerator();
            // Entries are visited in insertion order, and any entry that is not IDisposable is
            // skipped. The list is not emptied afterwards.
            while (enumerator.MoveNext())
            {
                IDisposable resource = enumerator.Current as IDisposable;
                if (resource != null)
                    resource.Dispose();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                clean_up();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public class CleanupMarker
        {
        }
    }

    // This class releases a native array when it is disposed or finalized.
    internal class NativePointerHolder : context_node_base, IDisposable
    {
        private unsafe sbyte* _ptr;

        ~NativePointerHolder()
        {
            // The finalizer passes false, so only the native release path runs.
            Dispose(false);
        }

        private unsafe void ReleaseOnDispose()
        {
            CPBValueHelper.DeleteArray(_ptr);
        }

        private unsafe void ReleaseOnFinalize()
        {
            CPBValueHelper.DeleteArray(_ptr);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseOnDispose();
            }
            else
            {
                ReleaseOnFinalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization here stops the finalizer from passing the same pointer to
            // DeleteArray a second time.
            GC.SuppressFinalize(this);
        }
    }

    // This class copies a string into unmanaged wide-character memory
    // and frees that memory when it is disposed or finalized.
    internal class NativeStringHandle : context_node_base, IDisposable
    {
        private IntPtr _ip;

        public unsafe NativeStringHandle(char** _to_object, string _from_object)
        {
            // The copy ends with a null terminator, so "abc" takes 8 bytes. The caller's char*
            // points into memory this object owns, so the pointer is valid only until this handle
            // is disposed or finalized.
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
        }

        ~NativeStringHandle()
        {
            Dispose(false);
        }

        private void ReleaseOnDispose()
        {
            // StringToHGlobalUni returns IntPtr.Zero for a null string, and in that case there is
            // nothing to free.
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
            }
        }

        private void ReleaseOnFinalize()
        {
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseOnDispose();
            }
            else
            {
                ReleaseOnFinalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization stops the finalizer from freeing the same block again after
            // this explicit release.
            GC.SuppressFinalize(this);
        }
    }
}
