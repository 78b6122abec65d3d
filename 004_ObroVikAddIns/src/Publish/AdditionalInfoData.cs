/*
 * Models an XML update descriptor as a tree: an application element holds one product, the product
 * holds a list of versions, and each version holds a message with prerequisite setup URLs.
 * XmlSerializer writes these trees to files and reads them from files or strings, using an empty
 * prefix mapping so the root carries no namespace declarations. The back-links from child to
 * parent are XmlIgnore, so deserialization leaves them unset. A caller restores them by passing
 * the result to CheckForDeserializationCallbacks, which walks the tree and runs each
 * IDeserializationCallback. Version's full constructor fills its Message either from a template or
 * from built-in defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace ObroVik.AddIns.Publish
{
  public class ReadWriteSerializeHelper
  {
    /// <summary>
    /// Serializes sender using its runtime type rather than a declared type, so any of the classes
    /// below can be passed in.
    /// </summary>
    internal static void SaveToFile(string filePath, bool overwrite, object sender)
    {
      if (File.Exists(filePath) && overwrite)
        File.Delete(filePath);
      XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
      // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding its
      // default xsi and xsd declarations to the root element.
      ns.Add(string.Empty, string.Empty);
      XmlSerializer xmlSer = new XmlSerializer(sender.GetType());
      using (TextWriter writer = new StreamWriter(filePath))
      {
        xmlSer.Serialize(writer, sender, ns);
      }
    }

    /// <summary>
    /// Returns an untyped object that the caller must cast. Parent links are not set, so follow
    /// with CheckForDeserializationCallbacks before relying on them.
    /// </summary>
    internal static object GetFromFile(string filePath, Type type)
    {
      if (!File.Exists(filePath))
        throw new FileNotFoundException(filePath);

      XmlSerializer xmlSer = new XmlSerializer(type);
      StreamReader sr = new StreamReader(filePath);
      try
      {
        object resultVAI = xmlSer.Deserialize(sr);
        return resultVAI;
      }
      finally
      {
        // Closing in finally releases the file even when Deserialize throws on malformed XML.
        sr.Close();
      }
    }

    /// <summary>
    /// Walks the object graph depth first. The object's own callback runs before its properties are
    /// visited, so Product links each Version to itself before those versions are reached. Skipping
    /// XmlIgnore properties is what keeps the walk from following Parent back-references and
    /// looping forever.
    /// </summary>
    public static void CheckForDeserializationCallbacks(object deserializedObject)
    {
      IDeserializationCallback des_cb = deserializedObject as IDeserializationCallback;
      if (des_cb != null)
        des_cb.OnDeserialization(deserializedObject);

      IEnumerable<PropertyInfo> props = deserializedObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(prop => !Attribute.IsDefined(prop, typeof(XmlIgnoreAttribute)));
      foreach (var pi in props)
      {
        // GetInterface with the open generic's full name matches any closed IEnumerable<T>, such
        // as List<Version>. String also implements IEnumerable<char>, so string properties take
        // this branch and their characters are visited one at a time.
        if (pi.PropertyType.GetInterface(typeof(IEnumerable<>).FullName) != null)
        {
          System.Collections.IEnumerable ienm = pi.GetValue(deserializedObject, null) as System.Collections.IEnumerable;
          if (ienm != null)
          {
            foreach (var item in ienm)
            {
              ReadWriteSerializeHelper.CheckForDeserializationCallbacks(item);
            }
          }
        }
        else
        {
          ReadWriteSerializeHelper.CheckForDeserializationCallbacks(pi.GetValue(deserializedObject, null));
        }
      }
    }

    /// <summary>
    /// Does the same job as GetFromFile but reads from an in-memory XML string, so no
    /// file-existence check applies.
    /// </summary>
    public static object GetFromString(string xmlData, Type type)
    {
      XmlSerializer xmlSer = new XmlSerializer(type);
      object result;
      using (TextReader reader = new StringReader(xmlData))
      {
        result = xmlSer.Deserialize(reader);
      }
      return result;
    }
  }


  /// <summary>
  /// Root type of the descriptor, written as an &lt;application&gt; element with no namespace.
  /// </summary>
  [Serializable]
  [XmlRoot("application", Namespace = "", IsNullable = false)]
  public class VersionAdditionalInfo
  {
    private string _name;
    private Product _product;

    public VersionAdditionalInfo()
    {
      // The product comes from Product's parameterless constructor, so its Parent is not set here.
      Product = new Product();
      this.Name = "excel-ultimate-suite-loader";
    }

    [XmlAttribute("name")]
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    [XmlElement("product")]
    public Product Product
    {
      get { return _product; }
      set { _product = value; }
    }

    /// <summary>
    /// Does the same as ReadWriteSerializeHelper.SaveToFile, with this instance as the object
    /// written.
    /// </summary>
    internal void SaveToFile(string filePath, bool overwrite)
    {
      if (File.Exists(filePath) && overwrite)
        File.Delete(filePath);
      XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
      ns.Add(string.Empty, string.Empty);
      XmlSerializer xmlSer = new XmlSerializer(this.GetType());
      using (TextWriter writer = new StreamWriter(filePath))
      {
        xmlSer.Serialize(writer, this, ns);
      }
    }

    /// <summary>
    /// Typed counterpart of ReadWriteSerializeHelper.GetFromFile. It also leaves parent links
    /// unset.
    /// </summary>
    internal static VersionAdditionalInfo GetFromFile(string filePath)
    {
      if (!File.Exists(filePath))
        throw new FileNotFoundException(filePath);

      XmlSerializer xmlSer = new XmlSerializer(typeof(VersionAdditionalInfo));
      StreamReader sr = new StreamReader(filePath);
      try
      {
        VersionAdditionalInfo resultVAI = (VersionAdditionalInfo)xmlSer.Deserialize(sr);
        return resultVAI;
      }
      finally
      {
        sr.Close();
      }
    }
  }

  [XmlRoot("product", Namespace = "", IsNullable = false)]
  public class Product : IDeserializationCallback
  {
    private string _language;
    private List<Version> _versions;

    private VersionAdditionalInfo _parent;

    public Product()
    {
      Versions = new List<Version>();
      this.Language = "1033";
    }

    public Product(VersionAdditionalInfo parent)
    {
      Versions = new List<Version>();
      this.Language = "1033";
      this.Parent = parent;
    }

    [XmlAttribute("language")]
    public string Language
    {
      get { return _language; }
      set { _language = value; }
    }

    /// <summary>
    /// XmlElement on a list writes each Version as a repeated &lt;version&gt; child directly under
    /// &lt;product&gt;, with no wrapping element.
    /// </summary>
    [XmlElement("version")]
    public List<Version> Versions
    {
      get { return _versions; }
      set { _versions = value; }
    }

    [XmlIgnore]
    public VersionAdditionalInfo Parent
    {
      get { return _parent; }
      set { _parent = value; }
    }


    #region IDeserializationCallback Members

    /// <summary>
    /// Explicit interface implementation, so it runs only when something calls it through
    /// IDeserializationCallback, as CheckForDeserializationCallbacks does.
    /// </summary>
    void IDeserializationCallback.OnDeserialization(object sender)
    {
      foreach (Version ver in Versions)
      {
        ver.Parent = this;
      }
    }

    #endregion
  }

  [XmlRoot("version", Namespace = "", IsNullable = false)]
  public class Version : IDeserializationCallback
  {
    private string _name;
    private string _loaderFileName;
    private string _msiFileName;
    private string _msiUrl;
    private bool _release;
    private string _loaderUrl;

    private Message _message;
    private string _updateUrl;

    private Product _parent;

    /// <summary>
    /// Creating the Message with this as its parent matters because UpdateByTemplate writes back
    /// through Message.ParentVersion.
    /// </summary>
    public Version()
    {
      this.Release = true;
      this.Message = new Message(this);
    }

    /// <summary>
    /// The this() call runs first, so Message already exists and points back to this Version before
    /// UpdateByTemplate uses it.
    /// </summary>
    public Version(Product parent, string version,
      string loaderUrl, string msiUrl,
      string prerequisitesExeUrl, string prerequisitesMsiUrl,
      string loaderFileName, string msiFileName, string zipName,
      Message templateMessage) : this()
    {
      this.Name = version;
      this.LoaderFileName = loaderFileName;
      this.MsiFileName = msiFileName;

      this.MsiUrl = msiUrl;
      this.LoaderUrl = loaderUrl;

      if (templateMessage != null)
      {
        // UpdateByTemplate also sets LoaderUrl and MsiUrl on this Version through ParentVersion,
        // using the same values assigned just above.
        this.Message.UpdateByTemplate(templateMessage, version, MsiUrl, prerequisitesExeUrl, prerequisitesMsiUrl, LoaderUrl, zipName);
      }
      else
      {
        // This path pauses for console input, as CreateDefault does.
        this.Message.CreateDefault(version, zipName);
      }

      this.Parent = parent;
    }

    [XmlAttribute("name")]
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    [XmlAttribute("loaderfilename")]
    public string LoaderFileName
    {
      get { return _loaderFileName; }
      set { _loaderFileName = value; }
    }

    [XmlAttribute("msifilename")]
    public string MsiFileName
    {
      get { return _msiFileName; }
      set { _msiFileName = value; }
    }

    [XmlAttribute("msiurl")]
    public string MsiUrl
    {
      get { return _msiUrl; }
      set { _msiUrl = value; }
    }

    [XmlAttribute("release")]
    public bool Release
    {
      get { return _release; }
      set { _release = value; }
    }

    [XmlAttribute("loaderurl")]
    public string LoaderUrl
    {
      get { return _loaderUrl; }
      set { _loaderUrl = value; }
    }

    [XmlElement("message")]
    public Message Message
    {
      get { return _message; }
      set { _message = value; }
    }

    [XmlAttribute("updateurl")]
    public string UpdateUrl
    {
      get { return _updateUrl; }
      set { _updateUrl = value; }
    }

    [XmlIgnore]
    public Product Parent
    {
      get { return _parent; }
      set { _parent = value; }
    }
    #region IDeserializationCallback Members

    /// <summary>
    /// A Message read from XML is built by its parameterless constructor, which leaves
    /// ParentVersion null. This callback links it back to this Version.
    /// </summary>
    void IDeserializationCallback.OnDeserialization(object sender)
    {
      this.Message.ParentVersion = this;
    }

    #endregion

  }

  [XmlRoot("message", Namespace = "", IsNullable = false)]
  public class Message
  {
    private string _addinCode;
    private string _addinName;
    private string _loaderFileName;
    private string _msiFileName;

    private string _userLinkMessage;
    private string _userNoteMessage;
    private string _updateLinkPage;
    private string _updateLinkFile;

    private bool _useLinkPageAsDefault;
    private bool _updateWhenOkClicked;

    private PrerequisitesSetup _prerequisitesSetup;

    private Version _parentVersion;
    private Templates _parentTemplates;

    /// <summary>
    /// Bracketed placeholders mark values not yet filled in. The ones containing {0} are format
    /// strings that UpdateByTemplate fills when they hold exactly one brace pair.
    /// </summary>
    public Message()
    {
      this.AddinCode = "[AddinCode]";
      this.AddinName = "[AddinName]";
      this.LoaderFileName = "[LoaderFileName]";
      this.MsiFileName = "[MsiFileName]";
      this.UserLinkMessage = "[UserLinkMessage {0}]";
      this.UserNoteMessage = "[UserNoteMessage {0}]";
      this.UpdateLinkPage = "[UpdateLinkPage]";
      this.UpdateLinkFile = "[UpdateLinkFile {0}]";
      this.UpdateWhenOkClicked = false;
      this.UseLinkPageAsDefault = true;
      this.PrerequisitesSetup = new PrerequisitesSetup();
    }

    public Message(Version parentVersion)
      : this()
    {
      this.ParentVersion = parentVersion;
    }

    public Message(Templates parentTemplates)
      : this()
    {
      this.ParentTemplates = parentTemplates;
    }

    [XmlAttribute("addincode")]
    public string AddinCode
    {
      get { return _addinCode; }
      set { _addinCode = value; }
    }

    [XmlAttribute("addinname")]
    public string AddinName
    {
      get { return _addinName; }
      set { _addinName = value; }
    }
    [XmlAttribute("loaderfilename")]
    public string LoaderFileName
    {
      get { return _loaderFileName; }
      set { _loaderFileName = value; }
    }

    [XmlAttribute("msifilename")] public string MsiFileName
    {
      get { return _msiFileName; }
      set { _msiFileName = value; }
    }

    /// <summary>
    /// Properties without an XmlAttribute are written as child elements named after the property.
    /// </summary>
    public string UserLinkMessage
    {
      get { return _userLinkMessage; }
      set { _userLinkMessage = value; }
    }

    public string UserNoteMessage
    {
      get { return _userNoteMessage; }
      set { _userNoteMessage = value; }
    }

    public string UpdateLinkPage
    {
      get { return _updateLinkPage; }
      set { _updateLinkPage = value; }
    }

    public string UpdateLinkFile
    {
      get { return _updateLinkFile; }
      set { _updateLinkFile = value; }
    }

    public bool UseLinkPageAsDefault
    {
      get { return _useLinkPageAsDefault; }
      set { _useLinkPageAsDefault = value; }
    }

    public bool UpdateWhenOkClicked
    {
      get { return _updateWhenOkClicked; }
      set { _updateWhenOkClicked = value; }
    }

    public PrerequisitesSetup PrerequisitesSetup
    {
      get { return _prerequisitesSetup; }
      set { _prerequisitesSetup = value; }
    }

    /// <summary>
    /// Example: version "5.1" and zipName "C:\out\suite.zip" give "Ultimate Suite 5.1 is now
    /// available." and an UpdateLinkFile ending in "/downloads/suite.zip".
    /// </summary>
    public void CreateDefault(string version, string zipName)
    {
      this.UserLinkMessage = string.Format("Ultimate Suite {0} is now available.", version);
      this.UserNoteMessage = string.Empty;
      // This is a verbatim string holding plain "&" separators, and XmlSerializer escapes each one
      // on write as "&amp;".
      this.UpdateLinkPage = string.Format(@"https://www.vendor-site.example/downloads/excel-collection.php?r1=download-update&r2=xl-suite&r3=check-update");
      this.UpdateLinkFile = string.Format(@"https://www.vendor-site.example/downloads/{0}", Path.GetFileName(zipName));
      this.UpdateWhenOkClicked = false;
      this.UseLinkPageAsDefault = true;
      this.PrerequisitesSetup = new PrerequisitesSetup();
      // AddinCode still holds whatever was set before this call, which for a freshly built Message
      // is the "[AddinCode]" placeholder. ReadLine holds the run until a line is read from
      // standard input.
      Console.WriteLine("Warning! Message is created by default. " + this.AddinCode);
      Console.WriteLine("Press Enter to continue ...");
      Console.ReadLine();
    }

    /// <summary>
    /// Counts non-greedy brace pairs. For example, "Suite {0} is ready" gives 1 and "{0} of {1}"
    /// gives 2.
    /// </summary>
    private int ParamsCount(string s)
    {
      string pattern = "{(.*?)}";
      MatchCollection matches = Regex.Matches(s, pattern);
      int res = matches.Count;
      return res;
    }

    public void UpdateByTemplate(Message template, string version, string msiUrl,
      string prerequisitesExeUrl, string prerequisitesMsiUrl, 
      string loaderUrl, string zipName)
    {
      this.AddinCode = template.AddinCode;

      // Formatting happens only when there is exactly one placeholder. With none, or with two or
      // more, the template text is copied verbatim, which avoids a FormatException for an unfilled
      // {1}. Example: "Suite {0} is out" with version "5.1" becomes "Suite 5.1 is out".
      this.UserLinkMessage = ParamsCount(template.UserLinkMessage) == 1 ? string.Format(template.UserLinkMessage, version) : template.UserLinkMessage;
      this.UserNoteMessage = ParamsCount(template.UserNoteMessage) == 1 ? string.Format(template.UserNoteMessage, version) : template.UserNoteMessage;
      this.UpdateLinkPage = template.UpdateLinkPage;
      this.MsiFileName = template.MsiFileName;
      // Only the file name is substituted, so "C:\build\suite.zip" yields "suite.zip".
      this.UpdateLinkFile = ParamsCount(template.UpdateLinkFile) == 1 ? string.Format(template.UpdateLinkFile, Path.GetFileName(zipName)) : template.UpdateLinkFile;

      // Requires ParentVersion to be set, which Version's constructor provides before calling this
      // method.
      this.ParentVersion.LoaderUrl = loaderUrl;
      this.ParentVersion.MsiUrl = msiUrl;

      if (template.LoaderFileName.Length > 0)
      {
      }

      // Each flag is copied only when it differs, so a warning is printed just for real changes.
      if (this.UpdateWhenOkClicked != template.UpdateWhenOkClicked)
      {
        this.UpdateWhenOkClicked = template.UpdateWhenOkClicked;
        Console.WriteLine("Warning! UpdateWhenOkClicked updated");
      }
      if (this.UseLinkPageAsDefault != template.UseLinkPageAsDefault)
      {
        this.UseLinkPageAsDefault = template.UseLinkPageAsDefault;
        Console.WriteLine("Warning! UseLinkPageAsDefault updated");
      }
      // The template's prerequisite URLs are copied and then immediately replaced by the
      // arguments, so only the call's URLs survive. When the template has no setup, the existing
      // one is kept and a warning is printed.
      if (template.PrerequisitesSetup != null)
      {
        this.PrerequisitesSetup.CopyFrom(template.PrerequisitesSetup);
        
        this.PrerequisitesSetup.ExeUrl = prerequisitesExeUrl;
        this.PrerequisitesSetup.MsiUrl = prerequisitesMsiUrl;
      }
      else
      {
        Console.WriteLine("Warning !!! template.PrerequisitesSetup = null");
      }
    }

    [XmlIgnore]
    public Version ParentVersion
    {
      get { return _parentVersion; }
      set { _parentVersion = value; }
    }

    [XmlIgnore]
    public Templates ParentTemplates
    {
      get { return _parentTemplates; }
      set { _parentTemplates = value; }
    }

    /// <summary>
    /// Copies every serialized value but neither parent link. PrerequisitesSetup is copied into the
    /// existing instance rather than shared, so later edits to the source do not carry over.
    /// </summary>
    public void CopyFrom(Message fromMessage)
    {
      this.AddinCode = fromMessage.AddinCode;
      this.AddinName = fromMessage.AddinName;
      this.LoaderFileName = fromMessage.LoaderFileName;
      this.MsiFileName= fromMessage.MsiFileName;
      this.UserLinkMessage= fromMessage.UserLinkMessage;
      this.UserNoteMessage = fromMessage.UserNoteMessage;
      this.UpdateLinkPage = fromMessage.UpdateLinkPage;
      this.UpdateLinkFile = fromMessage.UpdateLinkFile;
      this.UpdateWhenOkClicked = fromMessage.UpdateWhenOkClicked;
      this.UseLinkPageAsDefault = fromMessage.UseLinkPageAsDefault;
      this.PrerequisitesSetup.CopyFrom(fromMessage.PrerequisitesSetup);
    }
  }

  /// <summary>
  /// Holds the two prerequisite installer URLs, each written as a child element named after its
  /// property.
  /// </summary>
  public class PrerequisitesSetup : IDeserializationCallback
  {
    private string _exeUrl;
    private string _msiUrl;
    
    public string ExeUrl
    {
      get { return _exeUrl; }
      set { _exeUrl = value; }
    }

    public string MsiUrl
    {
      get { return _msiUrl; }
      set { _msiUrl = value; }
    }

    public void CopyFrom(PrerequisitesSetup prerequisitesSetup)
    {
      this.ExeUrl = prerequisitesSetup.ExeUrl;
      this.MsiUrl = prerequisitesSetup.MsiUrl;
    }
    #region IDeserializationCallback Members

    void IDeserializationCallback.OnDeserialization(object sender)
    {
    }

    #endregion
  }
}
