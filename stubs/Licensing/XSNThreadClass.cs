// Stand-in for the licensing component's COM class AdxXSNLoader.XSNThreadClass (the add-in's
// licence and trial check). It always refuses: never activated or registered, no trial days left,
// every activation call fails. Nothing (setting, date, environment, argument) changes that.
using System;
using System.Runtime.InteropServices;

namespace AdxXSNLoader
{
    /// <summary>
    /// The licence object. Callers reach it early-bound and by InvokeMember with the member names,
    /// so every member is public under the name the callers use.
    /// </summary>
    [ComVisible(true)]
    [Guid("6F0C2B4E-8A1D-4C3B-9E57-2D41B8A6C901")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class XSNThreadClass
    {
        /// <summary>Key-check answer for every key: type 203 (wrong product), product code 00.</summary>
        private const int InvalidKeyCode = 20300;

        private string protKey = string.Empty;
        private string keyPrefix = string.Empty;

        /// <summary>Selects the product the later queries are about; it only records it.</summary>
        public void Method1(string protKey, string keyPrefix)
        {
            this.protKey = protKey ?? string.Empty;
            this.keyPrefix = keyPrefix ?? string.Empty;
        }

        /// <summary>Activation with the component's own UI: refused.</summary>
        public bool Method2(string productName, string helpFile, string host)
        {
            return false;
        }

        /// <summary>Closes the object before it is released.</summary>
        public void Method3()
        {
        }

        /// <summary>Resets the stored licence state; there is none to reset.</summary>
        public object Method4()
        {
            return null;
        }

        /// <summary>Online activation: refused, the reason is in Property8.</summary>
        public bool Method6(string key, string name)
        {
            return false;
        }

        /// <summary>Manual activation with an activation code: refused.</summary>
        public bool Method7(string key, string name, string activationCode)
        {
            return false;
        }

        /// <summary>Key check: 0 would mean valid; every key is answered as invalid.</summary>
        public int Method8(string key, string name)
        {
            return InvalidKeyCode;
        }

        /// <summary>Manual activation step that would fetch an activation code: gives none.</summary>
        public void Method9(string key)
        {
        }

        /// <summary>Registered.</summary>
        public bool Property3
        {
            get { return false; }
        }

        /// <summary>Activated.</summary>
        public bool Property4
        {
            get { return false; }
        }

        /// <summary>Licensee name.</summary>
        public string Property5
        {
            get { return string.Empty; }
        }

        /// <summary>Licence key.</summary>
        public string Property6
        {
            get { return string.Empty; }
        }

        /// <summary>Trial days left.</summary>
        public int Property7
        {
            get { return 0; }
        }

        /// <summary>Reason of the last refused activation.</summary>
        public string Property8
        {
            get { return "Activation refused: this licensing component activates no product" + (keyPrefix.Length > 0 ? " (" + keyPrefix + ")." : "."); }
        }

        /// <summary>Hardware ID for manual activation; none is given.</summary>
        public string Property10
        {
            get { return string.Empty; }
        }
    }
}
