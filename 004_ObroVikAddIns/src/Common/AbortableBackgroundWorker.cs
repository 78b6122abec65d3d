/*
 * Extends BackgroundWorker so a running job can be stopped by aborting its thread. OnDoWork
 * records the thread that runs the DoWork handlers, and Abort aborts that thread. OnDoWork then
 * catches the abort and turns it into a cancelled result instead of an exception.
 */
using System.ComponentModel;
using System.Threading;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Common
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AbortableBackgroundWorker : System.ComponentModel.BackgroundWorker
    {
        #region fields

        /// <summary>
        /// Set only while OnDoWork is running, so Abort does nothing when no job is in progress.
        /// </summary>
        private Thread _workerThread;

        #endregion

        #region protected methods

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            this._workerThread = Thread.CurrentThread;
            try
            {
                base.OnDoWork(e);
            }
            catch (ThreadAbortException)
            {
                e.Cancel = true; //We must set Cancel property to true!
                Thread.ResetAbort(); //Prevents ThreadAbortException propagation
            }
            finally
            {
                // Also cleared after a normal return or any other exception, so a later Abort
                // never targets a pool thread that has moved on to other work.
                this._workerThread = null;
            }
        }

        #endregion

        #region public methods

        public virtual void Abort()
        {
            if (this._workerThread != null)
            {
                // A thread that is waiting, sleeping or joining is left alone: Abort returns
                // without aborting it and keeps the stored thread.
                if ((this._workerThread.ThreadState & ThreadState.WaitSleepJoin) == ThreadState.WaitSleepJoin)
                    return;

                this._workerThread.Abort();
                this._workerThread = null;
            }
        }

        #endregion
    }
}
