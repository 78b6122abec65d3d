using System;

namespace ObroVik.AddIns.Common.Windows
{
    /// <summary>
    /// Implementation WM_XXX message for Windows API
    /// </summary>
    public class CustomAPIMessage
    {        
        private int messageID = 0;
        private string messageName = string.Empty;

        /// <summary>
        /// Create new instance
        /// </summary>
        /// <param name="MessageName">Name WM_XXX message</param>
        public CustomAPIMessage(string MessageName)
        {
            messageName = MessageName;
            // RegisterWindowMessage returns the same identifier for the same name across the
            // session, so sender and receiver only need to agree on the name; a zero result is
            // stored as is.
            messageID = (int)WinAPI.RegisterWindowMessage(messageName);
        }

        /// <summary>
        /// Get current message name
        /// </summary>
        public override string ToString()
        {
            return messageName;
        }

        /// <summary>
        /// Convert to message identifier
        /// </summary>
        public static implicit operator int(CustomAPIMessage message)
        {
            // Lets an instance be compared with a uMsg value directly; a null instance throws
            // NullReferenceException here.
            return message.messageID;
        }

        /// <summary>
        /// Send message
        /// </summary>
        /// <param name="Handle">Handle window</param>
        /// <param name="wParam">First message parameter</param>
        /// <param name="lParam">Second message parameter</param>
        /// <returns>Result</returns>
        public System.IntPtr SendMessage(System.IntPtr Handle, System.IntPtr wParam, System.IntPtr lParam)
        {
            return WinAPI.SendMessageCheckUnicode(Handle, messageID, wParam, lParam);
        }

        /// <summary>
        /// Post message
        /// </summary>
        /// <param name="Handle">Handle window</param>
        /// <param name="wParam">First message parameter</param>
        /// <param name="lParam">Second message parameter</param>
        public void PostMessage(System.IntPtr Handle, System.IntPtr wParam, System.IntPtr lParam)
        {
            // Unlike SendMessage, this returns without waiting for the target window to process
            // the message.
            WinAPI.PostMessageCheckUnicode(Handle, messageID, wParam, lParam);
        }
    }
}
