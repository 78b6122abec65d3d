/*
 * Opens a registry subkey through the native RegOpenKeyEx call so that a WOW64 registry view flag
 * can be passed, then wraps the native handle it returns back into a managed RegistryKey.
 * OpenSubKey reads the parent key's native handle by reflection through GetRegistryKeyHandle. It
 * merges the access rights with the view option into one access mask and maps the call's return
 * code to a key, to null, or to an exception. On success, PointerToRegistryKey builds the
 * SafeRegistryHandle and the RegistryKey through their non-public constructors. When no matching
 * RegistryKey constructor exists, it falls back to the public static FromHandle method.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Common
{
    public static class adxRegistry
    {
        /// <summary>
        /// These values are OR'd with a RegWow64Options value into the single access-mask argument
        /// of RegOpenKeyEx; a writable request uses both members together.
        /// </summary>
        [Flags]
        public enum RegistryRights
        {
            ReadKey = 0x20019,
            WriteKey = 0x20006
        }

        /// <summary>
        /// None adds no bits, so the key opens in the caller's default registry view.
        /// </summary>
        [Flags]
        public enum RegWow64Options
        {
            None = 0,
            KEY_WOW64_64KEY = 0x0100,
            KEY_WOW64_32KEY = 0x0200
        }

        // errorCode Value: see ERROR_SUCCESS in WinError.h
        private const int ERROR_SUCCESS = 0;
        // errorCode Value: The system cannot find the file specified.
        private const int ERROR_FILE_NOT_FOUND = 2;
        // errorCode Value: There is insufficient working memory to open the key.
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        private static extern Int32 RegOpenKeyEx(
            IntPtr hKey,
            string subKey,
            UInt32 options,
            int sam,
            out IntPtr phkResult);


        /// <summary>
        /// Returns null rather than throwing when the subkey does not exist. For example, writable
        /// true with KEY_WOW64_64KEY passes (ReadKey | WriteKey) | 0x0100 as the access mask.
        /// </summary>
        public static Microsoft.Win32.RegistryKey OpenSubKey(Microsoft.Win32.RegistryKey parentKey, string subKeyName, bool writable, RegWow64Options options)
        {
            Microsoft.Win32.RegistryKey registryKey = null;
            if (subKeyName == null)
                throw new ArgumentNullException("subKeyName");
            // A zero handle means the parent key is unusable, so it is rejected before any native
            // call.
            if (parentKey == null || GetRegistryKeyHandle(parentKey).Equals(IntPtr.Zero))
                throw new Exception("OpenSubKey: Parent key is not open");
            RegistryRights rights = (writable ? RegistryRights.ReadKey | RegistryRights.WriteKey : RegistryRights.ReadKey);
            IntPtr hSubKey;
            // The third argument is passed as 0 because RegOpenKeyEx reserves it.
            int errorCode = RegOpenKeyEx(GetRegistryKeyHandle(parentKey), subKeyName, 0, (int)rights | (int)options, out hSubKey);
            switch (errorCode)
            {
                case ERROR_SUCCESS:
                    // The handle is wrapped with ownsHandle true, so disposing the returned key
                    // closes the native handle.
                    registryKey = PointerToRegistryKey(hSubKey, writable, true);
                    break;
                // Callers must check for null, since a missing subkey is not treated as an error.
                case ERROR_FILE_NOT_FOUND:
                    registryKey = null;
                    break;
                case ERROR_INSUFFICIENT_BUFFER:
                    throw new ArgumentException("Registry subkeys should not be greater than 255 characters");
                default:
                    // The Win32Exception inner exception carries the system message for the code.
                    throw new Exception("Exception encountered opening registry key.", new Win32Exception(errorCode));
            }
            return registryKey;
        }

        /// <summary>
        /// Reads the non-public instance field named hkey of RegistryKey. DangerousGetHandle
        /// returns the raw value without adding a reference to the SafeHandle.
        /// </summary>
        private static IntPtr GetRegistryKeyHandle(Microsoft.Win32.RegistryKey pRegisteryKey)
        {
            Type regKeyType = Type.GetType("Microsoft.Win32.RegistryKey");
            FieldInfo fInfo_hkey = regKeyType.GetField("hkey", BindingFlags.NonPublic | BindingFlags.Instance);
            SafeHandle hkeyObject = (SafeHandle)fInfo_hkey.GetValue(pRegisteryKey);
            return hkeyObject.DangerousGetHandle();
        }
        
        /// <summary>
        /// pOwnsHandle decides whether the new SafeRegistryHandle closes hKey when it is released.
        /// </summary>
        private static Microsoft.Win32.RegistryKey PointerToRegistryKey(IntPtr hKey, bool pWritable, bool pOwnsHandle)
        {
            BindingFlags privateConstructors = BindingFlags.Instance | BindingFlags.NonPublic;
            // Finds SafeRegistryHandle by name in the same assembly that defines
            // SafeHandleZeroOrMinusOneIsInvalid.
            Type safeRegistryHandleType = typeof(Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid).Assembly.GetType("Microsoft.Win32.SafeHandles.SafeRegistryHandle");
            Type[] safeRegistryHandleConstructorTypes = { typeof(IntPtr), typeof(Boolean) };
            ConstructorInfo safeRegistryHandleConstructor = safeRegistryHandleType.GetConstructor(privateConstructors | BindingFlags.Public, null, safeRegistryHandleConstructorTypes, null);
            Object safeHandle = safeRegistryHandleConstructor.Invoke(new Object[] { hKey, pOwnsHandle });

            Microsoft.Win32.RegistryKey result = null;
            Type regKeyType = typeof(Microsoft.Win32.RegistryKey);
            Type[] regKeyConstructorTypes = { safeRegistryHandleType, typeof(Boolean) };
            ConstructorInfo regKeyConstructor = regKeyType.GetConstructor(privateConstructors | BindingFlags.Public, null, regKeyConstructorTypes, null);
            // Without a (SafeRegistryHandle, bool) constructor, FromHandle receives only the
            // handle, so pWritable is not passed on.
            if (regKeyConstructor != null)
            {
                result = (Microsoft.Win32.RegistryKey)regKeyConstructor.Invoke(new Object[] { safeHandle, pWritable });
            }
            else
            {
                result = (Microsoft.Win32.RegistryKey)regKeyType.InvokeMember("FromHandle", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, new Object[] { safeHandle });
            }
            return result;
        }


    }
}
