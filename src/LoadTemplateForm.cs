/*
 * Lets the user pick a gauge template and returns its XML, from either the gauge templates
 * embedded in the executing assembly or the XML files in a folder on disk. The constructor indexes
 * the embedded templates once, sorted into groups by root element kind; each time the dialog is
 * shown, HandleLoad picks the source, Reset rebuilds the working lists, UpdateItemsList fills the
 * list for the chosen group, and UpdateGaugeFromItem loads the selected item into the preview
 * control. The _ignoreSelection and _restoringSelection flags stop control events from refilling
 * or previewing while the code sets selections itself. SelectResChange accepts only an item whose
 * preview loaded, and HandleClose writes the folder choice back to the registry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;
using C1.Win.CynoLio;
using C1.Win.CynoLio.Localization;
using Microsoft.Win32;

internal partial class LoadTemplateForm : Form
{
    /// <summary>
    /// The form is created once and reused by Execute, so the indexed templates, the folder path
    /// and the remembered group and item for each kind stay alive between calls.
    /// </summary>
    private static LoadTemplateForm _inst;

    private GaugeKind _kind;

    /// <summary>
    /// Set only after a template loads into the preview, and cleared first on each new selection,
    /// so it is non-null only while the selected item's XML is valid.
    /// </summary>
    private XmlDocument _resXml;

    private CynoLio _gauge;

    private C1RadialGauge _radial;

    private C1LinearGauge _linear;

    private Assembly _asm;

    /// <summary>
    /// Starts as the executing assembly's directory and is replaced by the registry path or the
    /// folder the user picks.
    /// </summary>
    private string _tmpldir;

    /// <summary>
    /// The last accepted group for each kind; HandleLoad uses a non-null value to reselect the
    /// group and item when the dialog opens again.
    /// </summary>
    private string _groupContainers;

    private string _groupRadial;

    private string _groupLinear;

    private string _itemContainers;

    private string _itemRadial;

    private string _itemLinear;

    private bool _builtInGallery;

    /// <summary>
    /// While true, Reset skips SelectFocus and UpdateItemsList skips the preview, so HandleLoad can
    /// restore a selection and preview it only once.
    /// </summary>
    private bool _restoringSelection;

    /// <summary>
    /// While true, UpdateItemsList and UpdateGaugeFromItem return at once, so selections set in
    /// code do not start refills or previews.
    /// </summary>
    private bool _ignoreSelection;

    private Panel gaugePanel1;

    /// <summary>
    /// _kind is set before ShowDialog because HandleLoad, run on Shown, reads it. The XML is
    /// returned only on OK and then cleared, so it is not kept until the next call.
    /// </summary>
    public static XmlDocument Execute(GaugeKind gk, string fn)
    {
        XmlDocument result = null;
        if (_inst == null)
        {
            _inst = new LoadTemplateForm();
        }
        _inst.Text = string.Format(DesignStrings.Misc.LoadFromTemplate, fn);
        _inst._kind = gk;
        if (_inst.ShowDialog() == DialogResult.OK)
        {
            result = _inst._resXml;
        }
        _inst._resXml = null;
        return result;
    }

    /// <summary>
    /// Working set for the current kind and source, rebuilt by Reset. Entries in _groupsgauges
    /// match groupComboBox items index for index, which UpdateItemsList and SelectResChange rely
    /// on.
    /// </summary>
    private List<Item> _resgauges = new List<Item>();

    private List<string> _groupsgauges = new List<string>();

    /// <summary>
    /// Built-in templates, split by kind in the constructor and copied into the working set when
    /// the built-in gallery is used.
    /// </summary>
    private List<Item> _rescontainers = new List<Item>();

    private List<string> _groupscontainers = new List<string>();

    private List<Item> _resradial = new List<Item>();

    private List<string> _groupsradial = new List<string>();

    private List<Item> _reslinear = new List<Item>();

    private List<string> _groupslinear = new List<string>();

    public LoadTemplateForm()
    {
        InitializeComponent();
        okButton.Text = DesignStrings.Form.OK;
        cancelButton.Text = DesignStrings.Form.Cancel;
        pathLabel.Text = DesignStrings.Form.TheBuiltInGallery;
        resetButton.Text = DesignStrings.Form.BuiltInGallery;
        pathButton.Text = DesignStrings.Form.ChangePath;
        label2.Text = DesignStrings.Form.SelectItem;
        captionLabel.Text = DesignStrings.Form.ItemGroup;
        hintLabel.Text = DesignStrings.Form.GroupsAreSubfolders;
        Text = DesignStrings.Form.LoadTemplate;
        // With visual styles off, the buttons take the system Control color instead of the form's
        // dark background.
        if (!VisualStyleInformation.IsEnabledByUser)
        {
            Color color = Color.FromKnownColor(KnownColor.Control);
            okButton.BackColor = color;
            cancelButton.BackColor = color;
            resetButton.BackColor = color;
            pathButton.BackColor = color;
        }
        // Caching is off so each newly loaded template is drawn fresh. Double-clicking the preview
        // accepts the item just like OK.
        CynoLio cynoLio = new CynoLio();
        cynoLio.CacheBackground = false;
        cynoLio.CacheForeground = false;
        cynoLio.Dock = DockStyle.Fill;
        cynoLio.DoubleClick += new EventHandler(SelectResChange);
        gaugePanel1.Controls.Add(cynoLio);
        _gauge = cynoLio;
        _asm = Assembly.GetExecutingAssembly();
        _tmpldir = Path.GetDirectoryName(_asm.Location);
        // Only resources under the gauge prefix are indexed; each one is classified by its root
        // element, and any resource that fails to read or has an unknown root is skipped.
        string[] manifestResourceNames = _asm.GetManifestResourceNames();
        int prefixLength = "C1.Win.CynoLio.Gauges.".Length;
        for (int i = 0; i < manifestResourceNames.Length; i++)
        {
            string name = manifestResourceNames[i];
            if (!name.StartsWith("C1.Win.CynoLio.Gauges."))
            {
                continue;
            }
            try
            {
                Stream stream = _asm.GetManifestResourceStream(name);
                GaugeKind gaugeKind = GetGaugeKind(stream);
                if (gaugeKind == GaugeKind.None)
                {
                    continue;
                }
                // Example: "C1.Win.CynoLio.Gauges.Round_Dials.Blue.xml" becomes
                // "Round_Dials.Blue". The part before the first dot becomes the group "Round
                // Dials" and the rest becomes the item "Blue". A name with no dot goes into the
                // default group.
                name = name.Substring(prefixLength, name.Length - prefixLength - 4);
                int dot = name.IndexOf('.');
                string group;
                if (dot < 0)
                {
                    group = DesignStrings.Misc.DefaultItem;
                }
                else
                {
                    group = name.Substring(0, dot).Replace('_', ' ');
                    name = name.Substring(dot + 1);
                }
                Item item;
                switch (gaugeKind)
                {
                case GaugeKind.Container:
                    item = new Item(manifestResourceNames[i], name, group);
                    _rescontainers.Add(item);
                    AddUnique(group, _groupscontainers);
                    break;
                case GaugeKind.Radial:
                    item = new Item(manifestResourceNames[i], name, group);
                    _resradial.Add(item);
                    AddUnique(group, _groupsradial);
                    break;
                case GaugeKind.Linear:
                    item = new Item(manifestResourceNames[i], name, group);
                    _reslinear.Add(item);
                    AddUnique(group, _groupslinear);
                    break;
                }
            }
            catch
            {
            }
        }
        // Groups are sorted here but items are not; the list box sorts items by their text when
        // shown.
        _groupscontainers.Sort();
        _groupsradial.Sort();
        _groupslinear.Sort();
    }

    /// <summary>
    /// Runs on Shown. Reads the saved templates folder, sets up a fresh radial or linear gauge
    /// inside the preview control for those kinds, then either shows the first group or restores
    /// the last accepted group and item.
    /// </summary>
    private void HandleLoad(object sender, EventArgs e)
    {
        string templatesPath = null;
        RegistryKey registryKey = null;
        try
        {
            // If the key or value is missing, or reading fails, templatesPath stays null and the built-in
            // gallery is used.
            registryKey = Registry.CurrentUser.OpenSubKey("Software\\VelteNor\\CynoLio", writable: false);
            if (registryKey != null)
            {
                templatesPath = registryKey.GetValue("TemplatesPath") as string;
            }
        }
        catch
        {
        }
        if (registryKey != null)
        {
            registryKey.Close();
        }
        if (string.IsNullOrEmpty(templatesPath))
        {
            _builtInGallery = true;
        }
        else
        {
            _builtInGallery = false;
            _tmpldir = templatesPath;
        }
        string groupName = null;
        string itemName = null;
        switch (_kind)
        {
        case GaugeKind.Container:
            groupName = _groupContainers;
            itemName = _itemContainers;
            break;
        case GaugeKind.Radial:
        {
            groupName = _groupRadial;
            itemName = _itemRadial;
            C1RadialGauge c1RadialGauge = new C1RadialGauge();
            _gauge.Gauges.Add(c1RadialGauge);
            _radial = c1RadialGauge;
            break;
        }
        case GaugeKind.Linear:
        {
            groupName = _groupLinear;
            itemName = _itemLinear;
            C1LinearGauge c1LinearGauge = new C1LinearGauge();
            _gauge.Gauges.Add(c1LinearGauge);
            _linear = c1LinearGauge;
            break;
        }
        }
        // Nothing accepted yet for this kind, or the remembered group was cleared by a source
        // change: Reset fills the lists and previews the first item of the first group.
        if (groupName == null)
        {
            Reset();
            return;
        }
        // Reset runs without SelectFocus here so the first item is not previewed before the
        // remembered one is found.
        _restoringSelection = true;
        Reset();
        _restoringSelection = false;
        for (int i = 0; i < _groupsgauges.Count; i++)
        {
            if (_groupsgauges[i] != groupName)
            {
                continue;
            }
            // Setting the index with _ignoreSelection set keeps the combo's SelectedIndexChanged
            // from refilling the list; the list is then filled directly with the preview held
            // back.
            _ignoreSelection = true;
            groupComboBox.SelectedIndex = i;
            _ignoreSelection = false;
            _restoringSelection = true;
            UpdateItemsList(null, EventArgs.Empty);
            _restoringSelection = false;
            for (int j = 0; j < listBox1.Items.Count; j++)
            {
                if (((Item)listBox1.Items[j]).text == itemName)
                {
                    _ignoreSelection = true;
                    listBox1.SelectedIndex = j;
                    _ignoreSelection = false;
                    break;
                }
            }
            // Previews the restored item, or the first item of the group if the remembered name is
            // no longer present.
            UpdateGaugeFromItem(null, EventArgs.Empty);
            listBox1.Focus();
            return;
        }
        // The remembered group is not in the current source, so the first group is shown and
        // previewed instead.
        SelectFocus();
    }

    /// <summary>
    /// Clears the preview and drops the per-show gauge references, then saves the folder path to
    /// the registry, or removes the saved value when the built-in gallery is in use. Registry
    /// errors are ignored.
    /// </summary>
    private void HandleClose(object sender, FormClosedEventArgs e)
    {
        CynoLio cynoLio = _gauge;
        cynoLio.Reset();
        cynoLio.CacheBackground = false;
        cynoLio.CacheForeground = false;
        _radial = null;
        _linear = null;
        RegistryKey registryKey = null;
        try
        {
            if (!_builtInGallery)
            {
                registryKey = Registry.CurrentUser.CreateSubKey("Software\\VelteNor\\CynoLio");
                if (registryKey != null)
                {
                    registryKey.SetValue("TemplatesPath", _tmpldir);
                }
            }
            else
            {
                registryKey = Registry.CurrentUser.OpenSubKey("Software\\VelteNor\\CynoLio", writable: true);
                if (registryKey != null)
                {
                    registryKey.DeleteValue("TemplatesPath", throwOnMissingValue: false);
                }
            }
        }
        catch
        {
        }
        if (registryKey != null)
        {
            registryKey.Close();
        }
    }

    private void ShowFolderBrowser(object sender, EventArgs e)
    {
        using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
        {
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
            folderBrowserDialog.SelectedPath = _tmpldir;
            folderBrowserDialog.ShowNewFolderButton = false;
            folderBrowserDialog.Description = DesignStrings.Misc.SelectTemplatesFolder;
            // A new source invalidates every remembered group, so those are cleared for all three
            // kinds before the lists are rebuilt.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                _builtInGallery = false;
                _tmpldir = folderBrowserDialog.SelectedPath;
                _groupContainers = null;
                _groupRadial = null;
                _groupLinear = null;
                Reset();
            }
        }
    }

    private void ResetPathClick(object sender, EventArgs e)
    {
        _builtInGallery = true;
        _groupContainers = null;
        _groupRadial = null;
        _groupLinear = null;
        Reset();
    }

    /// <summary>
    /// Rebuilds the working lists from the built-in index or by scanning _tmpldir, refills the
    /// group combo without raising a refill, and previews unless a restore is in progress. A
    /// missing folder leaves both lists empty, so the combo and list stay empty.
    /// </summary>
    private void Reset()
    {
        _resgauges.Clear();
        _groupsgauges.Clear();
        resetButton.Enabled = !_builtInGallery;
        if (_builtInGallery)
        {
            pathLabel.Text = DesignStrings.Misc.BuiltInGallery;
            switch (_kind)
            {
            case GaugeKind.Container:
                _resgauges.AddRange(_rescontainers);
                _groupsgauges.AddRange(_groupscontainers);
                break;
            case GaugeKind.Radial:
                _resgauges.AddRange(_resradial);
                _groupsgauges.AddRange(_groupsradial);
                break;
            case GaugeKind.Linear:
                _resgauges.AddRange(_reslinear);
                _groupsgauges.AddRange(_groupslinear);
                break;
            }
        }
        else
        {
            pathLabel.Text = _tmpldir;
            if (Directory.Exists(_tmpldir))
            {
                // Files directly in the folder go into the default group; each top-level subfolder
                // becomes a group named after its last path segment, and its files are scanned
                // without going deeper.
                ScanFiles(_tmpldir, DesignStrings.Misc.DefaultItem);
                string[] directories = null;
                try
                {
                    directories = Directory.GetDirectories(_tmpldir, "*", SearchOption.TopDirectoryOnly);
                }
                catch
                {
                }
                if (directories != null)
                {
                    for (int i = 0; i < directories.Length; i++)
                    {
                        string directory = directories[i];
                        int slash = directory.LastIndexOf('\\');
                        if (slash > 0)
                        {
                            ScanFiles(directory, directory.Substring(slash + 1));
                        }
                    }
                }
                _groupsgauges.Sort();
            }
        }
        // Filling the combo changes its selection, so events are held back here and SelectFocus
        // does the one refill and preview afterwards.
        _ignoreSelection = true;
        groupComboBox.Items.Clear();
        if (_groupsgauges.Count == 0)
        {
            groupComboBox.SelectedIndex = -1;
        }
        else
        {
            for (int j = 0; j < _groupsgauges.Count; j++)
            {
                groupComboBox.Items.Add(_groupsgauges[j]);
            }
            groupComboBox.SelectedIndex = 0;
        }
        _ignoreSelection = false;
        if (!_restoringSelection)
        {
            SelectFocus();
        }
    }

    /// <summary>
    /// Fills the list for the current group and previews its first item, then focuses the path
    /// button when the source holds no templates of this kind, otherwise the list.
    /// </summary>
    private void SelectFocus()
    {
        UpdateItemsList(null, EventArgs.Empty);
        if (_resgauges.Count == 0)
        {
            pathButton.Focus();
        }
        else
        {
            listBox1.Focus();
        }
    }

    /// <summary>
    /// Adds each top-level XML file in dir whose root element matches _kind, keyed by full path and
    /// shown by file name without extension. A group is added only together with a matching file,
    /// so no group is ever empty. Unreadable folders or files are skipped.
    /// </summary>
    private void ScanFiles(string dir, string container)
    {
        string[] files;
        try
        {
            files = Directory.GetFiles(dir, "*.xml", SearchOption.TopDirectoryOnly);
        }
        catch
        {
            return;
        }
        for (int i = 0; i < files.Length; i++)
        {
            string path = files[i];
            try
            {
                FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                if (GetGaugeKind(stream) == _kind)
                {
                    string value = Path.GetFileNameWithoutExtension(path);
                    _resgauges.Add(new Item(path, value, container));
                    AddUnique(container, _groupsgauges);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Reads only as far as the root element, e.g. a root named radialGauge gives Radial; any other
    /// name gives None. The reader and the stream are closed in every case, so callers must not
    /// reuse the stream, and exceptions reach the callers, which catch them.
    /// </summary>
    private GaugeKind GetGaugeKind(Stream stream)
    {
        GaugeKind result = GaugeKind.None;
        XmlReader xmlReader = null;
        try
        {
            xmlReader = XmlReader.Create(stream);
            // Skips the XML declaration, comments and whitespace so Name is the root element's
            // name.
            xmlReader.MoveToContent();
            switch (xmlReader.Name)
            {
            case "gaugeContainer":
                return GaugeKind.Container;
            case "radialGauge":
                return GaugeKind.Radial;
            case "linearGauge":
                return GaugeKind.Linear;
            default:
                return result;
            }
        }
        finally
        {
            if (xmlReader != null)
            {
                xmlReader.Close();
            }
            stream.Close();
        }
    }

    /// <summary>
    /// Ordinal string equality, scanning from the newest entry; keeps group lists free of
    /// duplicates.
    /// </summary>
    private void AddUnique(string s, List<string> a)
    {
        for (int num = a.Count - 1; num >= 0; num--)
        {
            if (a[num] == s)
            {
                return;
            }
        }
        a.Add(s);
    }

    /// <summary>
    /// Bound to the combo's SelectedIndexChanged and also called directly. Lists the working items
    /// whose group equals the selected group, selects the first without previewing it, then
    /// previews it unless a restore is in progress. With no group selected the list is left empty.
    /// </summary>
    private void UpdateItemsList(object sender, EventArgs e)
    {
        if (_ignoreSelection)
        {
            return;
        }
        _ignoreSelection = true;
        listBox1.BeginUpdate();
        listBox1.Items.Clear();
        int selectedIndex = groupComboBox.SelectedIndex;
        if (selectedIndex >= 0)
        {
            string group = _groupsgauges[selectedIndex];
            for (int i = 0; i < _resgauges.Count; i++)
            {
                Item item = _resgauges[i];
                if (item.group == group)
                {
                    listBox1.Items.Add(item);
                }
            }
            // Every group was added together with at least one item, so index 0 exists. Setting it
            // does not preview, because _ignoreSelection is set.
            listBox1.SelectedIndex = 0;
        }
        listBox1.EndUpdate();
        _ignoreSelection = false;
        if (!_restoringSelection)
        {
            UpdateGaugeFromItem(null, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Moves focus to the list after the user picks a group, when there are any items to move to.
    /// </summary>
    private void OnGroupCommitted(object sender, EventArgs e)
    {
        if (_resgauges.Count > 0)
        {
            listBox1.Focus();
        }
    }

    /// <summary>
    /// Loads the selected item's XML, from the assembly resource for the built-in gallery or from
    /// the file path otherwise, into the preview control for the current kind. Any failure leaves
    /// _resXml null, which keeps OK from accepting the item.
    /// </summary>
    private void UpdateGaugeFromItem(object sender, EventArgs e)
    {
        if (_ignoreSelection)
        {
            return;
        }
        int selectedIndex = listBox1.SelectedIndex;
        _resXml = null;
        switch (_kind)
        {
        case GaugeKind.Container:
        {
            CynoLio cynoLio = _gauge;
            if (selectedIndex >= 0)
            {
                try
                {
                    string value = ((Item)listBox1.Items[selectedIndex]).resName;
                    XmlDocument xmlDocument = new XmlDocument();
                    if (_builtInGallery)
                    {
                        xmlDocument.Load(_asm.GetManifestResourceStream(value));
                    }
                    else
                    {
                        xmlDocument.Load(value);
                    }
                    cynoLio.Load(xmlDocument);
                    _resXml = xmlDocument;
                }
                catch
                {
                }
            }
            // With no valid template the container preview is reset so an earlier template is not
            // left on screen.
            if (_resXml == null)
            {
                cynoLio.Reset();
            }
            cynoLio.CacheBackground = false;
            cynoLio.CacheForeground = false;
            break;
        }
        case GaugeKind.Radial:
        {
            C1RadialGauge c1RadialGauge = _radial;
            if (selectedIndex >= 0)
            {
                try
                {
                    string value = ((Item)listBox1.Items[selectedIndex]).resName;
                    XmlDocument xmlDocument = new XmlDocument();
                    if (_builtInGallery)
                    {
                        xmlDocument.Load(_asm.GetManifestResourceStream(value));
                    }
                    else
                    {
                        xmlDocument.Load(value);
                    }
                    c1RadialGauge.Load(xmlDocument);
                    _resXml = xmlDocument;
                }
                catch
                {
                }
            }
            // A failed or empty selection resets and hides the radial gauge.
            if (_resXml == null)
            {
                c1RadialGauge.Reset();
                c1RadialGauge.Visible = false;
                break;
            }
            break;
        }
        case GaugeKind.Linear:
        {
            C1LinearGauge c1LinearGauge = _linear;
            if (selectedIndex >= 0)
            {
                try
                {
                    string value = ((Item)listBox1.Items[selectedIndex]).resName;
                    XmlDocument xmlDocument = new XmlDocument();
                    if (_builtInGallery)
                    {
                        xmlDocument.Load(_asm.GetManifestResourceStream(value));
                    }
                    else
                    {
                        xmlDocument.Load(value);
                    }
                    c1LinearGauge.Load(xmlDocument);
                    _resXml = xmlDocument;
                }
                catch
                {
                }
            }
            if (_resXml == null)
            {
                c1LinearGauge.Reset();
                c1LinearGauge.Visible = false;
            }
            break;
        }
        }
    }

    /// <summary>
    /// Only double-clicks over an item accept it; a double-click on empty list space does nothing.
    /// </summary>
    private void listBox1_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        if (((ListBox)sender).IndexFromPoint(e.X, e.Y) != -1)
        {
            SelectResChange(sender, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Used by OK, the preview's double-click and list double-clicks. It does nothing unless an
    /// item is selected and its preview loaded; otherwise it remembers the group and item for this
    /// kind and sets DialogResult to OK, which closes the modal dialog.
    /// </summary>
    private void SelectResChange(object sender, EventArgs e)
    {
        if (listBox1.SelectedIndex < 0 || _resXml == null)
        {
            return;
        }
        string groupName = _groupsgauges[groupComboBox.SelectedIndex];
        string itemName = ((Item)listBox1.Items[listBox1.SelectedIndex]).text;
        switch (_kind)
        {
        case GaugeKind.Container:
            _groupContainers = groupName;
            _itemContainers = itemName;
            break;
        case GaugeKind.Radial:
            _groupRadial = groupName;
            _itemRadial = itemName;
            break;
        case GaugeKind.Linear:
            _groupLinear = groupName;
            _itemLinear = itemName;
            break;
        }
        base.DialogResult = DialogResult.OK;
    }
}
