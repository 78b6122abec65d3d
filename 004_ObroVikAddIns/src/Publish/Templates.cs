/*
 * Keeps the list of per-add-in update message templates that publishing reads, keyed by add-in
 * code, and maps it to an XML document whose root is <template> with one <message> element per
 * entry. Callers look entries up with GetMessageByAddinCode. A miss appends a stub entry, saves
 * the whole container to the path given through SetFilePath, and pauses the console so the
 * operator can fill the stub in. FillTemplates seeds the list with hard-coded entries, and
 * OnDeserialization re-links entries to their container through ParentTemplates. SetFilePath has
 * to run before any lookup that can miss, because the save uses the stored path.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.Serialization;

namespace ObroVik.AddIns.Publish {
    using System;

    /// <summary>
    /// The empty Namespace keeps the root element unqualified. XmlSerializer needs the public
    /// parameterless constructor below to build the object while reading.
    /// </summary>
    [XmlRoot("template", Namespace = "", IsNullable = false)]
	public class Templates : IDeserializationCallback {
        #region MessageList
        /// <summary>
        /// Backing store for Messages. Entries keep insertion order and may repeat an AddinCode, in
        /// which case lookups see only the first one.
        /// </summary>
        private List<Message> _messages;
        #endregion

        #region AutoUpdateMessageTemplatesPath
        /// <summary>
        /// Target file for the save that GetMessageByAddinCode performs after adding a stub. It
        /// holds only what SetFilePath last stored.
        /// </summary>
        private string filePath = string.Empty;

        #endregion
        /// <summary>
        /// Starts with an empty list, so Find and Add in GetMessageByAddinCode and the Add calls in
        /// FillTemplates work on a fresh object that was never loaded.
        /// </summary>
        public Templates() {
            Messages = new List<Message>();
        }

        /// <summary>
        /// Get or set 'Messages' in XmlElement.
        /// </summary>
        [XmlElement("message")]
        public List<Message> Messages {
            get { return _messages; }
            // The setter accepts any list, null included. OnDeserialization and
            // GetMessageByAddinCode dereference it, so a replacement list must not be null.
            set { _messages = value; }
        }

        #region IDeserializationCallback Members

        /// <summary>
        /// Gives every entry a back-reference to this container. It acts only when a caller or
        /// formatter invokes it through IDeserializationCallback, not as part of an XmlSerializer
        /// read. Entries built in this class get the container from the Message constructor
        /// instead.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender) {
            foreach (Message item in Messages) {
                item.ParentTemplates = this;
            }
        }
        #endregion

        /// <summary>
        /// Finds the first entry whose AddinCode equals the argument by ordinal, case-sensitive
        /// string equality. For example, with an entry stored as xl-suite, asking for XL-SUITE
        /// misses and creates a second entry. A miss never returns null; it returns the new stub.
        /// </summary>
        public Message GetMessageByAddinCode(string addinCode) {
            Message result = Messages.Find(item => item.AddinCode == addinCode);
            if (result == null) {

                // The stub carries only the add-in code. Its texts and links stay at whatever
                // defaults Message gives them until someone edits the saved file.
                result = new Message(this) { AddinCode = addinCode };

                Messages.Add(result);
                // Persists the whole container, stub included, right away so the operator can edit
                // the new <message> element before rerunning. The target is whatever filePath
                // holds.
                ReadWriteSerializeHelper.SaveToFile(filePath, true, this);

                System.Console.WriteLine("Warning! New template message was created." + addinCode);
                System.Console.WriteLine("Please edit message data and rerun publishing. [Press Enter to continue]");
                // Blocks until Enter is pressed, so this path needs an interactive console. The
                // stub is still returned afterwards, and the caller continues with its default
                // values.
                System.Console.ReadLine();
            }
            return result;
        }

		/// <summary>
		/// Appends the built-in entries to the current list without clearing it, so calling it on a
		/// loaded or already filled list adds entries whose codes are already present, and lookups
		/// keep returning the earlier ones. Each UserLinkMessage holds a {0} slot for a format
		/// argument, and every entry starts with an empty note and UpdateWhenOkClicked false. In
		/// each entry, UpdateLinkPage and UpdateLinkFile both repeat the AddinCode in their query
		/// strings, which a new entry should keep in step.
		/// </summary>
		public void FillTemplates() {
            // UpdateLinkFile here names the installer of the same product as the AddinCode of this
            // entry.
            this.Messages.Add(new Message(this) { AddinCode = "xl-suite", UserLinkMessage = "Ultimate Suite {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/excel-collection.php?r1=download-update&r2=xl-suite&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-suite&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-merge-tables-excel", UserLinkMessage = "Merge Tables Wizard {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-merge-tables-excel&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-merge-tables-excel&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-duplicate-remover-excel", UserLinkMessage = "Duplicate Remover {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-duplicate-remover-excel&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-duplicate-remover-excel&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-consolidate-worksheets", UserLinkMessage = "Consolidate Worksheets Wizard {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-consolidate-worksheets&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-consolidate-worksheets&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-combine-rows-wizard", UserLinkMessage = "Combine Rows Wizard {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-combine-rows-wizard&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-combine-rows-wizard&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-cell-cleaner", UserLinkMessage = "Cell Cleaner {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-cell-cleaner&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-cell-cleaner&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-random-generator", UserLinkMessage = "Random Generator {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-random-generator&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-random-generator&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-merge-cells-wizard", UserLinkMessage = "Merge Cells {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-merge-cells-wizard&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-merge-cells-wizard&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-quick-tools", UserLinkMessage = "Quick Tools {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-quick-tools&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-quick-tools&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-random-sorter", UserLinkMessage = "Random Sorter {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-random-sorter&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-random-sorter&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-find-replace", UserLinkMessage = "Advanced Find & Replace {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-find-replace&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-find-replace&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-find-replace", UserLinkMessage = "Advanced Find & Replace {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-find-replace&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-find-replace&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-fuzzy-duplicates-finder", UserLinkMessage = "Fuzzy Duplicate Finder {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-fuzzy-duplicates-finder&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-fuzzy-duplicates-finder&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-split-names", UserLinkMessage = "Split Names {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-split-names&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-split-names&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-split-table-wizard", UserLinkMessage = "Split Table Wizard {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-split-table-wizard&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-split-table-wizard&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "xl-workbook-manager", UserLinkMessage = "Workbook Manager {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=xl-workbook-manager&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=xl-workbook-manager&f=check-update", UpdateWhenOkClicked = false });

            // Entries from here on use the ol- code prefix, and the entries above use xl-. The
            // prefix is part of the lookup key, so it must match what callers pass to
            // GetMessageByAddinCode.
            this.Messages.Add(new Message(this) { AddinCode = "ol-auto-bcc", UserLinkMessage = "Auto BCC/CC {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=ol-auto-bcc&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=ol-auto-bcc&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "ol-template-phrases", UserLinkMessage = "Template Phrases {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=ol-template-phrases&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=ol-template-phrases&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "ol-silent-bcc", UserLinkMessage = "Silent BCC {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=ol-silent-bcc&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=ol-silent-bcc&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "ol-outgoing-email-checker", UserLinkMessage = "Outgoing Email Checker {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=ol-outgoing-email-checker&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=ol-outgoing-email-checker&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "ol-smart-contacts", UserLinkMessage = "Smart Contacts {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=ol-smart-contacts&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=ol-smart-contacts&f=check-update", UpdateWhenOkClicked = false });
            this.Messages.Add(new Message(this) { AddinCode = "ol-sender-timezone", UserLinkMessage = "Sender's Time Zone {0} is now available.", UserNoteMessage = string.Empty, UpdateLinkPage = @"https://www.vendor.example/downloads/registered-users.php?r1=download-update&r2=ol-sender-timezone&r3=check-update", UpdateLinkFile = @"https://www.vendor.example/files/get.php?addin=ol-sender-timezone&f=check-update", UpdateWhenOkClicked = false });
        }
        /// <summary>
        /// Only stores the path, without checking it. Nothing is read or written until
        /// GetMessageByAddinCode misses.
        /// </summary>
        public void SetFilePath(string autoUpdateMessageTemplatesPath) {
            this.filePath = autoUpdateMessageTemplatesPath;
        }

    }
}
