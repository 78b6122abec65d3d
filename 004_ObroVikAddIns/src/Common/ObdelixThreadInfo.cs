/*
 * Wraps a COM licensing object, created from Properties.InterfaceType, and reaches its members
 * only through late-bound reflection calls. The object is created only when its server executable
 * carries a signing certificate with the same subject as this assembly's. When the interface type
 * is set, construction first asks AdxThreadInfoCache for an existing instance; otherwise it
 * creates the object, calls Method1 with the protection key and key prefix, copies five property
 * values into fields and adds itself to the cache. Later operations get the object lazily through
 * AppObject, and each successful Method2, Method6 or Method7 call clears this entry from the
 * cache. The class also builds support request URIs, works out buy-page addresses from the
 * remaining trial days, and shows the about, trial and buy dialogs.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Management;
using Microsoft.Win32;
using System.Reflection;
using Newtonsoft.Json;
using System.IO;
using System.Collections.Generic;
using ObroVik.AddIns.Windows;
using ObroVik.AddIns.XL;
using ObroVik.AddIns.Templates;
using System.Reflection.Emit;
using System.Security.Cryptography.X509Certificates;
using ObroVik.AddIns.Templates.Localization;
using System.Security.Cryptography;
using System.IO.Compression;
using ObdelixThreadInfo = ObroVik.AddIns.Common.AdxThreadInfo;
using ObdelixThreadInfoProperties = ObroVik.AddIns.Common.AdxThreadInfoProperties;
using ObdelixThreadInfoCache = ObroVik.AddIns.Common.AdxThreadInfoCache;
using ObdelixThreadInfoCheck = ObroVik.AddIns.Common.AdxThreadInfoCheck;
using obdelixExcelUtils = ObroVik.AddIns.XL.adxExcelUtils;
using obdelixUtils = ObroVik.AddIns.Common.adxUtils;

namespace ObroVik.AddIns.Common {
	using NativeMethods = ObroVik.AddIns.Windows.NativeMethods;
	[System.Runtime.InteropServices.ComVisible(false)]
	public class AdxThreadInfo : IDisposable {
		#region Static
		/// <summary>
		/// Starts at -1, and every call to loadProps that reaches its end overwrites it with that
		/// instance's TrialDays, so it holds the value from the most recently loaded instance.
		/// </summary>
		public static int Badge = -1;
		/// <summary>
		/// Maps the activated flag to the letter appended to the version in support mails. For
		/// example, ProductVersion "2.1" with the flag true and a state suffix "X" gives "2.1RX".
		/// </summary>
		public static readonly Dictionary<bool, string> RegSuffixes = new Dictionary<bool, string> { { false, "T" }, { true, "R" } };
		/// <summary>
		/// Used by GetBuyPageUrl as the base from which the remaining trial days are subtracted.
		/// </summary>
		public static int CountTrialDays = 14;
		#endregion

		#region Members
		public ObdelixThreadInfoProperties Properties;
		/// <summary>
		/// Created lazily by tryCreateAppObject or eagerly by loadProps. It stays null for
		/// instances built from the cache or with the parameterless constructor.
		/// </summary>
		private object appObject;
		/// <summary>
		/// When true, tryCreateAppObject refuses to create the COM object, so AppObject returns
		/// null and every late-bound wrapper below takes its "no object" branch.
		/// </summary>
		public bool Cached;
		private bool activatedVersion;
		private bool registeredVersion;
		private int trialDays;
		private string infRec = string.Empty;
		private string dataPtr = string.Empty;
		#endregion
		#region Properties
		/// <summary>
		/// Returns the object only after tryCreateAppObject reports success. When InterfaceType is
		/// null, that method reports success without creating anything, so the result is still
		/// null.
		/// </summary>
		public object AppObject {
			get {
				if (!tryCreateAppObject()) { return null; }
				return appObject;
			}
		}
		public string InfRec {
			get { return infRec; } set { infRec = value; }
		}
		public string DataPtr {
			get { return dataPtr; } set { dataPtr = value; }
		}

		public bool ActivatedVersion {
			get { return activatedVersion; } set { activatedVersion = value; }
		}
		public bool RegisteredVersion {
			get { return registeredVersion; } set { registeredVersion = value; }
		}
		public int TrialDays {
			get { return trialDays; } set { trialDays = value; }
		}
		/// <summary>
		/// True if any one of the three conditions holds. A trial counter of zero or below counts
		/// as expired unless one of the flags is set.
		/// </summary>
		public bool WorkingVersion {
			get {
				if (ActivatedVersion) return true;
				if (RegisteredVersion) return true;
				if (TrialDays > 0) return true;
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Result of Method6. On success Active is true, ID is -1 and ErrorMessage is empty. On
		/// failure ID is 0 and the message comes from Property8. If no object exists, only the
		/// defaults are returned: false, 0 and null.
		/// </summary>
		public struct ResultMessage {
			public bool Active;
			public int ID;
			public string ErrorMessage;
		}


		/// <summary>
		/// Marks the instance as Cached, so it never creates its own COM object and only carries
		/// the state values that are copied into it.
		/// </summary>
		public AdxThreadInfo() {
			Cached = true;
		}

		public AdxThreadInfo(ObdelixThreadInfoProperties properties) {
			ObdelixThreadInfo cachedInfo = null;
			try {
				this.Properties = properties;
				// With no interface type, the cache is not consulted and loadProps(null) later
				// records an all-false, zero-day state and adds this instance to the cache.
				if (properties.InterfaceType == null) { return; }
				cachedInfo = ObdelixThreadInfoCache.GetThreadInfo(Properties);
			} catch (Exception ex) {
				// A failing cache lookup is reported to the user but is not fatal. cachedInfo
				// stays null, so loadProps still tries to build fresh state.
				Messages.ShowError(properties.ProductIcon, Templates.Localization.messages.ThreadError, String.IsNullOrEmpty(properties.ProductCollectionName) ? properties.ProductName : properties.ProductCollectionName);
				appObject = null;
			}
			// Runs whether or not the cache lookup succeeded. A non-null cachedInfo means only its
			// values are copied and no COM object is created.
			loadProps(cachedInfo);
		}

		private void loadProps(ObdelixThreadInfo cachedInfo) {
			try {
				if (cachedInfo == null) {
					if (Properties.InterfaceType != null) {
						// A signer mismatch returns from the whole method, so no state is copied,
						// nothing is added to the cache and Badge keeps its previous value.
						if (!CheckCertificates(Properties.InterfaceType)) {
							Messages.ShowError(Properties.ProductIcon, Templates.Localization.messages.ThreadError1, String.IsNullOrEmpty(Properties.ProductCollectionName) ? Properties.ProductName : Properties.ProductCollectionName);
							appObject = null;
							return;
						}
						appObject = Activator.CreateInstance(Properties.InterfaceType);

						if (appObject != null) {
							// Method1 must be called with the protection key and key prefix before
							// the object's properties are read. The same call is repeated below on
							// whichever object survives this block.
							appObject.GetType().InvokeMember("Method1", BindingFlags.InvokeMethod, null, appObject, new object[] { Properties.ProductProtKey, Properties.ProductKeyPrefix });
							bool activated = (bool) appObject.GetType().InvokeMember("Property4", BindingFlags.GetProperty, null, appObject, null);
							bool registered = (bool) appObject.GetType().InvokeMember("Property3", BindingFlags.GetProperty, null, appObject, null);
							// When Property4 is false but Property3 is true, the first object is
							// released through InternalDispose and a second instance is created in
							// its place. The property reads after the try block then run against
							// the new object.
							if (!activated && registered) {
								this.InternalDispose();
								appObject = Activator.CreateInstance(Properties.InterfaceType);
							}
						}
					}
				}
			} catch (Exception ex) {
				// Any exception in creation or the first reads leaves appObject null, so the block
				// below takes the else branch and caches a non-working state.
				Messages.ShowError(Properties.ProductIcon, Templates.Localization.messages.ThreadError, GetProductName());
				appObject = null;
			}
			if (cachedInfo == null) {
				if (appObject != null) {
					// Copies the object's properties into fields: Property4 into ActivatedVersion,
					// Property3 into RegisteredVersion, Property7 into TrialDays, Property5 into
					// InfRec and Property6 into DataPtr. After this, WorkingVersion and the other
					// getters can answer without further COM calls.
					appObject.GetType().InvokeMember("Method1", BindingFlags.InvokeMethod, null, appObject, new object[] { Properties.ProductProtKey, Properties.ProductKeyPrefix });

					ActivatedVersion = (bool)appObject.GetType().InvokeMember("Property4", BindingFlags.GetProperty, null, appObject, null);
					RegisteredVersion = (bool)appObject.GetType().InvokeMember("Property3", BindingFlags.GetProperty, null, appObject, null);
					TrialDays = (int)appObject.GetType().InvokeMember("Property7", BindingFlags.GetProperty, null, appObject, null);
					InfRec = (string)appObject.GetType().InvokeMember("Property5", BindingFlags.GetProperty, null, appObject, null);
					DataPtr = (string)appObject.GetType().InvokeMember("Property6", BindingFlags.GetProperty, null, appObject, null);

					// Both branches register this instance in the cache, so a later constructor
					// with equal Properties copies these values instead of creating another COM
					// object.
					ObdelixThreadInfoCache.Add(this);
				} else {
					ActivatedVersion = false;
					RegisteredVersion = false;
					TrialDays = 0;
					InfRec = string.Empty;
					DataPtr = string.Empty;

					ObdelixThreadInfoCache.Add(this);
				}
			} else {
				// Cache hit: the state is copied from the earlier instance and appObject stays
				// null until AppObject creates it on demand.
				ActivatedVersion = cachedInfo.ActivatedVersion;
				RegisteredVersion = cachedInfo.RegisteredVersion;
				TrialDays = cachedInfo.TrialDays;
				InfRec = cachedInfo.InfRec;
				DataPtr = cachedInfo.DataPtr;
			}
			Badge = TrialDays;
		}

		/// <summary>
		/// Releases the current object and rebuilds the state from scratch, bypassing the cache
		/// lookup. The fresh result is added to the cache again.
		/// </summary>
		public void Reload() {
			InternalDispose();
			loadProps(null);
		}

		#region AppObject operatons
		private bool tryCreateAppObject() {
			return tryCreateAppObject(true);
		}

		/// <summary>
		/// Return order matters: a Cached instance never creates an object, an existing object is
		/// reused, and a missing interface type counts as success with no object. Only after these
		/// checks is the signer compared and an instance created.
		/// </summary>
		private bool tryCreateAppObject(bool showErrors) {
			if (Cached) return false;
			if (appObject != null) return true;
			if (Properties.InterfaceType == null) return true;
			if (!CheckCertificates(Properties.InterfaceType)) {
				Messages.ShowError(Properties.ProductIcon, Templates.Localization.messages.ThreadError1, String.IsNullOrEmpty(Properties.ProductCollectionName) ? Properties.ProductName : Properties.ProductCollectionName);
				return false;
			}
			try {
				appObject = Activator.CreateInstance(Properties.InterfaceType);
			} catch(Exception ex) {
				if (showErrors)
					Messages.ShowError(Properties.ProductIcon, Templates.Localization.messages.ThreadError, String.IsNullOrEmpty(Properties.ProductCollectionName) ? Properties.ProductName : Properties.ProductCollectionName);
				appObject = null;
			}
			if (appObject != null) {
				// Every newly created object gets Method1 with the key and prefix before it is
				// handed out, as in loadProps.
				appObject.GetType().InvokeMember("Method1", BindingFlags.InvokeMethod, null, appObject, new object[] { Properties.ProductProtKey, Properties.ProductKeyPrefix });
				return true;
			}
			return false;
		}

		/// <summary>
		/// Fails if either certificate cannot be read. Since GetCertificate returns null for a
		/// non-COM type, only COM types can pass. The check compares only the Subject strings of
		/// the two signers.
		/// </summary>
		private bool CheckCertificates(Type t) {
			var c1 = GetCertificate();
			if (c1 == null) return false;
			var c2 = GetCertificate(t);
			if (c2 == null) return false;
			return c1.Subject == c2.Subject;
		}
		/// <summary>
		/// With no type, it reads the signer of this executing assembly's file. With a COM type, it
		/// reads the signer of the executable registered under the type's CLSID. Every registry or
		/// certificate error is swallowed and yields null.
		/// </summary>
		private X509Certificate GetCertificate(Type type = null) {
			X509Certificate certificate = null;
			if (type == null) {
				string location = Assembly.GetExecutingAssembly().Location;
				if (File.Exists(location)) {
					try {
						certificate = X509Certificate.CreateFromSignedFile(location);
					} catch { certificate = null; }
				}
			} else if (type.IsCOMObject) {
				// Always use the 32-bit registry view to find the COM server location.
				string sCLSID = type.GUID.ToString("B");
				RegistryKey rkCLSID = null;
				try { rkCLSID = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32); } catch { }
				if (rkCLSID != null) {
					try {
						RegistryKey rkCOMServer = null;
						try { rkCOMServer = rkCLSID.OpenSubKey(@"CLSID\" + sCLSID + @"\LocalServer32", false); } catch { }
						if (rkCOMServer != null) {
							try {
								string strLocation = string.Empty;
								try { strLocation = (string)rkCOMServer.GetValue("", string.Empty); } catch { }
								if (!String.IsNullOrEmpty(strLocation)) {
									// Drops everything from the first "/" onward, so any switches
									// after the path are cut off before the path is tested with
									// File.Exists.
									if (strLocation.Contains("/")) strLocation = strLocation.Remove(strLocation.IndexOf("/"));
									if (File.Exists(strLocation)) {
										try {
											certificate = X509Certificate.CreateFromSignedFile(strLocation);
										} catch { certificate = null; }
									}
								}
							} finally {
								rkCOMServer.Close();
							}
						}
					} finally {
						rkCLSID.Close();
					}
				}
			}
			return certificate;

		}

		/// <summary>
		/// Calls Method3 on the object and then hands it to adxUtils.ReleaseComObject. With no
		/// object it does nothing.
		/// </summary>
		internal void InternalDispose() {
			if (appObject == null) return;
			appObject.GetType().InvokeMember("Method3", BindingFlags.InvokeMethod, null, appObject, null);
			obdelixUtils.ReleaseComObject(appObject);
		}
		#endregion

		void IDisposable.Dispose() {
			InternalDispose();
		}

		#region Support e-mail

		/// <summary>
		/// Walks up the Parent chain until it reaches a Form, and returns null if the top control
		/// is not a Form.
		/// </summary>
		private System.Windows.Forms.Form getParentForm(Control fromControl) {
			if (fromControl is Form)
				return fromControl as Form;
			else if (fromControl.Parent != null)
				return getParentForm(fromControl.Parent);
			else
				return null;
		}
		/// <summary>
		/// Unsubscribes first so the handler runs once per form. The 10 ms Windows Forms timer
		/// fires on the UI thread on a later message-loop pass, after FormClosed has finished.
		/// </summary>
		private void onParentFormClosed(object sender, FormClosedEventArgs e) {
			(sender as Form).FormClosed -= new FormClosedEventHandler(onParentFormClosed);
			closedTimer = new Timer();
			closedTimer.Tick += new EventHandler(onClosedTimerTick);
			closedTimer.Interval = 10;
			closedTimer.Start();
		}

		private Timer closedTimer;
		private void onClosedTimerTick(object sender, EventArgs e) {
			closedTimer.Stop();
			OpenSupportEmail();
		}

		public void OpenSupportEmail() {
		}
		public void OpenSupportEmail(Control control) {

		}

		/// <summary>
		/// Looks up the default value of the App Paths key in the native registry path, then under
		/// WOW6432Node. If the resulting file exists, its FileVersion is used. Otherwise, or if
		/// neither key has a value, the fixed "unknown" text is returned.
		/// </summary>
		private string GetOutlookVersionFromRegistry() {
			string outlookVersion = string.Empty;
			string regSubkey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE";
			string regWow6432Subkey = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE";

			var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regSubkey);
			string regValue = regKey != null ? regKey.GetValue("", "").ToString() : string.Empty;
			if (string.IsNullOrEmpty(regValue)) {
				regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regWow6432Subkey);
				regValue = regKey != null ? regKey.GetValue("", "").ToString() : string.Empty;
			}
			if (!string.IsNullOrEmpty(regValue) && File.Exists(regValue)) {
				FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(regValue);
				outlookVersion = "Outlook " + info.FileVersion;
			}
			if (outlookVersion.Length > 0) return outlookVersion;
			return "unknown Outlook version";
		}
		/// <summary>
		/// The flag decides both the "R" or "T" version suffix and which body sentence is used
		/// ("purchased" or "trialling"). The subject uses specificProductName if given, else
		/// ProductNameShort. The body prefers the collection short name when one is set.
		/// </summary>
		public string GenerateSupportMail9231SilentBcc(bool getEmailAsActivatedVersion, string specificProductName = null) {
			bool usesCollectionName = !String.IsNullOrEmpty(Properties.ProductCollectionNameShort);
			string productVersion = Properties.ProductVersion + RegSuffixes[getEmailAsActivatedVersion] + Properties.ProductCollection_StateSuffixName;
			string outlookVersion = GetOutlookVersionFromRegistry();
			string os = Environment.OSVersion.VersionString;
			string subjectProductName = String.IsNullOrEmpty(specificProductName) ? Properties.ProductNameShort : specificProductName;
			string mailSubject = String.Format("Need help with {0}", subjectProductName);
			string intActiveProductNameShort = usesCollectionName ? Properties.ProductCollectionNameShort : Properties.ProductNameShort;
			string supportBody;
			if (getEmailAsActivatedVersion)
				supportBody = String.Format("Hello,\n\nI have a problem with ...\n\nI purchased {0}. The version I have is {1}. I use {2} and {3}.",
					intActiveProductNameShort, productVersion, outlookVersion, os);
			else
				supportBody = String.Format("Hello,\n\nI have a problem with ...\n\nI'm trialling {0}. The version I have is {1}. I use {2} and {3}.",
					intActiveProductNameShort, productVersion, outlookVersion, os);
			string str = String.Format(Templates.Localization.strings.SupportEmailRequestURIFormat, Templates.Localization.strings.SupportMailAddress, Uri.EscapeUriString(mailSubject), Uri.EscapeUriString(supportBody));
			return str;
		}
		public string GenerateSupportMailForActivationWizard(string key, string name) {
			bool usesCollectionName = !String.IsNullOrEmpty(Properties.ProductCollectionNameShort);
			bool getEmailAsActivatedVersion = ActivatedVersion;
			string productVersion = Properties.ProductVersion + RegSuffixes[getEmailAsActivatedVersion] + Properties.ProductCollection_StateSuffixName;
			// Builds the host description from the host Application object. For example,
			// ProductName "Microsoft Host", version "1.0", 64-bit and service pack "SP1" give
			// "Host (1.0) (64-bit)SP1"; a 32-bit host gets " ()" in place of the second pair.
			string outlookVersion = obdelixExcelUtils.Application.ProductName.Replace("Microsoft ", string.Empty) + string.Format(" ({0})", obdelixExcelUtils.Application.ProductVersion) + string.Format(" ({0})", obdelixExcelUtils.Application.Is64bit ? "64-bit" : string.Empty) + obdelixExcelUtils.Application.ProductServicePack;
			string os = Environment.OSVersion.VersionString;
			// The subject starts with the key that was typed in. The localized body receives six
			// arguments in the order: product, OS, host, version, name, key.
			string mailSubject = String.Format("{0} - Incorrect key problem", key);
			string intActiveProductNameShort = usesCollectionName ? Properties.ProductCollectionNameShort : Properties.ProductNameShort;

			string supportBody = String.Format(Templates.Localization.strings.SupportMailFormatForActivationWizard, 
				intActiveProductNameShort, os, outlookVersion, productVersion, name, key);
			string str = String.Format(Templates.Localization.strings.SupportEmailRequestURIFormat,
				Templates.Localization.strings.SupportMailAddress,
				Uri.EscapeUriString(mailSubject),
				Uri.EscapeUriString(supportBody));
			return str;
		}

		public string GenerateSupportMail9421(string specificProductName = null) {
			bool usesCollectionName = !String.IsNullOrEmpty(Properties.ProductCollectionNameShort);
			bool getEmailAsActivatedVersion = ActivatedVersion;
			string productVersion = Properties.ProductVersion + RegSuffixes[getEmailAsActivatedVersion] + Properties.ProductCollection_StateSuffixName;
			string outlookVersion = obdelixExcelUtils.Application.ProductName.Replace("Microsoft ", string.Empty) + string.Format(" ({0})", obdelixExcelUtils.Application.ProductVersion) + string.Format(" ({0})", obdelixExcelUtils.Application.Is64bit ? "64-bit" : string.Empty) + obdelixExcelUtils.Application.ProductServicePack;
			string os = Environment.OSVersion.VersionString;
			string subjectProductName = String.IsNullOrEmpty(specificProductName) ? Properties.ProductNameShort : specificProductName;
			string mailSubject = String.Format("Need help with {0}", subjectProductName);
			string intActiveProductNameShort = usesCollectionName ? Properties.ProductCollectionNameShort : Properties.ProductNameShort;

			// Unlike the other builders, the body also carries the LocalApplicationData folder
			// path as the fifth format argument.
			string supportBody = String.Format(Templates.Localization.strings.SupportMailFormat, intActiveProductNameShort, os, outlookVersion, productVersion, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

			// EscapeDataString also escapes reserved characters such as "&", "?" and "=", which
			// EscapeUriString in the other builders leaves as they are.
			string str = String.Format(Templates.Localization.strings.SupportEmailRequestURIFormat, Templates.Localization.strings.SupportMailAddress, Uri.EscapeDataString(mailSubject), Uri.EscapeDataString(supportBody));
			return str;
		}

		public string GenerateSupportMail(string specificProductName = null) {
			// Writes ProductName back into the shared Properties object when the short name is
			// empty, so the change persists for every later caller using the same Properties.
			if (Properties.ProductNameShort.Length == 0) {
				Properties.ProductNameShort = Properties.ProductName;
			}

			return GenerateSupportMail9421(specificProductName);
		}

		public string GenerateSupportMailCollection9421() {
			bool usesCollectionName = !String.IsNullOrEmpty(Properties.ProductCollectionNameShort);
			bool getEmailAsActivatedVersion = ActivatedVersion;
			string productVersion = Properties.ProductVersion + RegSuffixes[getEmailAsActivatedVersion] + Properties.ProductCollection_StateSuffixName;
			// Here the 64-bit text has a leading space, so a 64-bit host gives " ( 64-bit)",
			// unlike the other two builders.
			string outlookVersion = obdelixExcelUtils.Application.ProductName.Replace("Microsoft ", string.Empty) + string.Format(" ({0})", obdelixExcelUtils.Application.ProductVersion) + string.Format(" ({0})", obdelixExcelUtils.Application.Is64bit ? " 64-bit" : string.Empty) + obdelixExcelUtils.Application.ProductServicePack;
			string os = Environment.OSVersion.VersionString;
			// The subject, and the body of the trial wording, use ProductAboutCaption instead of
			// the short names the other builders use.
			string subjectProductName = Properties.ProductAboutCaption;
			string mailSubject = String.Format("Need help with {0}", subjectProductName);
			string intActiveProductNameShort = usesCollectionName ? Properties.ProductCollectionNameShort : Properties.ProductNameShort;
			string supportBody;
			if (ActivatedVersion)
				supportBody = String.Format("Hello,\n\nI have a problem with ...\n\nI purchased {0}. The version I have is {1}. I use {2} and {3}.",
					intActiveProductNameShort, productVersion, outlookVersion, os);
			else
				supportBody = String.Format("Hello,\n\nI have a problem with ...\n\nI'm trialling {0}. The version I have is {1}. I use {2} and {3}.",
					Properties.ProductAboutCaption, productVersion, outlookVersion, os);
			string str = String.Format(Templates.Localization.strings.SupportEmailRequestURIFormat, Templates.Localization.strings.SupportMailAddress, Uri.EscapeUriString(mailSubject), Uri.EscapeUriString(supportBody));
			return str;
		}

		public string GenerateSupportMailCollection() {
			// Calls the 9421 builder with no product name, so its subject uses ProductNameShort,
			// not the About caption used by GenerateSupportMailCollection9421.
			return GenerateSupportMail9421();
		}

		#endregion

		#region AboutForm
		/// <summary>
		/// Each overload forwards to the five-argument ShowAboutForm with the arguments in this
		/// order: firstStartCl, floatingPane, isCollection, centerInControl, freeVersion.
		/// </summary>
		public DialogResult ShowAboutFormFreeVersion(bool firstStartCl) {
			return ShowAboutForm(firstStartCl, false, false, null, true);
		}

		public DialogResult ShowAboutForm(bool firstStartCl) {
			return ShowAboutForm(firstStartCl, false, false, null, false);
		}

		public DialogResult ShowAboutFormAsTrialForm() {
			return ShowAboutForm(false, false, false, null, false);
		}

		public DialogResult ShowAboutForm(bool firstStartCl, Control centerInControl) {
			return ShowAboutForm(firstStartCl, false, false, centerInControl, false);
		}

		public DialogResult ShowAboutForm(bool firstStartCl, bool floatingPane) {
			return ShowAboutForm(firstStartCl, floatingPane, false, null, false);
		}

		public DialogResult ShowAboutForm(bool firstStartCl, bool isCollection, Control centerInControl) {
			return ShowAboutForm(firstStartCl, false, isCollection, centerInControl, false);
		}

		/// <summary>
		/// Control.FromHandle returns a control only for a window owned by managed code in this
		/// process. The SelectionManager property is read through reflection if the active
		/// control's type has one. Any failure is swallowed and yields null.
		/// </summary>
		private object getActiveSelectionManager() {
			Win32WindowAdapter activeExcelWindow = new Win32WindowAdapter(NativeMethods.GetActiveWindow());
			object retVal = null;
			try {
				Control activeControl = Control.FromHandle(activeExcelWindow.Handle);
				if (activeControl != null) {
					if (activeControl.GetType().GetProperty("SelectionManager") != null) {
						retVal = activeControl.GetType().InvokeMember("SelectionManager", BindingFlags.GetProperty, null, activeControl, new object[] { });
					}
				}
			} catch (Exception) {
			}
			return retVal;
		}

		/// <summary>
		/// Precedence: ProductAboutTitle if set, then ProductName when there is no collection name,
		/// otherwise ProductCollectionName.
		/// </summary>
		public string GetProductName() {
			if (!String.IsNullOrEmpty(Properties.ProductAboutTitle))
				return Properties.ProductAboutTitle;
			else if (String.IsNullOrEmpty(Properties.ProductCollectionName))
				return Properties.ProductName;
			else
				return Properties.ProductCollectionName;
		}
		public string GetProductNameShort() {
			if (String.IsNullOrEmpty(Properties.ProductCollectionNameShort))
				return Properties.ProductNameShort;
			else
				return Properties.ProductCollectionNameShort;
		}
		/// <summary>
		/// If the page template contains "{0}", it is filled with a prefix plus the days used,
		/// padded to two digits. For example, 14 - 3 = 11 gives "about-11", 14 - 0 gives "nag-14",
		/// and TrialDays 20 gives "-06".
		/// </summary>
		public string GetBuyPageUrl(bool isAbout) {
			string buyPageUrl = string.Empty;
			if (Properties.ProductBuyPage.Contains("{0}")) {
				string suffix = isAbout ? "about-" : "nag-";
				suffix += (CountTrialDays - TrialDays).ToString("D2");
				buyPageUrl = string.Format(Properties.ProductBuyPage, suffix);
			} else {
				buyPageUrl = Properties.ProductBuyPage;
			}
			return buyPageUrl;
		}
		/// <summary>
		/// Same computation as the overload above but with the "ribbon-" prefix. For example,
		/// TrialDays 10 gives "ribbon-04".
		/// </summary>
		public string GetBuyPageUrl() {
			string buyPageUrl = string.Empty;
			if (Properties.ProductBuyPage.Contains("{0}")) {
				string suffix = "ribbon-";
				suffix += (CountTrialDays - TrialDays).ToString("D2");
				buyPageUrl = string.Format(Properties.ProductBuyPage, suffix);
			} else {
				buyPageUrl = Properties.ProductBuyPage;
			}
			return buyPageUrl;
		}
		public DialogResult ShowAboutForm(bool firstStartCl, bool floatingPane, bool isCollection, Control centerInControl, bool freeVersion) {
			aboutForm localAboutForm = null;

			// centerInControl takes precedence over floatingPane when both are given.
			if (centerInControl != null) 
				localAboutForm = new aboutForm(centerInControl);
			else if (floatingPane)
				localAboutForm = new aboutForm(true);
			else
				localAboutForm = new aboutForm();

			localAboutForm.FreeVersion = freeVersion;
			localAboutForm.ThreadInfo = this;

			DialogResult retval = DialogResult.Cancel;
			object selMan = null;
			object oldEnabled = true;
			try {
				selMan = getActiveSelectionManager();
				// Turns the selection manager's Enabled flag off while the modal dialog is open.
				// The finally block turns it back on only if it had been on, so a manager that was
				// already disabled stays disabled.
				if (selMan != null) {
					oldEnabled = selMan.GetType().InvokeMember("Enabled", BindingFlags.GetProperty, null, selMan, null);
					if ((bool)oldEnabled) {
						selMan.GetType().InvokeMember("Enabled", BindingFlags.SetProperty, null, selMan, new object[] { false });
					}
				}
				retval = localAboutForm.ShowDialog();
				if (localAboutForm != null)
					localAboutForm = null;
			} finally {
				if (selMan != null && (bool)oldEnabled) {
					selMan.GetType().InvokeMember("Enabled", BindingFlags.SetProperty, null, selMan, new object[] { oldEnabled });
				}
			}
			return retval;
		}
		public string GetProductUninstallCode() {
			string regprodcode = "";
			RegistryKey rkMain = null;
			try {
				// CreateSubKey opens the key and creates it if it does not exist. If opening
				// fails, an empty code is returned.
				rkMain = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\" + Properties.ProductProtKey);
			} catch {
				rkMain = null;
			}
			if (rkMain != null) {
				regprodcode = rkMain.GetValue("ProductCode", "").ToString();
			}
			return regprodcode;
		}
		#endregion

		#region trialForm
		public DialogResult ShowTrialForm() {
			return ShowTrialForm(true);
		}

		/// <summary>
		/// The dialog is owned by the currently active window and is disposed as soon as ShowDialog
		/// returns.
		/// </summary>
		public DialogResult ShowTrialForm(bool showErrors) {
			trialForm tf = new trialForm();
			tf.ThreadInfo = this;
			IWin32Window window = new Win32WindowAdapter(NativeMethods.GetActiveWindow());
			DialogResult retval = tf.ShowDialog(window);
			if (tf != null) {
				tf.Dispose();
				tf = null;
			}
			return retval;
		}
		#endregion trialForm

		#region trialAndBuyForms
		private string getLocalPathForBuyNow() {
			// CodeBase is the location the assembly was loaded from, turned into a local path. The
			// page is expected under buy_now\index.html next to it.
			string localFolder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
			string localPathForBuyNow = Path.Combine(localFolder, "buy_now", "index.html"); 
			return localPathForBuyNow;
		}
		public DialogResult ShowBuyNow(ObdelixThreadInfoCheck.DialogueMode mode, DisplayModeParameters param) {
			return ShowBuyNow(mode, param, true);
		}
		/// <summary>
		/// Hands the properties and the remaining trial days to FormBuyNow.TryShow, and returns OK
		/// whatever that call does.
		/// </summary>
		public DialogResult ShowBuyNow(ObdelixThreadInfoCheck.DialogueMode mode, DisplayModeParameters param, bool withDelay) {
			FormBuyNow.TryShow(Properties, TrialDays, mode, param, withDelay);
			return DialogResult.OK;
		}
		#endregion

		/// <summary>
		/// Passes the product name, help file name and the fixed host name "Excel" to Method2.
		/// </summary>
		public bool Activate() {
			return Method2(Properties.ProductName, Properties.HelpFilename, "Excel");
		}
		/// <summary>
		/// Going through AppObject may create the COM object first. A true result clears this entry
		/// from the cache so the next lookup rebuilds its state.
		/// </summary>
		public bool Method2(string productName, string helpFileName, string hostName) {
			if (AppObject == null) return false;
			bool retVal = (bool) AppObject.GetType().InvokeMember("Method2", BindingFlags.InvokeMethod, null, AppObject, new object[] { productName, helpFileName, hostName });
			if (retVal) ObdelixThreadInfoCache.Clear(this);
			return retVal;
		}

		public ResultMessage Method6(string key, string name) {
			ResultMessage result = new ResultMessage();
			result.Active = false;
			if (AppObject == null) return result;
			// After AppObject has returned non-null, the appObject field holds the same object, so
			// reading Property8 from the field is equivalent.
			bool retVal = (bool)AppObject.GetType().InvokeMember("Method6", BindingFlags.InvokeMethod, null, AppObject, new object[] { key, name });
			if (!retVal) {
				result.ErrorMessage = (string)appObject.GetType().InvokeMember("Property8", BindingFlags.GetProperty, null, appObject, null);
				result.ID = 0;
			} else {
				result.Active = true;
				result.ErrorMessage = string.Empty;
				result.ID = -1;
			};
			// Only a successful call clears the cache entry, matching Method2 and Method7.
			if (retVal) ObdelixThreadInfoCache.Clear(this);
			return result;
		}

		public bool Method7(string key, string name, string act) {
			if (AppObject == null) return false;
			bool retVal = (bool)AppObject.GetType().InvokeMember("Method7", BindingFlags.InvokeMethod, null, AppObject, new object[] { key, name, act });
			if (retVal) ObdelixThreadInfoCache.Clear(this);
			return retVal;
		}

		/// <summary>
		/// Returns 0 when no object can be obtained, and otherwise the object's own integer result.
		/// </summary>
		public int Method8(string key, string name) {
			if (AppObject == null) return 0;
			return (int)AppObject.GetType().InvokeMember("Method8", BindingFlags.InvokeMethod, null, AppObject, new object[] { key, name });
		}

		public void Method9(string key) {
			if (AppObject == null) return;
			AppObject.GetType().InvokeMember("Method9", BindingFlags.InvokeMethod, null, AppObject, new object[] { key });
		}

		public string Property10() {
			if (AppObject == null) return string.Empty;
			return (string) AppObject.GetType().InvokeMember("Property10", BindingFlags.GetProperty, null, AppObject, null);
		}

		/// <summary>
		/// Returns a boxed false when no object exists, and otherwise whatever Method4 returns.
		/// </summary>
		public object Method4() {
			if (AppObject == null) return false;
			return AppObject.GetType().InvokeMember("Method4", BindingFlags.InvokeMethod, null, AppObject, new object[] { });
		}

		/// <summary>
		/// Calls Method3 as InternalDispose does, but without releasing the object or clearing
		/// appObject.
		/// </summary>
		public void Method3() {
			if (AppObject == null) return;
			AppObject.GetType().InvokeMember("Method3", BindingFlags.InvokeMethod, null, AppObject, null);
		}

		/// <summary>
		/// Two instances are equal when their Properties compare equal. Licensing state and the COM
		/// object are not compared.
		/// </summary>
		public override bool Equals(object obj) {
			if (!(obj is ObdelixThreadInfo)) return false;
			if (!this.Properties.Equals((obj as ObdelixThreadInfo).Properties))
				return false;
			return true;
		}
		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}




}
