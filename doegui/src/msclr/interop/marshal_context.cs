/*
 * Holds objects whose lifetime is tied to one marshaling scope and disposes each IDisposable
 * entry, in insertion order, when the context is disposed. Entries that are not disposable are
 * skipped. With no finalizer, cleanup happens only through an explicit Dispose.
 */
using System;
using System.Collections.Generic;

namespace msclr.interop
{

    ////////////////////////////////////////////////////////////////////////////////
    //
    //  This class provides context for small marshalings that are not worth
    //  creating a specific context class for.
    //
    internal class marshal_context : IDisposable
    {
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public marshal_context()
        {
        }

        private void CleanUp()
        {
            // The list is not cleared afterwards, so a second Dispose disposes every entry again.
            foreach (object obj in _clean_up_list)
            {
                IDisposable disposable = obj as IDisposable;

                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                CleanUp();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}  // Namespace msclr.interop
