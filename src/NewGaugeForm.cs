/*
 * A modal designer dialog that lets the user pick a radial or linear gauge template from a gallery
 * and returns a new gauge loaded from it. The constructor reads the embedded XML resources once
 * into the built-in item and group lists. When the form is shown, it reads a template folder path
 * from the current user's registry, and Refresh fills the group combo either from those built-in
 * lists or by scanning the folder and its top-level subfolders. Picking a group rebuilds both item
 * lists. Highlighting an item loads it into a preview gauge. Accepting creates a fresh gauge
 * through the designer host, loads the same template into it and closes the dialog. One form
 * instance is kept in a static field and reused, so the path mode and the last chosen item carry
 * over from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;
using Microsoft.Win32;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	internal class NewGaugeForm : Form
	{
        /// <summary>
        /// Reused by every CreateGauge call, so the resource scan in the constructor runs once and
        /// the last selection (_kind, _selectedGroup, _selectedItem) can be restored on the next
        /// showing.
        /// </summary>
        private static NewGaugeForm _CachedInstance;
        private IDesignerHost _DesignerHost;
        /// <summary>
        /// True means the built-in embedded gallery is in use, and false means the folder in _path
        /// is scanned. This also decides whether GalleryItem.file is opened as a manifest resource
        /// name or as a file path, and whether OnClosed writes or deletes the registry value.
        /// </summary>
        private bool _pathRead;
        private CynoLioBase _gauge;
        private object _gaugeControl1;
        private object _gaugeControl2;
        /// <summary>
        /// Preview gauges that show the highlighted list item. They are reset or reloaded on each
        /// selection and are never the gauge handed back to the caller.
        /// </summary>
        private C1RadialGauge _gauge1;
        private C1LinearGauge _gauge2;
        private Assembly _assembly;
        /// <summary>
        /// Starts as the assembly's folder and is overwritten by the registry value or by the
        /// folder browser. It stays unchanged when switching back to the built-in gallery.
        /// </summary>
        private string _path;
        /// <summary>
        /// -1 means no remembered selection; otherwise it holds the kind from GetKind (0 radial, 1
        /// linear). OnSelectItem sets it only when a real template is accepted, and changing the
        /// path sets it back to -1.
        /// </summary>
        private int _kind = -1;
        private string _selectedGroup;
        private string _selectedItem;
        /// <summary>
        /// While true, the combo and list SelectedIndexChanged handlers do nothing. Code sets it
        /// around programmatic selection changes so that half-built lists don't trigger previews.
        /// </summary>
        private bool _initializing;
        /// <summary>
        /// Lets OnShowGroup rebuild the lists without loading previews, so OnLoad can first select
        /// the remembered item and then load each preview once.
        /// </summary>
        private bool _selectGroup;
		
		/// <summary>
		/// The current gallery, rebuilt by Refresh. _knownItems and _knownGroups hold the built-in
		/// gallery, filled once in the constructor.
		/// </summary>
		private List<GalleryItem> _items = new List<GalleryItem>(); 
        private List<string> _groups = new List<string>(); 
        private List<GalleryItem> _knownItems = new List<GalleryItem>();
        private List<string> _knownGroups = new List<string>();

        // create or reuse the dialog
        public static CynoLioBase CreateGauge(IDesignerHost designerHost)
        {
            CynoLioBase result = null;
            if (_CachedInstance == null)
            {
                _CachedInstance = new NewGaugeForm();
            }
            // The host must be set before ShowDialog, because CreateRadialGauge and
            // CreateLinearGauge read it while the dialog is open.
            _CachedInstance._DesignerHost = designerHost;
            if (_CachedInstance.ShowDialog() == DialogResult.OK)
            {
                result = _CachedInstance._gauge;
            }
            // Both fields are cleared after each showing so the cached form doesn't keep the
            // created gauge or the designer host alive between calls.
            _CachedInstance._gauge = null;
            _CachedInstance._DesignerHost = null;
            return result;
        }

        // ** ctor

		public NewGaugeForm()
		{
			// Must run first so the controls exist before their localized texts are assigned.
			InitializeComponent();

            // initial values
            _okButton.Text = DesignStrings.Form.OK;
            _cancelButton.Text = DesignStrings.Form.Cancel;
            _pathLabel.Text = DesignStrings.Form.TheBuiltInGallery;
            _resetButton.Text = DesignStrings.Form.BuiltInGallery;
            _pathButton.Text = DesignStrings.Form.ChangePath;
            _tabPage1.Text = DesignStrings.Form.RadialGauges;
            _label2.Text = DesignStrings.Form.SelectItem;
            _tabPage2.Text = DesignStrings.Form.LinearGauges;
            _label10.Text = DesignStrings.Form.SelectItem;
            _captionLabel.Text = DesignStrings.Form.ItemGroup;
            _hintLabel.Text = DesignStrings.Form.GroupsAreSubfolders;
            Text = DesignStrings.Form.NewGaugeGallery;

            // good looking
            if (!VisualStyleInformation.IsEnabledByUser)
            {
                Color c = Color.FromKnownColor(KnownColor.Control);
                _okButton.BackColor = c;
                _cancelButton.BackColor = c;
                _resetButton.BackColor = c;
                _pathButton.BackColor = c;
            }

            // create a couple of gauges
            CynoLio gauge;
            C1RadialGauge radialGauge;
            gauge = new CynoLio();
			radialGauge = new C1RadialGauge();
            gauge.Dock = DockStyle.Fill;
			gauge.CacheBackground = gauge.CacheForeground = false;
			gauge.Gauges.Add(radialGauge);
            // Double-clicking the preview acts like pressing OK.
            gauge.DoubleClick += new EventHandler(this.OnSelectItem);
            _panel1.Controls.Add(gauge);
            _gaugeControl1 = gauge;
            _gauge1 = radialGauge;
            //
            CynoLio gauge2;
            C1LinearGauge linearGauge;
            gauge2 = new CynoLio();
            linearGauge = new C1LinearGauge();
            gauge2.Dock = DockStyle.Fill;
			gauge2.CacheBackground = gauge2.CacheForeground = false;
            gauge2.Gauges.Add(linearGauge);
            gauge2.DoubleClick += new EventHandler(this.OnSelectItem);
            _panel2.Controls.Add(gauge2);
            _gaugeControl2 = gauge2;
            _gauge2 = linearGauge;

            // enumerate items
            _assembly = Assembly.GetExecutingAssembly();
            _path = Path.GetDirectoryName(_assembly.Location);

            string[] names = _assembly.GetManifestResourceNames();
            // Length of the resource-name prefix, used below to strip it from matching names.
            int n = "C1.Win.CynoLio.Gauges.".Length;
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                if (name.StartsWith("C1.Win.CynoLio.Gauges."))
                {
                    try
                    {
                        // GetKind closes this stream in its finally block, whether or not it
                        // succeeds.
                        Stream stream = _assembly.GetManifestResourceStream(name);
                        int kind = GetKind(stream);
                        // Only resources whose root element is radialGauge or linearGauge are
                        // listed; any other root gives -1 and the resource is skipped.
                        if (kind >= 0)
                        {
                            // Drops the resource prefix and the last four characters, which are
                            // taken to be the extension. For example,
                            // "C1.Win.CynoLio.Gauges.My_Group.Dial.xml" becomes "My_Group.Dial".
                            // That then splits into group "My Group" and name "Dial". A name with
                            // no dot goes to the default group.
                            name = name.Substring(n, name.Length - n - 4);
                            int m = name.IndexOf('.');
                            string group;
                            if (m < 0)
                            {
                                group = GalleryStrings.DefaultGroup;
                            }
                            else
                            {
                                group = name.Substring(0, m).Replace('_', ' ');
                                name = name.Substring(m + 1);
                            }
                            // The full resource name is kept as file so OnShowRadialItem and
                            // OnSelectItem can reopen it with GetManifestResourceStream.
                            _knownItems.Add(new GalleryItem(names[i], name, group, kind));
                            AddGroup(group);
                        }
                    }
                    catch { } // ignore very bad XML
                }
            }
            // _groups serves here only to collect unique names through AddGroup. It is copied into
            // the sorted built-in list, because Refresh clears _groups later.
            _knownGroups.AddRange(_groups);
            _knownGroups.Sort();
		}

        // ** event handlers

		private void OnLoad(object sender, System.EventArgs e)
        {
            // Runs on the form's Shown event (wired in InitializeComponent). A missing or empty
            // TemplatesPath value, or any registry error, selects the built-in gallery.
            string path = null;
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.OpenSubKey(@"Software\VelteNor\CynoLio", false);
                if (key != null)
                {
                    path = key.GetValue("TemplatesPath") as string;
                }
            }
            catch { }
            // The key is closed outside the try so it is released even when GetValue throws.
            if (key != null)
            {
                key.Close();
            }
            if (string.IsNullOrEmpty(path))
            {
                _pathRead = true;
            }
            else
            {
                _pathRead = false;
                _path = path;
            }
            // This calls the form's own parameterless Refresh, which hides Control.Refresh: it
            // rebuilds the gallery rather than repainting. It skips OnShowGroup when _kind is at
            // least 0, so the selection can be restored below.
            Refresh(); // loads the right templates
            if (_kind >= 0)
            {
                ListBox list = null;
                switch (_kind)
                {
                    case 0: list = _list1; break;
                    case 1:
                    case 2: list = _list2; break;
                }
                // Groups are matched by name. If the remembered group is gone, the loop ends and
                // OnShowGroup below shows the first group instead.
                for (int i = 0; i < _groups.Count; i++)
                {
                    if (_groups[i] == _selectedGroup)
                    {
                        _initializing = true; // suppress callback
                        _groupComboBox.SelectedIndex = i;
                        _initializing = false;
                        _selectGroup = true; // suppress callback
                        OnShowGroup(null, EventArgs.Empty);
                        _selectGroup = false;
                        _tabs.SelectedIndex = _kind;
                        // Items are matched by display name. If none matches, the list keeps the
                        // default selection made by OnShowGroup.
                        for (int j = 0; j < list.Items.Count; j++)
                        {
                            if (((GalleryItem)list.Items[j]).name == _selectedItem)
                            {
                                _initializing = true; // suppress callback
                                list.SelectedIndex = j;
                                _initializing = false;
                                break;
                            }
                        }
                        // Both previews are loaded explicitly because every selection change above
                        // was suppressed.
                        OnShowRadialItem(null, EventArgs.Empty);
                        OnShowLinearItem(null, EventArgs.Empty);
                        list.Focus();
                        return;
                    }
                }
                // With both flags false, this rebuilds the lists for the combo's current group
                // (index 0, set by Refresh) and loads the previews.
                OnShowGroup(null, EventArgs.Empty); // clear selection
            }
            _tabs.Focus();
        }
        
        /// <summary>
        /// Runs on every close, Cancel included. In folder mode the current path is stored; in
        /// built-in mode the value is deleted, and passing false means a missing value doesn't
        /// throw. Registry errors are ignored.
        /// </summary>
        private void OnClosed(object sender, FormClosedEventArgs e)
		{
            RegistryKey key = null;
            try
            {
                if (!_pathRead)
                {
                    key = Registry.CurrentUser.CreateSubKey(@"Software\VelteNor\CynoLio");
                    if (key != null)
                    {
                        key.SetValue("TemplatesPath", _path);
                    }
                }
                else 
                {
                    key = Registry.CurrentUser.OpenSubKey(@"Software\VelteNor\CynoLio", true);
                    if (key != null)
                    {
                        key.DeleteValue("TemplatesPath", false);
                    }
                }
            }
            catch { }
            //
            if (key != null)
            {
                key.Close();
            }
		}

        /// <summary>
        /// The browser starts at the current path. On OK the dialog switches to folder mode and
        /// drops the remembered selection, so Refresh fills the lists and previews for the first
        /// group.
        /// </summary>
        private void OnChangePath(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.RootFolder = Environment.SpecialFolder.MyComputer;
                dlg.SelectedPath = _path;
                dlg.ShowNewFolderButton = false;
                dlg.Description = DesignStrings.Misc.SelectTemplatesFolder;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    _pathRead = false;
                    _path = dlg.SelectedPath;
                    _kind = -1;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Returns to the built-in gallery; _path is kept so the folder browser still opens there.
        /// </summary>
        private void OnResetPath(object sender, EventArgs e)
        {
            _pathRead = true;
            _kind = -1;
            Refresh();
        }

        private void Refresh()
        {
            _items.Clear();
            _groups.Clear();

            // Disabled in built-in mode, since the dialog is already showing the built-in gallery.
            _resetButton.Enabled = !_pathRead; // can't reset to self
            if (_pathRead)
            {
                _pathLabel.Text = GalleryStrings.BuiltInLocation;
                _items.AddRange(_knownItems);
                _groups.AddRange(_knownGroups);
            }
            else
            {
                _pathLabel.Text = _path;
                // A missing folder leaves the gallery empty, and the combo ends up with no items.
                if (Directory.Exists(_path))
                {
                    // XML files directly in the folder go to the default group. Each top-level
                    // subfolder becomes a group, and deeper folders are not scanned.
                    ScanFiles(_path, GalleryStrings.DefaultGroup);
                    string[] subdirs = null;
                    try
                    {
                        subdirs = Directory.GetDirectories(_path, "*", SearchOption.TopDirectoryOnly);
                    }
                    catch { }
                    if (subdirs != null)
                    {
                        for (int i = 0; i < subdirs.Length; i++)
                        {
                            string path = subdirs[i];
                            // The group name is the text after the last backslash; for example
                            // "C:\T\Dials" gives "Dials". Unlike resource names, underscores are
                            // kept.
                            int n = path.LastIndexOf('\\');
                            if (n > 0)
                            {
                                ScanFiles(path, path.Substring(n + 1));
                            }
                        }
                    }
                    // Sorted only in folder mode; the built-in groups were sorted in the
                    // constructor.
                    _groups.Sort();
                }
            }
            // OnShowGroup is suppressed while the combo is refilled and is then called explicitly
            // only when no remembered selection exists. Otherwise OnLoad restores the selection
            // itself.
            _initializing = true; // suppress callback
            _groupComboBox.Items.Clear();
            if (_groups.Count == 0)
            {
                _groupComboBox.SelectedIndex = -1;
            }
            else
            {
                for (int i = 0; i < _groups.Count; i++)
                {
                    _groupComboBox.Items.Add(_groups[i]);
                }
                _groupComboBox.SelectedIndex = 0;
            }
            _initializing = false;
            if (_kind < 0)
            {
                OnShowGroup(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// If listing the folder fails, it adds nothing. Each file is opened and its root element
        /// checked, and files that fail to parse or have another root are skipped. A group is added
        /// only once it has a listed item, so a subfolder with no valid templates never shows up,
        /// and neither does the default group when the top folder has none.
        /// </summary>
        private void ScanFiles(string folder, string group)
        {
            string[] names = null;
            try
            {
                names = Directory.GetFiles(folder, "*.xml", SearchOption.TopDirectoryOnly);
            }
            catch
            {
                return;
            }
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                try
                {
                    FileStream stream = new FileStream(name, FileMode.Open, FileAccess.Read);
                    int kind = GetKind(stream);
                    if (kind >= 0)
                    {
                        string file = Path.GetFileNameWithoutExtension(name);
                        // file holds the full path for Load. The name without extension is what
                        // the list shows and what OnLoad matches on.
                        _items.Add(new GalleryItem(name, file, group, kind));
                        AddGroup(group);
                    }
                }
                catch { } // corrupted XML
            }
        }

        /// <summary>
        /// MoveToContent skips the declaration, comments and whitespace to reach the root element,
        /// whose name is compared case-sensitively. The result is 0 for radialGauge, 1 for
        /// linearGauge and -1 otherwise. Parse errors reach the callers' catch blocks, but the
        /// finally block closes the reader and the stream in every case.
        /// </summary>
        private int GetKind(Stream stream)
        {
            int kind = -1;
            XmlReader reader = null;
            try
            {
                reader = XmlReader.Create(stream);
                reader.MoveToContent();
                switch (reader.Name)
                {
                    case "radialGauge":
                        kind = 0;
                        break;
                    case "linearGauge":
                        kind = 1;
                        break;
                }
            }
            finally
            { 
                if (reader != null)
                {
                    reader.Close();
                }
                stream.Close();
            }
            return kind;
        }

        /// <summary>
        /// Adds a group only if it isn't there yet, keeping first-seen order. The search runs from
        /// the end because items of one folder or resource group tend to arrive together, so a
        /// duplicate is usually found at once.
        /// </summary>
        private void AddGroup(string group)
        {
            for (int i = _groups.Count - 1; i >= 0; i--)
            {
                if (_groups[i] == group)
                {
                    return;
                }
            }
            _groups.Add(group);
        }

        private void OnShowGroup(object sender, EventArgs e)
        {
            // Programmatic changes made while _initializing is set are ignored here.
            if (!_initializing) // selection was made by user
            {
                // Set so the list and tab changes below don't trigger item previews while the
                // lists are half built.
                _initializing = true;
                _list1.Items.Clear();
                _list1.Items.Add(GalleryItem.Empty);
                _list2.Items.Clear();
                _list2.Items.Add(GalleryItem.Empty);
                int n = _groupComboBox.SelectedIndex;
                if (n >= 0)
                {
                    // Each list starts with the shared Empty entry, followed by this group's items
                    // of the matching kind. Kinds other than 0 and 1 are not listed.
                    string group = _groups[n];
                    for (int i = 0; i < _items.Count; i++)
                    {
                        GalleryItem item = _items[i];
                        if (item.group == group)
                        {
                            switch (item.kind)
                            {
                                case 0: _list1.Items.Add(item); break;
                                case 1: _list2.Items.Add(item); break;
                            }
                        }
                    }
                }
                // m1 and m2 count the group's items, which is the list count minus the extra
                // entry. A list with items selects index 1; an empty one selects index 0.
                int m1 = _list1.Items.Count - 1;
                int m2 = _list2.Items.Count - 1;
                _list1.SelectedIndex = m1 > 0 ? 1 : 0;
                _list2.SelectedIndex = m2 > 0 ? 1 : 0;
                // If the visible tab has no items but the other tab does, the dialog switches
                // tabs. For example, a group with 0 radial and 3 linear items moves the radial tab
                // to tab 1.
                switch (_tabs.SelectedIndex)
                {
                    case 0:
                        if (m1 == 0 && m2 > 0)
                        {
                            _tabs.SelectedIndex = 1;
                        }
                        break;
                    case 1:
                        if (m2 == 0 && m1 > 0)
                        {
                            _tabs.SelectedIndex = 0;
                        }
                        break;
                }
                _initializing = false;
                // Previews load only after the flag is cleared, and not at all under _selectGroup.
                // Focus goes back to the combo only when the user made the change (sender is not
                // null).
                if (!_selectGroup)
                {
                    OnShowRadialItem(null, EventArgs.Empty);
                    OnShowLinearItem(null, EventArgs.Empty);
                    if (sender != null)
                    {
                        _groupComboBox.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Index 0 resets the preview to defaults, a higher index loads that item's template, and
        /// -1 (no selection) leaves it unchanged. Any load failure resets the preview instead of
        /// raising an error.
        /// </summary>
        private void OnShowRadialItem(object sender, EventArgs e)
        {
            if (!_initializing)
            {
                int n = _list1.SelectedIndex;
                C1RadialGauge gauge = _gauge1;
                if (n == 0)
                {
                    gauge.Reset();
                }
                else if (n > 0)
                {
                    try
                    {
                        string name = ((GalleryItem)_list1.Items[n]).file;
                        // In built-in mode, file is a manifest resource name; otherwise it is a
                        // full file path.
                        if (_pathRead)
                        {
                            gauge.Load(_assembly.GetManifestResourceStream(name));
                        }
                        else
                        {
                            gauge.Load(name);
                        }
                    }
                    catch
                    {
                        gauge.Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as OnShowRadialItem, for the linear list and preview.
        /// </summary>
        private void OnShowLinearItem(object sender, EventArgs e)
        {
            if (!_initializing)
            {
                int n = _list2.SelectedIndex;
                C1LinearGauge gauge = _gauge2;
                if (n == 0)
                {
                    gauge.Reset();
                }
                else if (n > 0)
                {
                    try
                    {
                        string name = ((GalleryItem)_list2.Items[n]).file;
                        if (_pathRead)
                        {
                            gauge.Load(_assembly.GetManifestResourceStream(name));
                        }
                        else
                        {
                            gauge.Load(name);
                        }
                    }
                    catch
                    {
                        gauge.Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the double-click lands on an item, so clicks on empty space below the
        /// items are ignored.
        /// </summary>
        private void OnDoubleClickItem(object sender, MouseEventArgs e)
        {
            if (((ListBox)sender).IndexFromPoint(e.X, e.Y) != ListBox.NoMatches)
            {
                OnSelectItem(sender, EventArgs.Empty);
            }
        }

		/// <summary>
		/// Handles the OK button and double-clicks on a list or a preview. With no list selection
		/// nothing happens, and because the OK button has no DialogResult the dialog stays open.
		/// Index 0 gives a gauge with default settings. A load failure shows the message, disposes
		/// the new gauge and keeps the dialog open.
		/// </summary>
		private void OnSelectItem(object sender, EventArgs e)
        {
            int n;
            GalleryItem item = null;
            switch (_tabs.SelectedIndex)
            {
                case 0: 
                    n = _list1.SelectedIndex;
                    if (n < 0)
                    {
                        return;
                    }
                    // For index 0, item stays null, so the remembered selection below is left as
                    // it was.
                    C1RadialGauge gauge = CreateRadialGauge();
                    if (n > 0)
                    {
                        try
                        {
                            item = (GalleryItem)_list1.Items[n];
                            if (_pathRead)
                            {
                                gauge.Load(_assembly.GetManifestResourceStream(item.file));
                            }
                            else
                            {
                                gauge.Load(item.file);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "New Radial Gauge");
                            gauge.Dispose();
                            return;
                        }
                    }
                    SetGauge(gauge);
                    break;
                case 1:
                    n = _list2.SelectedIndex;
                    if (n < 0)
                    {
                        return;
                    }
                    C1LinearGauge gauge2 = CreateLinearGauge();
                    if (n > 0)
                    {
                        try
                        {
                            item = (GalleryItem)_list2.Items[n];
                            if (_pathRead)
                            {
                                gauge2.Load(_assembly.GetManifestResourceStream(item.file));
                            }
                            else
                            {
                                gauge2.Load(item.file);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "New Linear Gauge");
                            gauge2.Dispose();
                            return;
                        }
                    }
                    SetGauge(gauge2);
                    break;
            }
            // Remembers the accepted template so the next CreateGauge call reopens the dialog on
            // this item.
            if (item != null)
            {
                _kind = item.kind;
                _selectedGroup = item.group;
                _selectedItem = item.name;
            }
        }

        private C1RadialGauge CreateRadialGauge()
        {
            C1RadialGauge gauge;
            // Use designer host if available. That way a gauge object like arrow pointer
            // will know its parent and Owner and therefore be able to generate code
            if (_DesignerHost != null)
            {
                // A null name lets the host choose the component name.
                gauge = (C1RadialGauge)_DesignerHost.CreateComponent(typeof(C1RadialGauge), null);
            }
            else
            {
                gauge = new C1RadialGauge();
            }
            return gauge;
        }

        private C1LinearGauge CreateLinearGauge()
        {
            C1LinearGauge gauge;
            // Use designer host if available. That way a gauge object like arrow pointer
            // will know its parent and Owner and therefore be able to generate code
            if (_DesignerHost != null)
            {
                gauge = (C1LinearGauge)_DesignerHost.CreateComponent(typeof(C1LinearGauge), null);
            }
            else
            {
                gauge = new C1LinearGauge();
            }
            return gauge;
        }

		#region Helper Methods

        //---------------------------------------
		// Helper Methods
		//---------------------------------------

	    //  Sets the gauge and closes the dialog.
	    private void SetGauge(CynoLioBase value)
	    {
		    // Setting DialogResult on a modal form closes it, and ShowDialog in CreateGauge then
		    // reads _gauge.
		    _gauge = value;
		    DialogResult = System.Windows.Forms.DialogResult.OK;
	    }

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout plus event wiring: OK goes to OnSelectItem, Shown to OnLoad, FormClosed to
		/// OnClosed, the combo to OnShowGroup, and each list to its preview and double-click
		/// handlers. Cancel closes through its DialogResult with no handler.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewGaugeForm));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._pathLabel = new System.Windows.Forms.Label();
            this._resetButton = new System.Windows.Forms.Button();
            this._pathButton = new System.Windows.Forms.Button();
            this._tabs = new System.Windows.Forms.TabControl();
            this._tabPage1 = new System.Windows.Forms.TabPage();
            this._panel1 = new System.Windows.Forms.Panel();
            this._panel10 = new System.Windows.Forms.Panel();
            this._label5 = new System.Windows.Forms.Label();
            this._list1 = new System.Windows.Forms.ListBox();
            this._label2 = new System.Windows.Forms.Label();
            this._tabPage2 = new System.Windows.Forms.TabPage();
            this._panel2 = new System.Windows.Forms.Panel();
            this._panel20 = new System.Windows.Forms.Panel();
            this._list2 = new System.Windows.Forms.ListBox();
            this._label10 = new System.Windows.Forms.Label();
            this._label7 = new System.Windows.Forms.Label();
            this._groupComboBox = new System.Windows.Forms.ComboBox();
            this._captionLabel = new System.Windows.Forms.Label();
            this._hintLabel = new System.Windows.Forms.Label();
            this._tabs.SuspendLayout();
            this._tabPage1.SuspendLayout();
            this._panel10.SuspendLayout();
            this._tabPage2.SuspendLayout();
            this._panel20.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.Location = new System.Drawing.Point(360, 306);
            this._okButton.Name = "okButton";
            this._okButton.Size = new System.Drawing.Size(80, 23);
            this._okButton.TabIndex = 6;
            this._okButton.Text = "OK";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.OnSelectItem);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(446, 306);
            this._cancelButton.Name = "cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(78, 23);
            this._cancelButton.TabIndex = 7;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _pathLabel
            // 
            this._pathLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pathLabel.AutoEllipsis = true;
            this._pathLabel.ForeColor = System.Drawing.SystemColors.Window;
            this._pathLabel.Location = new System.Drawing.Point(8, 288);
            this._pathLabel.Name = "pathLabel";
            this._pathLabel.Size = new System.Drawing.Size(346, 15);
            this._pathLabel.TabIndex = 3;
            this._pathLabel.Text = "The Built-in Gallery";
            // 
            // _resetButton
            // 
            this._resetButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._resetButton.Location = new System.Drawing.Point(232, 306);
            this._resetButton.Name = "resetButton";
            this._resetButton.Size = new System.Drawing.Size(100, 23);
            this._resetButton.TabIndex = 5;
            this._resetButton.Text = "Built-in Gallery";
            this._resetButton.UseVisualStyleBackColor = true;
            this._resetButton.Click += new System.EventHandler(this.OnResetPath);
            // 
            // _pathButton
            // 
            this._pathButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._pathButton.Location = new System.Drawing.Point(8, 306);
            this._pathButton.Name = "pathButton";
            this._pathButton.Size = new System.Drawing.Size(218, 23);
            this._pathButton.TabIndex = 4;
            this._pathButton.Text = "Change path to the templates folder...";
            this._pathButton.UseVisualStyleBackColor = true;
            this._pathButton.Click += new System.EventHandler(this.OnChangePath);
            // 
            // _tabs
            // 
            this._tabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tabs.Controls.Add(this._tabPage1);
            this._tabs.Controls.Add(this._tabPage2);
            this._tabs.Location = new System.Drawing.Point(8, 10);
            this._tabs.Name = "tabs";
            this._tabs.SelectedIndex = 0;
            this._tabs.Size = new System.Drawing.Size(516, 270);
            this._tabs.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this._tabs.TabIndex = 2;
            // 
            // _tabPage1
            // 
            this._tabPage1.BackColor = System.Drawing.Color.LightSteelBlue;
            this._tabPage1.Controls.Add(this._panel1);
            this._tabPage1.Controls.Add(this._panel10);
            this._tabPage1.Location = new System.Drawing.Point(4, 22);
            this._tabPage1.Name = "tabPage1";
            this._tabPage1.Size = new System.Drawing.Size(508, 244);
            this._tabPage1.TabIndex = 0;
            this._tabPage1.Text = "Radial Gauges";
            this._tabPage1.UseVisualStyleBackColor = true;
            // 
            // _panel1
            // 
            this._panel1.BackColor = System.Drawing.SystemColors.Window;
            this._panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panel1.Location = new System.Drawing.Point(247, 0);
            this._panel1.MinimumSize = new System.Drawing.Size(160, 2);
            this._panel1.Name = "gaugePanel1";
            this._panel1.Size = new System.Drawing.Size(261, 244);
            this._panel1.TabIndex = 2;
            // 
            // _panel10
            // 
            this._panel10.BackColor = System.Drawing.Color.FromArgb(188, 199, 216);
            this._panel10.Controls.Add(this._label5);
            this._panel10.Controls.Add(this._list1);
            this._panel10.Controls.Add(this._label2);
            this._panel10.Dock = System.Windows.Forms.DockStyle.Left;
            this._panel10.Location = new System.Drawing.Point(0, 0);
            this._panel10.Name = "panel1";
            this._panel10.Size = new System.Drawing.Size(247, 244);
            this._panel10.TabIndex = 0;
            // 
            // _label5
            // 
            this._label5.BackColor = System.Drawing.SystemColors.Window;
            this._label5.Dock = System.Windows.Forms.DockStyle.Right;
            this._label5.Location = new System.Drawing.Point(244, 0);
            this._label5.Name = "label5";
            this._label5.Size = new System.Drawing.Size(3, 244);
            this._label5.TabIndex = 7;
            // 
            // _list1
            // 
            this._list1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._list1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._list1.FormattingEnabled = true;
            this._list1.IntegralHeight = false;
            this._list1.ItemHeight = 16;
            this._list1.Location = new System.Drawing.Point(5, 27);
            this._list1.Name = "listBox1";
            this._list1.ScrollAlwaysVisible = true;
            this._list1.Size = new System.Drawing.Size(234, 212);
            this._list1.Sorted = true;
            this._list1.TabIndex = 1;
            this._list1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDoubleClickItem);
            this._list1.SelectedIndexChanged += new System.EventHandler(this.OnShowRadialItem);
            // 
            // _label2
            // 
            this._label2.AutoSize = true;
            this._label2.Location = new System.Drawing.Point(5, 8);
            this._label2.Name = "label2";
            this._label2.Size = new System.Drawing.Size(138, 13);
            this._label2.TabIndex = 0;
            this._label2.Text = "Select an item from the list:";
            // 
            // _tabPage2
            // 
            this._tabPage2.BackColor = System.Drawing.Color.LightSteelBlue;
            this._tabPage2.Controls.Add(this._panel2);
            this._tabPage2.Controls.Add(this._panel20);
            this._tabPage2.Location = new System.Drawing.Point(4, 22);
            this._tabPage2.Name = "tabPage2";
            this._tabPage2.Size = new System.Drawing.Size(508, 244);
            this._tabPage2.TabIndex = 1;
            this._tabPage2.Text = "Linear Gauges";
            this._tabPage2.UseVisualStyleBackColor = true;
            // 
            // _panel2
            // 
            this._panel2.BackColor = System.Drawing.SystemColors.Window;
            this._panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panel2.Location = new System.Drawing.Point(247, 0);
            this._panel2.Name = "gaugePanel2";
            this._panel2.Size = new System.Drawing.Size(261, 244);
            this._panel2.TabIndex = 1;
            // 
            // _panel20
            // 
            this._panel20.Controls.Add(this._list2);
            this._panel20.Controls.Add(this._label10);
            this._panel20.Controls.Add(this._label7);
            this._panel20.Dock = System.Windows.Forms.DockStyle.Left;
            this._panel20.Location = new System.Drawing.Point(0, 0);
            this._panel20.Name = "panel2";
            this._panel20.Size = new System.Drawing.Size(247, 244);
            this._panel20.TabIndex = 0;
            // 
            // _list2
            // 
            this._list2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._list2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._list2.FormattingEnabled = true;
            this._list2.IntegralHeight = false;
            this._list2.ItemHeight = 16;
            this._list2.Location = new System.Drawing.Point(5, 27);
            this._list2.Name = "listBox2";
            this._list2.ScrollAlwaysVisible = true;
            this._list2.Size = new System.Drawing.Size(234, 212);
            this._list2.Sorted = true;
            this._list2.TabIndex = 1;
            this._list2.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDoubleClickItem);
            this._list2.SelectedIndexChanged += new System.EventHandler(this.OnShowLinearItem);
            // 
            // _label10
            // 
            this._label10.AutoSize = true;
            this._label10.Location = new System.Drawing.Point(5, 8);
            this._label10.Name = "label10";
            this._label10.Size = new System.Drawing.Size(138, 13);
            this._label10.TabIndex = 0;
            this._label10.Text = "Select an item from the list:";
            // 
            // _label7
            // 
            this._label7.BackColor = System.Drawing.SystemColors.Window;
            this._label7.Dock = System.Windows.Forms.DockStyle.Right;
            this._label7.Location = new System.Drawing.Point(244, 0);
            this._label7.Name = "label7";
            this._label7.Size = new System.Drawing.Size(3, 244);
            this._label7.TabIndex = 1;
            // 
            // _groupComboBox
            // 
            this._groupComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._groupComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._groupComboBox.FormattingEnabled = true;
            this._groupComboBox.Location = new System.Drawing.Point(330, 5);
            this._groupComboBox.MaxDropDownItems = 12;
            this._groupComboBox.Name = "groupComboBox";
            this._groupComboBox.Size = new System.Drawing.Size(194, 21);
            this._groupComboBox.TabIndex = 1;
            this._groupComboBox.SelectedIndexChanged += new System.EventHandler(this.OnShowGroup);
            // 
            // _captionLabel
            // 
            this._captionLabel.ForeColor = System.Drawing.SystemColors.Window;
            this._captionLabel.Location = new System.Drawing.Point(265, 9);
            this._captionLabel.Name = "captionLabel";
            this._captionLabel.Size = new System.Drawing.Size(62, 15);
            this._captionLabel.TabIndex = 0;
            this._captionLabel.Text = "Item Group";
            this._captionLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // _hintLabel
            // 
            this._hintLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._hintLabel.ForeColor = System.Drawing.SystemColors.Window;
            this._hintLabel.Location = new System.Drawing.Point(354, 288);
            this._hintLabel.Name = "hintLabel";
            this._hintLabel.Size = new System.Drawing.Size(176, 15);
            this._hintLabel.TabIndex = 10;
            this._hintLabel.Text = "*groups are subfolders";
            this._hintLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // NewGaugeForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(72)))), ((int)(((byte)(105))))); 
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(532, 338);
            this.Controls.Add(this._groupComboBox);
            this.Controls.Add(this._captionLabel);
            this.Controls.Add(this._tabs);
            this.Controls.Add(this._pathLabel);
            this.Controls.Add(this._resetButton);
            this.Controls.Add(this._pathButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._hintLabel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(529, 360);
            this.Name = "NewGaugeForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Gauge Gallery";
            this.Shown += new System.EventHandler(this.OnLoad);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnClosed);
            this._tabs.ResumeLayout(false);
            this._tabPage1.ResumeLayout(false);
            this._panel10.ResumeLayout(false);
            this._panel10.PerformLayout();
            this._tabPage2.ResumeLayout(false);
            this._panel20.ResumeLayout(false);
            this._panel20.PerformLayout();
            this.ResumeLayout(false);

		}

        // ** data members

		private IContainer components = null;

        //---------------------------------------
		// Controls	
	private System.Windows.Forms.Button _okButton;
	private System.Windows.Forms.Button _cancelButton;
	private System.Windows.Forms.TabControl _tabs;
	private System.Windows.Forms.TabPage _tabPage1;
	private System.Windows.Forms.TabPage _tabPage2;
	private System.Windows.Forms.Label _captionLabel;
	private System.Windows.Forms.Button _resetButton;
	private System.Windows.Forms.Button _pathButton;
	private System.Windows.Forms.Panel _panel10;
	private System.Windows.Forms.Panel _panel1;
	private System.Windows.Forms.ListBox _list1;
	private System.Windows.Forms.Label _label2;
	private System.Windows.Forms.Label _label5;
	private System.Windows.Forms.Panel _panel2;
	private System.Windows.Forms.Panel _panel20;
	private System.Windows.Forms.ListBox _list2;
	private System.Windows.Forms.Label _label10;
	private System.Windows.Forms.Label _label7;
	private System.Windows.Forms.Label _pathLabel;
	private System.Windows.Forms.ComboBox _groupComboBox;
	private System.Windows.Forms.Label _hintLabel;

        /// <summary>
        /// An entry in an item list. file is a resource name or a file path depending on the mode,
        /// name is the display text and the key used to restore the selection, and kind is the
        /// GetKind result.
        /// </summary>
        internal class GalleryItem
        {
            internal string file;
            internal string name;
            internal string group;
            internal int kind;

            internal GalleryItem(string file, string name, string group, int kind)
            {
                this.file = file;
                this.name = name;
                this.group = group;
                this.kind = kind;
            }

            public override string ToString()
            {
                return name;
            }

            public override int GetHashCode()
            {
                return name.GetHashCode();
            }

            /// <summary>
            /// One shared entry with kind -1, added to both lists each time OnShowGroup rebuilds
            /// them. It never belongs to _items.
            /// </summary>
            internal static GalleryItem Empty = new GalleryItem(null, GalleryStrings.None, null, -1);
        }
    }
}
