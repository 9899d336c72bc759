/*
 * Base page that gives derived pages overridable Init and print hooks and a Dispose that only
 * records that disposal happened; Msg does nothing.
 */
using System;
using System.Windows.Controls;

namespace PASESA
{
    public class PageQualatra : Page, IDisposable
    {
        private bool disposedValue;

        public PageQualatra()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public virtual void Init()
        {
        }

        public virtual void print(int op_param)
        {
        }

        public void Msg(string msg)
        {
        }
    }
}
