/*
 * Describes one add-in product: its interface type, icon, version, display names, web pages, help
 * links and keys. Init fills these from resource managers, reading from the collection's resources
 * when a collection manager is given and from the add-in's resources otherwise. It uses
 * Business-prefixed keys while the shared IsBusiness flag is set. Equals compares InterfaceType
 * alone, and AdxThreadInfoCache relies on that to find a product's record.
 */
using ObroVik.AddIns.XL;
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.AddIns.Common
{
  [ComVisible(false)]
  public class AdxThreadInfoProperties
  {
    public Type InterfaceType;
    public Icon ProductIcon;
    public string ProductCollectionName = string.Empty;
    public string ProductCollectionNameShort = string.Empty;
    public string ProductAboutCaption = string.Empty;
    public string ProductAboutTitle = string.Empty;
    public string ProductName = string.Empty;
    public string ProductNameShort = string.Empty;
    public string ProductVersion = string.Empty;
    public string ProductKeyPrefix = string.Empty;
    public bool IsCollection = true;
    public string ProductCollection_StateSuffixName = string.Empty;
    public string ProductHomePage = string.Empty;
    public string ProductBuyPage = string.Empty;
    public string HelpFilename = string.Empty;
    public string HelpFilenameAddin = string.Empty;
    public string ProductProtKey = string.Empty;
    public string ProductUrlCode = string.Empty;
    /// <summary>
    /// Static, so one setting applies to every instance; it must be set before Init runs for the
    /// Business-prefixed resource keys to be used.
    /// </summary>
    public static bool IsBusiness = false;

    public string GetResource(string name, ResourceManager rm)
    {
      return this.GetResource(name, rm, true);
    }

    /// <summary>
    /// Throws ArgumentException when rm is null. A missing key returns null, and with showMessage
    /// true it also shows a message box naming the resource set's BaseName and the key.
    /// </summary>
    public string GetResource(string name, ResourceManager rm, bool showMessage)
    {
      if (rm == null)
        throw new ArgumentException("GetResource rm is null");
      string str = rm.GetString(name);
      if (str == null && showMessage)
        MessageBox.Show(string.Format("{0} has not {1}", (object) rm.BaseName, (object) name));
      return str;
    }

    public void Init(Type type, ResourceManager addinRm, ResourceManager collectionRm, Assembly assembly, Icon productIcon, IxnenexAddinBuyNowUrlCode urlCode)
    {
      // A non-null collectionRm marks the product as part of a collection, and every later
      // collectionRm != null choice in Init follows the same rule.
      this.IsCollection = collectionRm != null;
      this.InterfaceType = type;
      this.ProductIcon = productIcon;
      string str = assembly.GetName().Version.ToString();
      this.ProductVersion = str;
      if (AdxThreadInfoProperties.IsBusiness)
      {
        this.ProductNameShort = collectionRm != null ? this.GetResource("BusinessProductNameShort", collectionRm) : this.GetResource("BusinessProductNameShort", addinRm);
        this.ProductAboutCaption = collectionRm != null ? this.GetResource("BusinessProductAboutCaption", collectionRm) : this.GetResource("BusinessProductNameShort", addinRm);
        // With a collection, the title lookup passes showMessage false, so a missing title is
        // silent and falls back below. Without a collection, a missing title shows the message box
        // first.
        this.ProductAboutTitle = collectionRm != null ? this.GetResource("BusinessProductAboutTitle", collectionRm, false) : this.GetResource("BusinessProductAboutTitle", addinRm);
        // The fallback is ProductName, which Init itself never assigns, so it is whatever the
        // field held before (string.Empty by default).
        if (string.IsNullOrEmpty(this.ProductAboutTitle))
          this.ProductAboutTitle = this.ProductName;
        // Without a collection, the collection-only values are set to string.Empty instead of
        // being looked up.
        this.ProductCollection_StateSuffixName = collectionRm != null ? this.GetResource("BusinessProductCollection_StateSuffixName", collectionRm) : string.Empty;
        this.ProductCollectionName = collectionRm != null ? this.GetResource("BusinessProductName", collectionRm) : string.Empty;
        this.ProductCollectionNameShort = collectionRm != null ? this.GetResource("BusinessProductAboutCaption", collectionRm) : string.Empty;
        this.ProductKeyPrefix = collectionRm != null ? this.GetResource("BusinessProductKeyPrefix", collectionRm) : this.GetResource("BusinessProductKeyPrefix", addinRm);
      }
      else
      {
        this.ProductNameShort = this.GetResource("ProductNameShort", addinRm);
        this.ProductAboutCaption = collectionRm != null ? this.GetResource("ProductAboutCaption", collectionRm) : this.GetResource("ProductNameShort", addinRm);
        this.ProductAboutTitle = collectionRm != null ? this.GetResource("ProductAboutTitle", collectionRm, false) : this.GetResource("ProductAboutTitle", addinRm);
        if (string.IsNullOrEmpty(this.ProductAboutTitle))
          this.ProductAboutTitle = this.ProductName;
        this.ProductCollection_StateSuffixName = collectionRm != null ? this.GetResource("ProductCollection_StateSuffixName", collectionRm) : string.Empty;
        this.ProductCollectionName = collectionRm != null ? this.GetResource("ProductName", collectionRm) : string.Empty;
        this.ProductCollectionNameShort = collectionRm != null ? this.GetResource("ProductAboutCaption", collectionRm) : string.Empty;
        this.ProductKeyPrefix = collectionRm != null ? this.GetResource("ProductKeyPrefix", collectionRm) : this.GetResource("ProductKeyPrefix", addinRm);
      }
      this.ProductHomePage = collectionRm != null ? this.GetResource("ProductHomePage", collectionRm) : this.GetResource("ProductHomePage", addinRm);
      this.ProductBuyPage = collectionRm != null ? this.GetResource("ProductBuyPage", collectionRm) : this.GetResource("ProductBuyPage", addinRm);
      this.HelpFilename = collectionRm != null ? adxHtmlHelp.TryAddParams(this.GetResource("ProductHelpLink", collectionRm), string.Empty) : adxHtmlHelp.TryAddParams(this.GetResource("ProductHelpLink", addinRm), string.Empty);
      // HelpFilenameAddin always comes from the add-in's resources, while HelpFilename prefers the
      // collection's help link.
      this.HelpFilenameAddin = adxHtmlHelp.TryAddParams(this.GetResource("ProductHelpLink", addinRm), string.Empty);
      this.ProductProtKey = collectionRm != null ? this.GetResource("ProductProtKey", collectionRm) : this.GetResource("ProductProtKey", addinRm);
      this.ProductUrlCode = StringEnum.GetStringValue((Enum) urlCode);
    }

    /// <summary>
    /// Only InterfaceType is compared. Two instances with different names or versions but the same
    /// interface type are equal, and anything that is not an AdxThreadInfoProperties is unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is AdxThreadInfoProperties) || !this.InterfaceType.Equals((obj as AdxThreadInfoProperties).InterfaceType))
        return false;
      return true;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }
}
