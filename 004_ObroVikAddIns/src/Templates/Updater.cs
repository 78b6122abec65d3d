/*
 * Checks for, fetches and launches product updates for an add-in. CheckForUpdates reads a version
 * XML over HTTP through PostRequestForUpdateInfo, GetProxy and getResponseRawString, then picks
 * the highest newer version and fills an UpdateInfo. The RunIxneNexDownloader methods hand
 * checking, downloading and installing to an external downloader executable. They first copy it
 * and its DLLs into a per-product temp folder and pass it command-line arguments. The
 * AnotheThread_ wrappers run those launches on background workers and swallow their exceptions.
 * The static fields hold state shared by the whole process, such as the last completed UpdateInfo
 * and the UpdateInProgress flag.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using ObroVik.AddIns.Common;
using System.Reflection;

namespace ObroVik.AddIns.Templates
{
	public static class Updater
	{
		/// <summary>
		/// Appended as-is to an updates URL by GetInfoFileUrl, so that URL must already end with a
		/// separator.
		/// </summary>
		private static String infoFileName = "version_info.xml";

		/// <summary>
		/// Set only by doDownloadComplete after an async download finishes; read through the
		/// UpdateInfo property.
		/// </summary>
		private static UpdateInfo _updateInfo = null;

		/// <summary>
		/// Read only through ProxyType in this class; starts as AutoDetectProxy.
		/// </summary>
		private static ProxySettingsType _proxyType = ProxySettingsType.AutoDetectProxy;
		private static string _autoDetectUserName = string.Empty;

		/// <summary>
		/// Process-wide flag; onDownloadFileCompleted resets it to false when an async download
		/// ends, whether it completed, was cancelled or failed.
		/// </summary>
		public static bool UpdateInProgress = false;


		/// <summary>
		/// ComVisible(false) keeps this nested enum out of the COM type library; the explicit
		/// values fix the numbers stored or passed for each mode.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		public enum ProxySettingsType
		{
			NoProxy = 0,
			AutoDetectProxy = 1,
			ManualProxy = 2,
			SystemProxy = 3
		}

		/// <summary>
		/// Maps a download URL to a file of the same name in the user's temp folder, e.g.
		/// ".../setup.msi" becomes "%TEMP%\setup.msi"; a URL ending in a slash yields an empty
		/// name, which the assert flags in debug builds.
		/// </summary>
		public static string GetDestinationFile( string msiUrl )
		{
			var msi = Path.GetFileName(msiUrl);
			Debug.Assert(!string.IsNullOrEmpty(msi));
			var tempPath = Path.GetTempPath();
			var dstFile = Path.Combine(tempPath, msi);
			return dstFile;
		}


		public static UpdateInfo UpdateInfo
		{
			get { return _updateInfo; }
		}

		public static ProxySettingsType ProxyType
		{
			get { return _proxyType; }
		}

		public static string AutoDetectUserName
		{
			get { return _autoDetectUserName; }
		}

		// -----------------------------------------------------

		private static string updatesDir
		{
			// Resolves the folder holding this assembly by turning its CodeBase URI into a local
			// path, then appends "Updates".
			get
			{
				var assembly = Assembly.GetExecutingAssembly();
				var uri = new System.Uri(Assembly.GetExecutingAssembly().CodeBase);
				var localPath = uri.LocalPath;
				var directoryName = Path.GetDirectoryName(localPath);
				var dir = Path.Combine(directoryName, "Updates");
				return dir;
			}
		}

		// -----------------------------------------------------

		public static bool CheckForInternetConnection()
		{
			// Opens a stream to a public web page as a reachability probe; any exception, such as
			// DNS, proxy or timeout, counts as offline, and both outcomes trace the elapsed
			// milliseconds.
			var start = DateTime.Now;

			try
			{
				using (var client = new WebClient())
				{
					using (client.OpenRead("http://www.google.com"))
					{
						var end = DateTime.Now;
						Trace.WriteLine(string.Format("@@@ There is Internet Connection  {0} milliseconds.", end.Subtract(start).TotalMilliseconds)); 
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				var end = DateTime.Now;
				Trace.WriteLine(string.Format("@@@ No InternetConnection  {0} milliseconds. /n Error: {1}", end.Subtract(start).TotalMilliseconds, ex.Message));
				return false;
			}
		}



		public static string GetInfoFileUrl(String updatesUrl)
		{
			return string.Format("{0}{1}", updatesUrl, infoFileName);
		}

		// -------------------------------------------------------------------

		public static Version getCurrentVersion()
		{
			// Frame 2 is the caller of this method's caller, so the version reported is that of
			// the assembly declaring that method, not of this assembly or of the direct caller.
			var stackFrame = new StackFrame(2, false);
			var assembly   = stackFrame.GetMethod().DeclaringType.Assembly;
			var result     = new Version(assembly.GetName().Version.ToString());

			// Shifts a year-style major number down and drops the revision, e.g. 2016.3.12.7
			// becomes 16.3.12; majors of 2000 or below keep all four parts.
			if (result.Major > 2000)
			{
				result = new Version(string.Format("{0}.{1}.{2}", result.Major - 2000, result.Minor, result.Build));
			}

			return result;
		}

		/// <summary>
		/// Same normalization as getCurrentVersion, but for an explicitly given assembly.
		/// </summary>
		public static Version getVersion(Assembly ass)
		{
			var result = new Version(ass.GetName().Version.ToString());

			if (result.Major > 2000)
			{
				result = new Version(string.Format("{0}.{1}.{2}", result.Major - 2000, result.Minor, result.Build));
			}

			return result;
		}

		// -------------------------------------------------------------------

		public static Boolean isGreaterVersion(String sNewVersion, String sOldVersion)
		{
			// Both strings must parse as System.Version, e.g. "1.2" or "1.2.3"; a malformed or
			// null string throws instead of returning false.
			var newVersion = new Version(sNewVersion);
			var oldVersion = new Version(sOldVersion);

			// Version.CompareTo treats an unset component as lower than zero, so "1.2.0" is
			// greater than "1.2".
			if (newVersion.CompareTo(oldVersion) > 0)
				return true;
			else
				return false;
		}



		/// <summary>
		/// Parses version_info-style XML; each valid version element overwrites info, so the last
		/// element carrying both name and installationUrl wins, and null is returned if none do or
		/// the XML fails to parse.
		/// </summary>
		private static UpdateInfo getLastVersionInfo(String xml)
		{
			UpdateInfo info = null;
			StringReader readerStr = null;
			try
			{
				readerStr = new StringReader(xml);
				var el = XDocument.Load(readerStr);
				if (el == null)
					return null;

				// Elements without a name or installationUrl attribute are skipped rather than
				// failing the whole parse.
				var nameVersion = el.Descendants("version");
				foreach (var next in nameVersion)
				{
					var nameAttr = next.Attribute("name");
					if (nameAttr == null)
						continue;
					var name = nameAttr.Value;

					var validAttr = next.Attribute("installationUrl");
					if (validAttr == null)
						continue;
					var installationUrl = validAttr.Value;

					try
					{
						var messages = next.Descendants("messages");
						// First() throws when a version has no messages element; the outer catch
						// then builds an UpdateInfo from name and URL only.
						var messagesFirst = messages.First();

						var userlinkmessage = string.Empty;
						try
						{
							// A missing child makes Element return null, so .Value throws and the
							// catch falls back to an empty string; the same pattern repeats for
							// each message field below.
							userlinkmessage = messagesFirst.Element("userlinkmessage").Value;
						}
						catch
						{
							userlinkmessage = string.Empty;
						}

						var usernotemessage = string.Empty;
						try
						{
							usernotemessage = messagesFirst.Element("usernotemessage").Value;
						}
						catch
						{
							usernotemessage = string.Empty;
						}

						var detailslinkpage = string.Empty;
						try
						{
							detailslinkpage = messagesFirst.Element("updatelinkpage").Value;
						}
						catch
						{
							detailslinkpage = string.Empty;
						}

						var updatelinkfile = string.Empty;
						try
						{
							updatelinkfile = messagesFirst.Element("updatelinkfile").Value;
						}
						catch
						{
							updatelinkfile = string.Empty;
						}

						var updateWhenOkClicked = false;
						try
						{
							// Convert.ToBoolean accepts only "true" or "false", ignoring case and
							// surrounding spaces; any other text or a missing element leaves the
							// flag false.
							updateWhenOkClicked = Convert.ToBoolean(messagesFirst.Element("updateWhenOkClicked").Value);
						}
						catch
						{
							updateWhenOkClicked = false;
						}

						info = new UpdateInfo(name, installationUrl, userlinkmessage, usernotemessage, detailslinkpage, updatelinkfile, updateWhenOkClicked);
					}
					catch (Exception)
					{
						info = new UpdateInfo(name, installationUrl);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			finally
			{
				// Closes the reader on every path, including the early return when the document is
				// null.
				if(readerStr != null) readerStr.Close();
				readerStr = null;
			}

			return info;
		}

		// ----------------------------------------------------------------------

		private static void onDownloadProgressChanged(Object sender, DownloadProgressChangedEventArgs e)
		{
			// UserState carries the UpdateInfo passed when the async download was started, and its
			// ProgressDialog must still be open.
			var info = (UpdateInfo) e.UserState;
			// Shows megabytes with two decimals, e.g. 5,242,880 of 10,485,760 bytes reads "5.00 of
			// 10.00 MB".
			info.ProgressDialog.HintText = String.Format("{0:F2} of {1:F2} MB", Convert.ToDouble(e.BytesReceived)/1024/1024, Convert.ToDouble(e.TotalBytesToReceive)/1024/1024);
			info.ProgressDialog.SetProgressValue(e.ProgressPercentage, 100);
		}

		private static void onDownloadFileCompleted(Object sender, AsyncCompletedEventArgs e)
		{
			Debug.WriteLine("Updater.onMsiDownloadFileCompleted begin");

			UpdateInfo info = null;
			try
			{
				// Cleared first so a new update can start even if the rest of this handler throws.
				UpdateInProgress = false;

				info = (UpdateInfo)e.UserState;

				// Closes and drops the dialog before anything else; DoEvents then lets the UI
				// process the close before file cleanup runs.
				info.ProgressDialog.CloseDialog();
				info.ProgressDialog = null;

				Application.DoEvents();

				if (e.Cancelled)
				{
					Debug.WriteLine("  onMsiDownloadFileCompleted cancelled");
					// A cancelled or failed download deletes any partial MSI and returns, so
					// doDownloadComplete runs only after success, or with a possibly null info
					// when an exception was caught above.
					if (File.Exists(info.MsiPath))
						File.Delete(info.MsiPath);
					return;
				}

				if (e.Error != null)
				{
					if (File.Exists(info.MsiPath))
						File.Delete(info.MsiPath);
					Debug.WriteLine("  onMsiDownloadFileCompleted error: " + e.Error.Message);
					return;
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine("  onMsiDownloadFileCompleted exception = " + ex.Message);
			}
			finally
			{
				Debug.WriteLine("Updater.onMsiDownloadFileCompleted end");
			}

			doDownloadComplete(info);
		}

		public static string GetManifestFilePath()
		{
			// Looks for the loader manifest beside this assembly.
			return GetFilePathPlacedInAddFolder(Assembly.GetExecutingAssembly(), "adxloader.dll.manifest");
		}

		/// <summary>
		/// Turns the assembly CodeBase URI into a local folder and combines it with fileName;
		/// returns an empty string when no directory can be derived.
		/// </summary>
		public static string GetFilePathPlacedInAddFolder(Assembly assembly, string fileName)
		{
			var uri = new System.Uri(assembly.CodeBase);
			var localPath = uri.LocalPath;
			var directoryName = Path.GetDirectoryName(localPath);
			if (string.IsNullOrEmpty(directoryName)) return string.Empty;
			var filePath = Path.Combine(directoryName, fileName);
			return filePath;
		}

		private static void doDownloadComplete(UpdateInfo info)
		{
			try
			{
				// Publishes the finished download through the static UpdateInfo property; a null
				// info clears it.
				_updateInfo = info;
			}
			catch (Exception ex)
			{
				Debug.WriteLine("  doDownloadComplete exception = " + ex.Message);
			}
			finally
			{
				Debug.WriteLine("Updater.doDownloadComplete end");
			}
		}

		/// <summary>
		/// Deletes every subfolder of Updates\1033 except the one holding info.MsiPath; the match
		/// is an exact string comparison, so paths differing only in case or a trailing separator
		/// are treated as different and deleted.
		/// </summary>
		private static void tryClearUpdatesFolder(UpdateInfo info)
		{
			Debug.WriteLine("Updater.tryClearUpdatesFolder begin");

			try
			{
				var clearDir = Path.Combine(updatesDir, "1033");
				Debug.WriteLine("  tryClearUpdatesFolder clearDir = " + clearDir);
				// Throws if Updates\1033 does not exist; the catch turns that into a logged no-op.
				var dirs = Directory.GetDirectories(clearDir);
				foreach (var item in dirs)
				{
					if (string.Compare(item, Path.GetDirectoryName(info.MsiPath)) == 0)
					{
					}
					else
					{
						Debug.WriteLine("    tryClearUpdatesFolder remove subdir = " + item);
						Directory.Delete(item, true);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine("  tryClearUpdatesFolder exception = " + ex.Message);
			}
			finally
			{
				Debug.WriteLine("Updater.tryClearUpdatesFolder end");
			}
		}

		// -------------------------------------------------------------------

		private static string getResponseRawString(HttpWebResponse response)
		{
			Debug.WriteLine("Updater.getResponseRawString begin");

			string responseResult = string.Empty;
			try
			{
				Debug.WriteLine("getResponseRawString response.ContentLength = " + response.ContentLength);
				// Only an explicit length of zero short-circuits; an unknown length, reported as
				// -1, still reads the stream.
				if (response.ContentLength == 0)
					return string.Empty;

				Debug.WriteLine("  getResponseRawString response.GetResponseStream");
				Stream responseStream = response.GetResponseStream();

				// Without a declared charset the body is read as UTF-8 but a byte-order mark may
				// override it; with one, that encoding is used, and an unknown name throws into
				// the catch, yielding an empty string.
				StreamReader responseStreamReader = string.IsNullOrEmpty(response.CharacterSet)
					? new StreamReader(responseStream, Encoding.UTF8, true)
					: new StreamReader(responseStream, Encoding.GetEncoding(response.CharacterSet));
				responseResult = responseStreamReader.ReadToEnd();
				responseStreamReader.Close();

				responseStream.Flush();
				responseStream.Close();
			}
			catch (Exception ex)
			{
				Debug.WriteLine("  getResponseRawString exception = " + ex.Message);
			}
			finally
			{
				Debug.WriteLine("  getResponseRawString responseResult = " + responseResult);
				Debug.WriteLine("Updater.getResponseRawString end");
			}

			return responseResult;
		}

		/// <summary>
		/// Asks the system default proxy which proxy serves url and wraps it with the current
		/// user's default credentials; returns null for a direct connection.
		/// </summary>
		public static IWebProxy GetProxy(string url)
		{
			Trace.WriteLine("@@@ GetProxy");
			var resource = new Uri(url);
			if (WebRequest.DefaultWebProxy == null)
				return null;
			// For a bypassed host the default proxy returns the resource URI itself, which the
			// check below detects.
			var proxyAddress = WebRequest.DefaultWebProxy.GetProxy(resource);
			if (proxyAddress != null)
			{
				// No proxy is used when the resource is bypassed or the proxy address is HTTPS
				if (resource.Equals(proxyAddress) || string.Compare(proxyAddress.Scheme, "https", StringComparison.InvariantCulture) == 0)
				{
					Trace.WriteLine("Updater.GetProxy return null " + proxyAddress.Scheme);
					return null;
				}
				Trace.WriteLine("Updater.GetProxy return " + proxyAddress.ToString());
				IWebProxy webProxy = null;
				webProxy = new WebProxy(proxyAddress)
							{
								Credentials = CredentialCache.DefaultCredentials
							};
				return webProxy;
			}
			
			return null;
		}

		public static string PostRequestForUpdateInfo(String networkfile)
		{
			Debug.WriteLine("Updater.PostRequestForUpdateInfo begin");

			HttpWebRequest request = null;
			// The request keeps the default GET method despite the method name; ContentLength 0
			// means no body is sent.
			request = (HttpWebRequest)WebRequest.Create(networkfile);
			// NoCacheNoStore forces a fresh copy of the version file on every check.
			request.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
			request.UseDefaultCredentials = true;
			request.Proxy = Updater.GetProxy(networkfile);
			request.ContentLength = 0;

			// GetResponse throws WebException for most error statuses, so the status check below
			// only sees other non-OK statuses; those return null.
			var response = (HttpWebResponse)request.GetResponse();
			if (response.StatusCode != HttpStatusCode.OK)
			{
				Debug.WriteLine("  PostRequestForUpdateInfo response.StatusCode != HttpStatusCode.OK");
				Debug.WriteLine("  PostRequestForUpdateInfo StatusDescription = " + response.StatusDescription);
				return null;
			}

			return getResponseRawString(response);
		}

		/// <summary>
		/// Returns true only when a version newer than currentProductVersion is found; updateInfo
		/// is set before the final comparison, so callers receive it even when false is returned.
		/// </summary>
		public static bool CheckForUpdates(out UpdateInfo updateInfo, string currentProductVersion, string versionAdditionalInfoFilePath, bool checkOnlyRelease, AutoUpdateSettings settings = null)
		{
			Logger.Log("CheckForUpdates");
			updateInfo = null;

			// The settings checks here and below only log; they do not stop the check or skip the
			// version.
			if (settings != null)
			{
				if (settings.IsNextCheckLaterNow())
				{
					Logger.Log("IsNextCheckLaterNow");
				}
			}

			// currentProductVersion must parse as a Version; otherwise this throws outside the try
			// and reaches the caller.
			var currentVersion    = new Version(currentProductVersion);
			Debug.WriteLine("Updater.CheckForUpdates begin");
			Logger.Log("currentVersion " + currentVersion.ToString());

			updateInfo = null;

			try
			{
				var responseResult = string.Empty;

				try
				{
					Logger.Log("before PostRequestForUpdateInfo "+ versionAdditionalInfoFilePath);
					responseResult = PostRequestForUpdateInfo(versionAdditionalInfoFilePath);
					Logger.Log("after PostRequestForUpdateInfo "+ versionAdditionalInfoFilePath);
				}
				catch (WebException ex)
				{
					// A WebException, including HTTP 407 from a proxy, ends the check with false;
					// the 407 case is only traced.
					Logger.Log(ex);
				
					responseResult = string.Empty;
					Debug.WriteLine("  PostRequestForUpdateInfo webException = " + ex.Message);
					if (ex.Response != null)
						if (ex.Response is HttpWebResponse)
						{
							if ((ex.Response as HttpWebResponse).StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
							{
								Debug.WriteLine(" PostRequestForUpdateInfo Response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired");
							}
						}
					return false;
				}
				catch (Exception ex)
				{
					Logger.Log(ex);
				
					Debug.WriteLine("  PostRequestForUpdateInfo exception = " + ex.Message);
					return false;
				}
				finally
				{
					Debug.WriteLine("Updater.PostRequestForUpdateInfo end");
				}

				var lastVersionInfo = new UpdateInfo();
				Logger.Log("Update data from version_addinfo.xml");
				// A null result from PostRequestForUpdateInfo throws here, and the outer catch
				// then returns false.
				if (responseResult.Length > 0)
				{
					var serializeHelper = Publish.ReadWriteSerializeHelper.GetFromString(responseResult, typeof(Publish.VersionAdditionalInfo)) as Publish.VersionAdditionalInfo;
					if (serializeHelper != null)
					{
						// Sorting ascending by parsed Version lets FindLast return the highest
						// qualifying entry; each entry name must parse as a Version or the sort
						// throws.
						serializeHelper.Product.Versions.Sort((x, y) => new Version(x.Name).CompareTo(new Version(y.Name)));
						// Example: current 1.2.0, entries 1.1, 1.2.5 (release) and 1.3 (not
						// release); with checkOnlyRelease true the result is 1.2.5, otherwise 1.3.
						var latestVersion = serializeHelper.Product.Versions.FindLast(item =>
																						{
																							if (checkOnlyRelease)
																							{
																								if (!item.Release)
																									return false;
																							}

																							return (isGreaterVersion(item.Name, currentVersion.ToString()));
																						});
						if (latestVersion != null)
						{
							lastVersionInfo.CurrentVersion = currentVersion.ToString();
							lastVersionInfo.MsiUrl = latestVersion.MsiUrl;
							lastVersionInfo.LastVersionMessage.CopyFrom(latestVersion.Message);
							lastVersionInfo.Version = latestVersion.Name;

							lastVersionInfo.LoaderUrl = latestVersion.LoaderUrl;
							// An empty LoaderFileName keeps whatever value UpdateInfo already
							// holds.
							if (!string.IsNullOrEmpty(latestVersion.LoaderFileName))
							{
								lastVersionInfo.LoaderFileName = latestVersion.LoaderFileName;
							}
							
							Debug.WriteLine(" CheckForUpdates lastVersionInfo = " + lastVersionInfo.Version);
						}
					}
				}

				if (settings != null)
				{
					if (settings.IsSkippedVersion(lastVersionInfo.Version))
					{
						Logger.Log("IsSkippedVersion " +lastVersionInfo.Version);
					}
				}

				Debug.WriteLine(" CheckForUpdates currentVersion = " + currentVersion.ToString());

				updateInfo = lastVersionInfo;
				// When no newer entry was found, Version keeps the value set by the UpdateInfo
				// constructor, and this comparison decides the result from that.
				if (isGreaterVersion(lastVersionInfo.Version, currentVersion.ToString()))
				{
					Logger.Log(string.Format("isGreaterVersion {0} {1}", lastVersionInfo.Version, currentVersion));
					Debug.WriteLine(" CheckForUpdates isGreaterVersion() = true");
					return true;
				}
			}
			catch (Exception ex)
			{
				Logger.Log(ex);
			
				Debug.WriteLine("  CheckForUpdates exception = " + ex.Message);
				return false;
			}
			finally
			{
				Debug.WriteLine("Updater.CheckForUpdates end");
			}

			return false;
		}

		public static void RunMSI(UpdateInfo info)
		{
			Trace.WriteLine("@@@ Updater.RunMSI begin");

			try
			{
				// Starts msiexec with /i on the downloaded MSI and returns without waiting; the
				// path is quoted so spaces survive.
				Process setupProcess = new Process();
				setupProcess.StartInfo.FileName = "msiexec.exe";
				setupProcess.StartInfo.Arguments = string.Format("/i \"{0}\"", info.MsiPath);
				setupProcess.StartInfo.CreateNoWindow = true;
				setupProcess.Start();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(" @@@ RunMSI exception = " + ex.Message);
			}
			finally
			{
				Trace.WriteLine("@@@ Updater.RunMSI end");
			}
		}

		/// <summary>
		/// Starts the network update on a background worker only when LoaderUrl is non-empty; the
		/// proxy is resolved for the version info URL and any exception from the launch is
		/// discarded.
		/// </summary>
		public static void AnotheThread_AdxUpdateStart(INetworkUpdate networkUpdate, UpdateInfo updateInfo)
		{
			var loaderUrl = updateInfo.LoaderUrl;
			if (loaderUrl.Length > 0)
			{
				var abworker = new AbortableBackgroundWorker();
				abworker.DoWork += (s,e) =>
				{
					try
					{
						networkUpdate.LaunchMSIUpdates(GetProxy(networkUpdate.VersionInfoFilePath()), loaderUrl);
					}
					catch (Exception)
					{
					}
					finally
					{
					}
				};
				abworker.RunWorkerAsync();
			}
		}

		/// <summary>
		/// Background-thread wrapper; exceptions from the launch are swallowed, so failures show
		/// only in trace output.
		/// </summary>
		public static void AnotheThread_RunIxneNexDownloaderForCheckNewVersionToUpdateFile(Downloader_IxneNexProduct product, System.Globalization.CultureInfo culture, string currentVersion, string versionAdditionalInfoPath, bool checkOnlyRelease)
		{
			var abworker = new AbortableBackgroundWorker();
			abworker.DoWork += (s,e) =>
			{
				try
				{
					RunIxneNexDownloaderForCheckNewVersionToUpdateFile(product, culture, currentVersion, versionAdditionalInfoPath, checkOnlyRelease);	
				}
				catch (Exception)
				{
				}
				finally
				{
				}
			};
			abworker.RunWorkerAsync();
		}

		public static void AnotheThread_RunIxneNexDownloaderForInstall(Downloader_Operation operation, Downloader_IxneNexProduct product, System.Globalization.CultureInfo culture, string msiFilePath)
		{
			var abworker = new AbortableBackgroundWorker();
			// The completion handler only traces; it does not check
			// RunWorkerCompletedEventArgs.Error.
			abworker.RunWorkerCompleted += abworker_RunWorkerCompleted;
			abworker.DoWork += (s,e) =>
			{
				try
				{
					RunIxneNexDownloaderForInstall(operation, product, culture, msiFilePath);
				}
				catch (Exception)
				{
				}
				finally
				{
				}
			};
			abworker.RunWorkerAsync();
		}

		static void abworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			Trace.WriteLine("@@@ abworker_RunWorkerCompleted");
		}

		/// <summary>
		/// Prefers the downloader path from the auto-update settings when it is set and exists;
		/// otherwise returns IxneNexDownloader.exe beside this assembly, existing or not.
		/// </summary>
		private static string GetIxneNexDownloaderFilePath()
		{
			var asettings = AutoUpdateSettings.FromFile();
			if (!string.IsNullOrEmpty(asettings.IxneNexDownloaderPath))
			{
				if (File.Exists(asettings.IxneNexDownloaderPath))
				{
					return asettings.IxneNexDownloaderPath;
				}
			}
			
			var assembly = Assembly.GetExecutingAssembly();
			var uri = new System.Uri(Assembly.GetExecutingAssembly().CodeBase);
			var localPath = uri.LocalPath;
			var directoryName = Path.GetDirectoryName(localPath);
			if (string.IsNullOrEmpty(directoryName)) return string.Empty;
			var ixneNexDownloaderFilePath = Path.Combine(directoryName, "IxneNexDownloader.exe");
			return ixneNexDownloaderFilePath;
		}

		/// <summary>
		/// Runs a download-and-install launch in the background with UI "WithUi" and install mode
		/// "OnlyCancel", downloading into the product's temp folder; nothing runs when LoaderUrl is
		/// empty.
		/// </summary>
		public static void AnotheThread_RunIxneNexDownloaderForDownloadAndInstall(INetworkUpdate networkUpdate, UpdateInfo updateInfo)
		{
			var loaderUrl = updateInfo.LoaderUrl;
			if (loaderUrl.Length > 0)
			{
				var abworker = new AbortableBackgroundWorker();
				abworker.DoWork += (s,e) =>
				{
					try
					{
						Updater.RunIxneNexDownloaderForDownloadAndInstall(networkUpdate.ProductCode, networkUpdate.Culture.Name, updateInfo.MsiUrl, Updater.GetUpdaterTempPath(networkUpdate.ProductCode), "WithUi", "OnlyCancel");
					}
					catch (Exception)
					{
					}
					finally
					{
					}
				};
				abworker.RunWorkerAsync();
			}
		}

		/// <summary>
		/// Background wrapper for the check, download and install launch; exceptions are swallowed.
		/// </summary>
		public static void AnotheThread_RunIxneNexDownloaderForCheckNewVersion(Downloader_IxneNexProduct product, System.Globalization.CultureInfo culture, string currentVersion, string versionAdditionalInfoPath, bool checkOnlyRelease)
		{
			var abworker = new AbortableBackgroundWorker();
			abworker.DoWork += (s,e) =>
			{
				try
				{
					RunIxneNexDownloaderForCheckNewVersion(product, culture, currentVersion, versionAdditionalInfoPath, checkOnlyRelease);	
				}
				catch (Exception)
				{
				}
				finally
				{
				}
			};
			abworker.RunWorkerAsync();
		}

		public static void CopyFile(string fileName, string sourceDir, string destDir)
		{
			var sourceFile = Path.Combine(sourceDir, fileName);
			var destFile = Path.Combine(destDir, fileName);
			Trace.WriteLine("@@@ CopyFile sourceFile " + sourceFile);
			Trace.WriteLine("@@@ CopyFile destFile " + destFile);
			
			// File.Copy without the overwrite flag throws when the target exists, so any old copy
			// is deleted first; a missing source file still throws.
			if (File.Exists(destFile))
			{
				Trace.WriteLine("@@@ DeleteFile destFile " + destFile);
				File.Delete(destFile);
			}

			File.Copy(sourceFile, destFile);
		}

		/// <summary>
		/// Builds %TEMP%\&lt;product name&gt;Downloader from the enum name and creates it when
		/// absent; if creation fails the temp root itself is returned.
		/// </summary>
		public static string GetUpdaterTempPath(Downloader_IxneNexProduct product)
		{
			var tempPath = Path.GetTempPath();
			var updaterTem = Path.Combine(tempPath, product+"Downloader");
			
			if (!Directory.Exists(updaterTem))
			{
				try
				{
					Directory.CreateDirectory(updaterTem);
					return updaterTem;
				}
				catch (Exception ex)
				{
					Debug.WriteLine( "@@@ GetUpdaterTempPath Error " + ex.Message);
					return tempPath;
				}
			}
			return updaterTem;
		}

		public static string GetPrerequisitesSetupTempPath(Downloader_IxneNexProduct product)
		{
			// Places a Prerequisites folder under the updater temp folder, falling back to that
			// folder if it cannot be created.
			var updaterTempDir = GetUpdaterTempPath(product);
			
			var prerequisitesSetupTempPath = Path.Combine(updaterTempDir, "Prerequisites");
			
			if (!Directory.Exists(prerequisitesSetupTempPath))
			{
				try
				{
					Directory.CreateDirectory(prerequisitesSetupTempPath);
					return prerequisitesSetupTempPath;
				}
				catch (Exception ex)
				{
					Debug.WriteLine( "@@@ GetPrerequisitesSetupTempPath Error " + ex.Message);
					return updaterTempDir;
				}
			}
			return prerequisitesSetupTempPath;
		}

		/// <summary>
		/// Copies the downloader and the DLLs it loads into the per-product temp folder and returns
		/// the copy's path; on a missing source, any failed copy or a different file name, the
		/// original path is returned instead.
		/// </summary>
		public static string CopyDownloaderToTempDir(string ixneNexDownloaderFilePath, Downloader_IxneNexProduct product)
		{
			Trace.WriteLine("@@@ CopyDownloaderToTempDir");

			try
			{
				if (File.Exists(ixneNexDownloaderFilePath))
				{
					var sourceDir = Path.GetDirectoryName(ixneNexDownloaderFilePath);
					Trace.WriteLine("@@@ sourceDir: "+ sourceDir);

					var fileName = Path.GetFileName(ixneNexDownloaderFilePath);
					Debug.Assert(!string.IsNullOrEmpty(fileName));

					var destDir = GetUpdaterTempPath(product);
					var destinationFilePath = Path.Combine(destDir, fileName);

					// The executable is copied under a fixed name while destinationFilePath uses
					// the source file name, so a differently named source is not found below and
					// the original path is used.
					CopyFile("IxneNexDownloader.exe", sourceDir, destDir);

					CopyFile("adxPipeWrapper.dll",     sourceDir, destDir);
					CopyFile("ABSkin_2015.dll",        sourceDir, destDir);
					
					CopyFile("Microsoft.WindowsAPICodePack.dll",        sourceDir, destDir);
					CopyFile("Microsoft.WindowsAPICodePack.Shell.dll",  sourceDir, destDir);

					// Every listed dependency must exist beside the source, or the first missing
					// one throws and later files are not copied.
					CopyFile("DevExpress.Data.v16.1.dll",              sourceDir, destDir);
					CopyFile("DevExpress.Printing.v16.1.Core.dll",     sourceDir, destDir);
					CopyFile("DevExpress.Utils.v16.1.dll",             sourceDir, destDir);
					CopyFile("DevExpress.XtraEditors.v16.1.dll",       sourceDir, destDir);

					Trace.WriteLine("@@@ CopyDownloaderToTempDir:" + destinationFilePath);
					if (File.Exists(destinationFilePath))
					{
						return destinationFilePath;
					}
					return ixneNexDownloaderFilePath;
				}
				Trace.WriteLine("@@@ CopyDownloaderToTempDir Do nothing");
				return ixneNexDownloaderFilePath;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("@@@ CopyDownloaderToTempDir.Error: "+ ex.Message);
			}

			
			return ixneNexDownloaderFilePath;
		}

		/// <summary>
		/// Launches the downloader in place, without copying it to temp, to run only a version
		/// check; arguments are operation, product, culture name, current version, quoted info path
		/// and release-only flag, in that order.
		/// </summary>
		public static void RunIxneNexDownloaderForCheckNewVersionToUpdateFile(Downloader_IxneNexProduct product, System.Globalization.CultureInfo culture, string currentVersion, string versionAdditionalInfoPath, bool checkOnlyRelease)
		{
			Trace.WriteLine("RunIxneNexDownloader start");

			var ixneNexDownloaderFilePath = GetIxneNexDownloaderFilePath();

			if (!File.Exists(ixneNexDownloaderFilePath))
			{
				Trace.WriteLine("RunIxneNexDownloader file not exists " + ixneNexDownloaderFilePath);
			}
			else
			{
				try
				{
					Process p = new Process();
					p.StartInfo.FileName = ixneNexDownloaderFilePath;
					// Only the info path is quoted, so the other values must contain no spaces to
					// stay single arguments.
					p.StartInfo.Arguments = string.Format("{0} {1} {2} {3} {4} {5}", Downloader_Operation.ONLY_CHECK_NEWVERSION.ToString(), product.ToString(), culture.Name, currentVersion, string.Format("\"{0}\"", versionAdditionalInfoPath), checkOnlyRelease.ToString());
					p.StartInfo.CreateNoWindow = false;
					p.Start();
				}
				catch (Exception ex)
				{
					Trace.WriteLine(" RunIxneNexDownloader exception = " + ex.Message);
				}
				finally
				{
					Trace.WriteLine("RunIxneNexDownloader end");
				}
			}
		}

		/// <summary>
		/// Copies the downloader to temp and launches it to install msiFilePath in Passive mode;
		/// Start does not wait for the installer.
		/// </summary>
		public static void RunIxneNexDownloaderForInstall(Downloader_Operation operation, Downloader_IxneNexProduct product, System.Globalization.CultureInfo culture, string msiFilePath)
		{
			Trace.WriteLine("@@@ RunIxneNexDownloader start");

			var ixneNexDownloaderFilePath = GetIxneNexDownloaderFilePath();

			if (!File.Exists(ixneNexDownloaderFilePath))
			{
				Trace.WriteLine("@@@ RunIxneNexDownloader file not exists " + ixneNexDownloaderFilePath);
			}
			else
			{
				ixneNexDownloaderFilePath = CopyDownloaderToTempDir(ixneNexDownloaderFilePath, product);

				try
				{
					Process p = new Process();
					p.StartInfo.FileName = ixneNexDownloaderFilePath;
					p.StartInfo.Arguments = string.Format("{0} {1} {2} \"{3}\" {4}", operation.ToString(), product.ToString(), culture.Name, msiFilePath, Downloader_InstallMode.Passive.ToString());
					p.StartInfo.CreateNoWindow = false;
					p.Start();
				}
				catch (Exception ex)
				{
					Trace.WriteLine(" RunIxneNexDownloader exception = " + ex.Message);
				}
				finally
				{
					Trace.WriteLine("RunIxneNexDownloader end");
				}
			}
		}

		/// <summary>
		/// Launches the downloader to fetch msiURL into downloadDir and install it; the order of
		/// arguments, operation, product, localization, URL, folder, download mode, install mode,
		/// is the order the downloader receives.
		/// </summary>
		public static void RunIxneNexDownloaderForDownloadAndInstall(Downloader_IxneNexProduct product, string localization, string msiURL, string downloadDir, string downloadMode, string installMode)
		{
			Trace.WriteLine("@@@ RunIxneNexDownloaderForDownloadAndInstall start");

			var ixneNexDownloaderFilePath = GetIxneNexDownloaderFilePath();

			if (!File.Exists(ixneNexDownloaderFilePath))
			{
				Trace.WriteLine("@@@ RunIxneNexDownloader file not exists " + ixneNexDownloaderFilePath);
			}
			else
			{
				ixneNexDownloaderFilePath = CopyDownloaderToTempDir(ixneNexDownloaderFilePath, product);

				Trace.WriteLine("@@@ RunIxneNexDownloaderForDownloadAndInstall run "+ ixneNexDownloaderFilePath);

				try
				{
					Process p = new Process();
					p.StartInfo.FileName = ixneNexDownloaderFilePath;


					// {3} is already wrapped by QuoteArgument, while downloadDir gets plain
					// quotes, so a folder ending in a backslash would escape its closing quote.
					p.StartInfo.Arguments = string.Format("{0} {1} {2} {3} \"{4}\" {5} {6}", 
						Downloader_Operation.DOWNLOAD_INSTALL, 
						product,
						localization,
						QuoteArgument(msiURL),
						downloadDir,
						downloadMode,
						installMode
						);

					p.StartInfo.CreateNoWindow = false;
					Trace.WriteLine("@@@ RunIxneNexDownloaderForDownloadAndInstall args: " + p.StartInfo.Arguments);

					p.Start();
				}
				catch (Exception ex)
				{
					Trace.WriteLine(" RunIxneNexDownloader exception = " + ex.Message);
				}
				finally
				{
					Trace.WriteLine("RunIxneNexDownloader end");
				}
			}
		}

		/// <summary>
		/// Quotes one argument for the standard Windows command-line parser: backslashes count as
		/// escapes only before a quote. Example: a\"b becomes "a\\\"b" (three backslashes before
		/// the quote), and C:\dir\ becomes "C:\dir\\" so the closing quote is not escaped; null
		/// gives "".
		/// </summary>
		private static string QuoteArgument(string value)
		{
			var sb = new StringBuilder("\"");
			int backslashes = 0;
			foreach (var c in value ?? string.Empty)
			{
				if (c == '\\')
				{
					backslashes++;
					continue;
				}
				// Before a literal quote, each pending backslash is doubled and one more escapes
				// the quote; elsewhere the backslashes are copied unchanged.
				if (c == '"')
					sb.Append('\\', backslashes * 2 + 1).Append('"');
				else
					sb.Append('\\', backslashes).Append(c);
				backslashes = 0;
			}
			// Trailing backslashes are doubled because the closing quote follows them.
			sb.Append('\\', backslashes * 2).Append('"');
			return sb.ToString();
		}

		/// <summary>
		/// Copies the downloader to temp and asks it to check, download and install; the culture is
		/// formatted through CultureInfo.ToString, which yields its name, and the settings file
		/// path is passed last so the downloader can read the same auto-update settings.
		/// </summary>
		public static void RunIxneNexDownloaderForCheckNewVersion(Downloader_IxneNexProduct product, System.Globalization.CultureInfo culture, string currentVersion, string versionAdditionalInfoFilePath, bool checkOnlyRelease)
		{
			Trace.WriteLine("@@@ RunIxneNexDownloaderForCheckNewVersion start");

			var ixneNexDownloaderFilePath = GetIxneNexDownloaderFilePath();

			if (!File.Exists(ixneNexDownloaderFilePath))
			{
				Trace.WriteLine("@@@ RunIxneNexDownloaderForCheckNewVersion file not exists " + ixneNexDownloaderFilePath);
			}
			else
			{
				ixneNexDownloaderFilePath = CopyDownloaderToTempDir(ixneNexDownloaderFilePath, product);

				Trace.WriteLine("@@@ RunIxneNexDownloaderForCheckNewVersion run "+ ixneNexDownloaderFilePath);

				try
				{
					Process p = new Process();
					p.StartInfo.FileName = ixneNexDownloaderFilePath;

					p.StartInfo.Arguments = string.Format("{0} {1} {2} {3} {4} {5} {6}", 
						Downloader_Operation.CHECK_NEWVERSION_DOWNLOAD_INSTALL, 
						product.ToString(),
						culture,
						currentVersion, 
						string.Format("\"{0}\"", versionAdditionalInfoFilePath), 
						checkOnlyRelease.ToString(),
						string.Format("\"{0}\"", AutoUpdateSettings.GetSettingsFilePath())
						);

					p.StartInfo.CreateNoWindow = false;
					Trace.WriteLine("@@@ RunIxneNexDownloaderForCheckNewVersion args: " + p.StartInfo.Arguments);

					p.Start();
				}
				catch (Exception ex)
				{
					Trace.WriteLine(" RunIxneNexDownloaderForCheckNewVersion exception = " + ex.Message);
				}
				finally
				{
					Trace.WriteLine("RunIxneNexDownloaderForCheckNewVersion end");
				}
			}
		}
	}
}
