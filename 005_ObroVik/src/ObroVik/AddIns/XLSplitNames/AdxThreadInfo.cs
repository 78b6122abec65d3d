/*
 * Wraps a loader COM object of type XSNThreadClass. The object is created in the constructor and
 * released on dispose, and this class exposes its flags and passes it to the About and trial
 * dialogs. The constructor calls Method1 with a product path and a code. If creation or that call
 * throws, an error box is shown and the object stays null, so every property falls back to false
 * or zero. GenerateSupportMail builds a mailto link from product, Excel and OS details, and both
 * dialog methods embed it in a RegistratorInfo with the loader object.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ObroVik.AddIns.Common.XL;
using ObroVik.AddIns.Common.Windows;
using ObroVik.AddIns.Templates;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using AdxXSNLoader;

namespace ObroVik.AddIns.XLSplitNames
{
	internal class AdxThreadInfo : IDisposable
	{
		private XSNThreadClass appObject;
		internal AdxXSNLoader.XSNThreadClass AppObject 
		{ 
			get { return appObject; } 
		}

		/// <summary>
		/// Reads Property4; GenerateSupportMail also uses this value to pick the registration
		/// suffix appended to the version.
		/// </summary>
		internal bool ActivatedVersion
		{
			get { return appObject != null && appObject.Property4; }
		}

		internal bool RegisteredVersion
		{
			get { return appObject != null && appObject.Property3; }
		}

		internal int TrialDays
		{
			// Zero whenever the loader object could not be set up.
			get { return appObject != null ? appObject.Property7 : 0; }
		}

		internal AdxThreadInfo()
		{
			try
			{
				appObject = new XSNThreadClass();
				if (appObject != null)
					appObject.Method1("ObroVik\\Split Names for Excel", "ESNM2");
			}
			catch 
			{
				// After the message the field is set to null, so later reads of the properties
				// report false or zero instead of touching a broken object.
				System.Windows.Forms.MessageBox.Show(Consts.msgAdxThreadError, "Split Names for Microsoft Excel", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				appObject = null; 
			}
		}

        void IDisposable.Dispose()
        {
            if (appObject != null)
            {
                // Method3 runs while the COM reference is still live, because releasing first
                // would leave nothing to call it on.
                appObject.Method3();
                Marshal.ReleaseComObject(appObject);
            }
        }

        internal string GenerateSupportMail()
        {
            string prdName = "Example Software Split Names for Microsoft Excel";
            string prdFullName = (string.Empty.Length > 0 ? (prdName + " (" + string.Empty + ")") : prdName);

            string mailto = string.Empty;
            bool isReg = this.ActivatedVersion;
            // The subject carries the product name, the add-in version with its registration
            // suffix, and the Excel version. The body adds Excel's name, bitness, service pack, a
            // "MUI Pack " marker when the UI and help language IDs differ, Excel's culture, the OS
            // version and the user's default locale. Each part goes through Uri.EscapeUriString.
            mailto = string.Format("mailto:{0}?subject={1}&body={2}",
                    Consts.ProductSupport,
                    Uri.EscapeUriString(string.Format("{0} version {1}/{2}",
                        prdFullName, Consts.ProductVersion.ToString() + Consts.RegSuffixes[isReg], adxExcelUtils.Application.ProductVersion)),
                    Uri.EscapeUriString(string.Format("{0} ({1})\n{2}{3} ({4}) {5}, {6}Locale - {7}\n{8}, User locale - {9}",
                        prdFullName,
                        Consts.ProductVersion.ToString() + Consts.RegSuffixes[isReg],
                        adxExcelUtils.Application.ProductName,
                        adxExcelUtils.Application.Is64bit ? " 64-bit" : string.Empty,
                        adxExcelUtils.Application.ProductVersion,
                        adxExcelUtils.Application.ProductServicePack,
                        adxExcelUtils.Application.excelApp.LanguageSettings.get_LanguageID(Office.MsoAppLanguageID.msoLanguageIDUI) != adxExcelUtils.Application.excelApp.LanguageSettings.get_LanguageID(Office.MsoAppLanguageID.msoLanguageIDHelp) ? "MUI Pack " : string.Empty,
                        adxExcelUtils.Application.excelCulture.EnglishName,
                        System.Environment.OSVersion.VersionString,
                        (new System.Globalization.CultureInfo(WinAPI.GetUserDefaultLCID())).EnglishName))

                    );
            return mailto;
        }

        internal DialogResult ShowAboutForm(bool firstStartCollection)
        {
            return ShowAboutForm(firstStartCollection, null);
        }

        /// <summary>
        /// A non-null centerInControl selects the aboutForm constructor that takes it; null uses
        /// the single-argument one.
        /// </summary>
        internal DialogResult ShowAboutForm(bool firstStartCollection, Control centerInControl)
        {
            RegistratorInfo rinfo = new RegistratorInfo("Example Software Split Names for Microsoft Excel",
                GenerateSupportMail(), "http://www.splitnames.example/excel-split-names/index.php?r1=visitsite&r2=split-names&r3=about",
                "http://www.splitnames.example/purchase/index.php?r1=purchase&r2=split-names&r3=about",
                Consts.ProductVersion.ToString(), 
                Consts.ProductHelpFilePath, this.appObject);

            aboutForm aForm = null;
            if (centerInControl != null)
                aForm = new aboutForm(rinfo, centerInControl);
            else
                aForm = new aboutForm(rinfo);

            // ShowDialog blocks until the user closes the form, and a modal form is not disposed
            // on close, so it is disposed here before the result is returned.
            DialogResult dRes = aForm.ShowDialog();
            if (aForm != null)
            {
                aForm.Dispose();
                aForm = null;
            }

            return dRes;
        }

        internal DialogResult ShowTrialForm()
        {
            // Built like the About dialog's info, except a fixed identifier string takes the place
            // of the product version.
            RegistratorInfo rinfo = new RegistratorInfo("Example Software Split Names for Microsoft Excel",
                GenerateSupportMail(), "http://www.splitnames.example/excel-split-names/index.php?r1=visitsite&r2=split-names&r3=about",
                "http://www.splitnames.example/purchase/index.php?r1=purchase&r2=split-names&r3=about",
                "{B94E32C8-0B9F-426D-A072-6DDD3937B3A1}",
                Consts.ProductHelpFilePath, this.appObject);
            trialForm tForm = new trialForm(rinfo);
            // The modal result is kept so it can be returned after the form is disposed.
            DialogResult dRes = tForm.ShowDialog();
            if (tForm != null)
            {
                tForm.Dispose();
                tForm = null;
            }
            return dRes;
        }
	}
}
