/*
 * A hidden native window runs delegates later on the thread that owns it. PostCallback stores each
 * delegate with its parameter and a numeric id, then posts a registered window message that
 * carries that id. WndProc receives the message, runs the matching entry and removes it from the
 * list. For a positive delay, a new thread sleeps first and then posts the message. Other commands
 * sent with the same message go to OnPostCommand, and Force runs every pending entry at once.
 */
namespace AdxHelper

{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Threading;
    using ObroVik.NativeMethods;

    public delegate void AsyncHandler(object param);

    public class AsyncDispatcher : NativeWindow
    {
        private IntPtr thisHandle = IntPtr.Zero;
        /// <summary>
        /// WParam value that marks the registered message as a queued callback; any other WParam is
        /// passed to OnPostCommand instead.
        /// </summary>
        private uint callbackCommand = 0x0C00;
        private List<AsyncProc> asyncCallBacks;
        private uint messageID;
        /// <summary>
        /// Id for the next queued callback; it starts at 1, rises by one per post and goes back to
        /// 1 when it reaches int.MaxValue.
        /// </summary>
        private int procID = 1;
        private Object lockObject = new Object();
        internal event Action<int, IntPtr> OnPostCommand;
        public AsyncDispatcher()
        {
            // Create the our handle
            CreateParams cp = new CreateParams();
            CreateHandle(cp);
            this.thisHandle = this.Handle;
            
            // Create the list of async calls
            this.asyncCallBacks = new List<AsyncProc>();

            // Create the async dispatcher message
            this.messageID = WinAPI.RegisterWindowMessage("WM_AB_COMMAND");
        }

        public void Dispose()
        {
            // Destroy our handle
            this.DestroyHandle();
        }

        public void Force()
        {
            // The list is copied and cleared before any callback runs, so messages already posted
            // for these entries later find no id match in ExecuteCallback and do nothing.
            List<AsyncProc> pending = this.asyncCallBacks.ToList();
            this.asyncCallBacks.Clear();
            foreach (AsyncProc asyncCallBack in pending)
                if (asyncCallBack != null)
                    asyncCallBack.Action(asyncCallBack.Param);
        }

        private void ExecuteCallback(int id)
        {
            AsyncProc ap = this.asyncCallBacks.FirstOrDefault(ap1 => ap1.ID == id);
            if (ap != null)
            {
                ap.Action(ap.Param);
                // The entry is removed only after its action returns.
                this.asyncCallBacks.Remove(ap);
            }
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == messageID)
            {
                // LParam holds the id that PostCallback posted.
                if (m.WParam == (IntPtr)this.callbackCommand)
                    this.ExecuteCallback(m.LParam.ToInt32());
                else
                    if (this.OnPostCommand != null)
                    this.OnPostCommand((int)m.WParam, m.LParam);
            }
        }

        public void PostCallback(AsyncHandler callback, object param)
        {
            this.PostCallback(string.Empty, callback, param, 0);
        }

        public void PostCallback(AsyncHandler callback, object param, int delay)
        {
            this.PostCallback(string.Empty, callback, param, delay);
        }

        public void PostCallback(string name, AsyncHandler callback, object param, int delay) 
        {
            this.asyncCallBacks.Add(new AsyncProc(name, callback, param, this.procID));
            
            if (delay <= 0)
                WinAPI.PostMessage(this.thisHandle, (int)this.messageID, (IntPtr)this.callbackCommand, (IntPtr)this.procID);
            else
            {
                // The id goes in as the thread start argument, so the thread keeps its own value:
                // with procID 5 the thread is started with 5, procID becomes 6, and the thread
                // later posts 5.
                Thread th = new Thread((p) =>
                {
                    Thread.Sleep(delay);
                    int id = (int)p;
                    WinAPI.PostMessage(this.thisHandle, (int)this.messageID, (IntPtr)this.callbackCommand, (IntPtr)id);
                });
                th.Start(this.procID);
            }
            this.procID++;

            if (this.procID >= int.MaxValue)
                this.procID = 1;
        }
    }
}
