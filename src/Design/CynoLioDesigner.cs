/*
 * Provides design-time behaviour for the gauge container: verbs and a smart-tag list for adding
 * gauges, editing shape and gauge collections, loading and saving XML, resetting and the About
 * box, plus adorner glyphs drawn over the control. A GaugeDesignHost obtained in Initialize
 * supplies the designer services, and most handlers do nothing when it is absent. When gauges of
 * this container are selected, the selection handler fills the host's shared Items list and swaps
 * the host's Delete, Copy, Cut, Paste, Escape and z-order commands for versions that act on those
 * gauges, keeping each displaced command so it can be put back. When only the container is
 * selected, a paste command that accepts either gauge data or standard component data is swapped
 * in instead. Gauges travel through the clipboard as a serialized list prefixed by their count,
 * and edits are wrapped in designer transactions.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;
using System.Runtime.Serialization.Formatters.Binary;

using C1.Win.CynoLio.Localization;
using Act = C1.Win.CynoLio.Localization.DesignStrings.Action;

namespace C1.Win.CynoLio.Design
{
	// This is the main class that handles extending the gauge container
	// design-time support.
	internal class CynoLioDesigner : ControlDesigner, IServiceProvider, ITypeDescriptorContext, IWindowsFormsEditorService
	{
        /// <summary>
        /// Key stored in a command's Properties to mark it as a replacement installed by one of
        /// these designers; when a found command carries it, its StdRef entry holds the command it
        /// displaced.
        /// </summary>
        const string OwnerRef = "c1owner";
        /// <summary>
        /// Key under which a replacement command keeps the command it displaced, so the Revoke
        /// methods can put that command back.
        /// </summary>
        const string StdRef = "vsstd";

		// filters
		const string VisualStudio_ClipboardFormat = "CF_DESIGNERCOMPONENTS_V2";
        /// <summary>
        /// Private clipboard format written by CopySelectedItems and read by PasteItems; the paste
        /// commands enable themselves when data in it is present.
        /// </summary>
        const string Gauges_ClipboardFormat = "CF_DESIGNERCYNOLIOS";

        CynoLio _container;
        /// <summary>
        /// Property descriptor of the collection last opened in a collection editor; exposed
        /// through ITypeDescriptorContext.PropertyDescriptor and passed to BeginChange and
        /// EndChange.
        /// </summary>
        PropertyDescriptor _pd;
        /// <summary>
        /// Design host wrapper; null for an inherited read-only component, when CreateFor returns
        /// null, and after Dispose, which is why nearly every handler checks it first.
        /// </summary>
        GaugeDesignHost _sh;
        DesignerVerb _launchEditorVerb;
        Adorner _adorner;
        /// <summary>
        /// Replacement commands created together by AssignGaugeCommands on first use; a non-null
        /// _newDeleteCommand means the whole set exists.
        /// </summary>
        PasteMenuCommand _newPasteCommand;
        /// <summary>
        /// Paste replacement used while only the container is selected; created on first use by
        /// AssignGaugePaste.
        /// </summary>
        PanelPasteCommand _newPanelPasteCommand;
        MenuCommand _newDeleteCommand;
        MenuCommand _newCopyCommand;
        MenuCommand _newCutCommand;
        MenuCommand _newKeyCancelCommand;
        BringToFrontCommand _newBringToFrontCommand;
        SendToBackCommand _newSendToBackCommand;

		/// <summary>
		/// Static, so the flag is shared by every instance of this designer; DeleteSelectedItems
		/// sets it while moving the selection to the container so the handler does not clear the
		/// host's Items list before the gauges are destroyed.
		/// </summary>
		static bool _ignoreSelectionChanges;
		
		/// <summary>
		/// Container events are hooked before base.Initialize; for an inherited read-only component
		/// the method stops after the base call, so _sh stays null and no glyphs, extra verbs or
		/// command swapping are installed.
		/// </summary>
		public override void Initialize(IComponent component)
		{
            _container = (CynoLio)component;
			_container.LaunchEditor += new EventHandler(LaunchEditor);
			_container.HotElementChanged += new EventHandler(CynoLio_HotElementChanged);
			_container.StatusSuppressed += new EventHandler(CynoLio_StatusSuppressed);
			
			// Let base class finish its thang.
			base.Initialize(component);

			// do not allow re-entry by showing message boxes, etc. on readonly components
			if (this.InheritanceAttribute == InheritanceAttribute.InheritedReadOnly) return;
			
			// install adornments and glyphs and gui enhacements
			_sh = GaugeDesignHost.CreateFor(_container, this);
			// CreateFor may return null; then no adorner, no selection hook and none of the
			// editing verbs are added.
			if (_sh != null)
			{
                _adorner = new Adorner();
                _sh.BehaviorService.Adorners.Add(_adorner);

				// The three glyphs share one adorner, which the selection handler invalidates to
				// repaint them together.
				_adorner.Glyphs.Add(new SelectionGlyph(_sh));
				_adorner.Glyphs.Add(new HotElementGlyph(_sh));
				_adorner.Glyphs.Add(new GaugeStatusGlyph(_sh));

				// wire-up selection changed event
				_sh.SelectionService.SelectionChanged += new EventHandler(SelectionService_SelectionChanged);

				// add items to verb collection
				_launchEditorVerb = new DesignerVerb(DesignStrings.Action.LaunchItemEditor, new EventHandler(LaunchEditor));
				Verbs.Add(_launchEditorVerb);
				// The item editor verb starts disabled; CynoLio_HotElementChanged enables it
				// whenever the container reports a hot element.
				_launchEditorVerb.Enabled = false;
                Verbs.Add(new DesignerVerb(Act.AddNewGauge, new EventHandler(AddNewGauge)));
                Verbs.Add(new DesignerVerb(Act.EditFaceShapes, new EventHandler(EditFaceShapes)));
                Verbs.Add(new DesignerVerb(Act.EditCoverShapes, new EventHandler(EditCoverShapes)));
                Verbs.Add(new DesignerVerb(Act.EditGauges, new EventHandler(EditGauges)));
				Verbs.Add(new DesignerVerb(Act.LoadFromTemplate, new EventHandler(LoadXml)));
				Verbs.Add(new DesignerVerb(Act.SaveToXml, new EventHandler(SaveXml)));
				Verbs.Add(new DesignerVerb(Act.LoadAppearance, new EventHandler(LoadView)));
				Verbs.Add(new DesignerVerb(Act.SaveAppearance, new EventHandler(SaveView)));
				Verbs.Add( new DesignerVerb(Act.ClearAndReset, new EventHandler(ClearAndReset)) );
				Verbs.Add( new DesignerVerb(Act.AboutCynoLio, new EventHandler(ShowAboutBox)) );
			}
		}

		private void CynoLio_HotElementChanged(object sender, EventArgs e)
		{
			if (_launchEditorVerb != null)
				_launchEditorVerb.Enabled = _container.HotElement != null;
		}

		/// <summary>
		/// When the container raises StatusSuppressed, the host's status text is cleared.
		/// </summary>
		private void CynoLio_StatusSuppressed(object sender, EventArgs e)
		{
			if (_sh != null)
				_sh.SetStatusText(null);
		}
		
		/// <summary>
		/// Runs once when a new container is created on the design surface; the gauge returned by
		/// NewGaugeForm becomes the first entry of Gauges, and a null result adds nothing.
		/// </summary>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			// Let the base type finish its thing.
			base.InitializeNewComponent(defaultValues);

			// add custom gauge instance to container
			CynoLioBase gauge = NewGaugeForm.CreateGauge((IDesignerHost)GetService(typeof(IDesignerHost)));
			if (gauge != null)
			{
				_container.Gauges.Add(gauge);
			}
		}
		
		// Internal clean-up routine, called on dispose.
		protected override void Dispose(bool disposing)
		{
			// Clean-up runs only on an explicit dispose with a live host; commands are restored
			// before the fields are cleared, because the Revoke methods find the installed
			// commands by comparing them against these fields.
			if (disposing && _sh != null)
			{
				// Only revokes the commands if they are currently installed.
                if (_sh.HasDesignServices)
				{
					// RevokeGaugeCommands reads every replacement field, so it is called only when
					// the lazily created set exists.
					if (_newDeleteCommand != null)
                        RevokeGaugeCommands();

                    RevokeGaugePaste();
					_newPasteCommand = null;
                    _newPanelPasteCommand = null;
                    _newDeleteCommand = null;
					_newCopyCommand = null;
					_newCutCommand = null;
					_newKeyCancelCommand = null;
					_newBringToFrontCommand = null;
					_newSendToBackCommand = null;
				}

				// release resources
                _sh.BehaviorService.Adorners.Remove(_adorner);
				// A new delegate for the same target and method compares equal, so this removes
				// the handler added in Initialize.
				_sh.SelectionService.SelectionChanged -= new EventHandler(SelectionService_SelectionChanged);
				_sh = null;
				_pd = null;
			}
			
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Reports only gauges that have a Site, so only components the host knows travel with the
		/// container; when none are sited the base result is returned instead.
		/// </summary>
		public override ICollection AssociatedComponents
		{
			get
			{
				ArrayList comps = null;
                foreach (CynoLioBase gauge in _container.Gauges)
				{
					if (gauge.Site != null)
					{
						if (comps == null)
							comps = new ArrayList();
						comps.Add(gauge);
					}
				}
				return (comps == null) ? base.AssociatedComponents : comps;
			}
		}
		
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Built fresh on each request, with the container's own list placed ahead of the
				// base class lists.
				DesignerActionListCollection list = new DesignerActionListCollection();
                list.Add(new CynoLioContainerActionList(this));
				list.AddRange(base.ActionLists);
				return list;
			}
		}
		
		// Called when the user double-clicks on this control or one
		// of its children.
		public override void DoDefaultAction()
		{
			// handle specialized default action if container is clicked
            if (_container.HotElement == (object)_container)
				LaunchEditor(this, EventArgs.Empty);
		}

		// invokes item editor
        void LaunchEditor(object sender, EventArgs e)
		{
			// The element the container currently reports as hot, which may be the container
			// itself or one of its items; with no hot element or no host nothing happens.
			object o = _container.HotElement;
			if (_sh != null && o != null)
			{
				_sh.HideDesignerUI();
				// Editing is refused with a message while the host is in runtime mode.
				if (_sh.IsRuntimeMode())
				{
					MessageBox.Show(DesignStrings.Misc.FrozenWhileRunning, DesignStrings.Misc.GaugeItemEditor);
					return;
				}

				// refresh before we launch a dialog incase animation is current
				Application.DoEvents();
				// Status is suppressed while the dialog is up and restored in finally even if the
				// editor throws.
				SuppressStatus(true);
				try
				{
                    C1.Shared.Design.CynoLio.GaugeItemEditor dialog = new C1.Shared.Design.CynoLio.GaugeItemEditor();
                    // A Control uses the host's display name; any other item uses its ToString,
                    // and the text also names the transaction.
                    string text = o is Control ? _sh.GetDisplayName() : o.ToString();
                    dialog.AssignItem(o, text, _sh.ComponentChangeService, this);

					DesignerTransaction trans = null;
					try
					{
						// Every change made in the dialog is grouped into one transaction named
						// after the item, so it can be undone in a single step.
						trans = _sh.DesignerHost.CreateTransaction(String.Format(DesignStrings.Misc.ModifyX, text));
						dialog.ShowDialog();

						// Commit or cancel changes.
						if (dialog.HasChanges)
							trans.Commit();
						else
							trans.Cancel();
                        // Clearing trans after Commit or Cancel keeps the catch block from
                        // canceling a transaction that has already finished.
                        trans = null;
					}
					catch (Exception ce)
					{
						if (trans != null)
							trans.Cancel();
						DisplayError(ce);
					}
					// The dialog is disposed after both the normal and the error path.
					dialog.Dispose();
				}
				finally
				{
					SuppressStatus(false);
				}
			}
		}

		/// <summary>
		/// Adds one gauge chosen in NewGaugeForm, inside a BeginChange and EndChange pair on the
		/// Gauges property; a refused change disposes the gauge that was never added.
		/// </summary>
		internal void AddNewGauge(object sender, EventArgs e)
		{
			if (_sh != null)
			{
				_sh.HideDesignerUI();
				if (_sh.IsRuntimeMode())
				{
					MessageBox.Show(DesignStrings.Misc.FrozenWhileRunning, DesignStrings.Action.AddNewGauge);
					return;
				}

				// Without a Gauges property there is nothing to add to, so the method stops before
				// any dialog is shown.
				PropertyDescriptor ar_pd = TypeDescriptor.GetProperties(_container).Find("Gauges", false);
				if (ar_pd == null) return;

				SuppressStatus(true);
				try
				{
                    CynoLioBase gauge = NewGaugeForm.CreateGauge(_sh.DesignerHost);
                    if (gauge != null)
					{
						if (_sh.BeginChange(ar_pd))
						{
							_container.Gauges.Add(gauge);
							_sh.EndChange(ar_pd);
							// Replacing the selection with the new gauge runs
							// SelectionService_SelectionChanged, which fills Items and installs
							// the gauge commands.
							_sh.SelectionService.SetSelectedComponents( new IComponent[] { gauge }, SelectionTypes.Replace );
						}
						else
							gauge.Dispose();
					}
				}
				finally
				{
					SuppressStatus(false);
				}
			}
		}

        // invokes FaceShape Collection editor
        internal void EditFaceShapes(object sender, EventArgs e)
        {
            if (_sh != null)
            {
                _sh.HideDesignerUI();
                SuppressStatus(true);
                try
                {
                    // _pd must be set before the editor opens, because the editor gets this
                    // designer as its context and reads the descriptor and calls
                    // OnComponentChanging and OnComponentChanged through it.
                    _pd = TypeDescriptor.GetProperties(_container).Find("FaceShapes", false);
                    if (_pd != null)
                    {
                        CollectionEditor ce = _pd.GetEditor(typeof(UITypeEditor)) as CollectionEditor;
                        // Passing this as the provider means the editor obtains
                        // IWindowsFormsEditorService from this designer and shows its form through
                        // the ShowDialog implementation below.
                        ce.EditValue(this, this, _container.FaceShapes);
                    }
                }
                finally
                {
                    SuppressStatus(false);
                }
            }
        }

        // invokes CoverShape Collection editor
        internal void EditCoverShapes(object sender, EventArgs e)
        {
            if (_sh != null)
            {
                _sh.HideDesignerUI();
                SuppressStatus(true);
                try
                {
                    // Same flow as EditFaceShapes, aimed at the CoverShapes collection.
                    _pd = TypeDescriptor.GetProperties(_container).Find("CoverShapes", false);
                    if (_pd != null)
                    {
                        CollectionEditor ce = _pd.GetEditor(typeof(UITypeEditor)) as CollectionEditor;
                        ce.EditValue(this, this, _container.CoverShapes);
                    }
                }
                finally
                {
                    SuppressStatus(false);
                }
            }
        }

        // invokes Gauge Collection editor
        internal void EditGauges(object sender, EventArgs e)
        {
            if (_sh != null)
            {
                _sh.HideDesignerUI();
                SuppressStatus(true);
                try
                {
                    // Same flow as EditFaceShapes, aimed at the Gauges collection.
                    _pd = TypeDescriptor.GetProperties(_container).Find("Gauges", false);
                    if (_pd != null)
                    {
                        CollectionEditor ce = _pd.GetEditor(typeof(UITypeEditor)) as CollectionEditor;
                        ce.EditValue(this, this, _container.Gauges);
                    }
                }
                finally
                {
                    SuppressStatus(false);
                }
            }
        }

        /// <summary>
        /// Replaces the container's definition with a template chosen in LoadTemplateForm; a null
        /// document means nothing was chosen and nothing changes.
        /// </summary>
        internal void LoadXml(object sender, EventArgs e)
		{
			if (_sh != null)
			{
				_sh.HideDesignerUI();
				if (_sh.IsRuntimeMode())
				{
					MessageBox.Show(DesignStrings.Misc.FrozenWhileRunning, DesignStrings.Misc.LoadContainer);
					return;
				}
				
				SuppressStatus(true);
				try
				{
					XmlDocument doc = LoadTemplateForm.Execute(GaugeKind.Container, "CynoLio");
					if (doc != null)
					{
						// The transaction is opened before BeginChange so that a refused change
						// can cancel it; the order is transaction, BeginChange, Load, EndChange,
						// Commit.
						DesignerTransaction trans = _sh.DesignerHost.CreateTransaction(String.Format(DesignStrings.Misc.LoadFromXml, _container.Name));
						if (!_sh.BeginChange(null))
						{
							if (trans != null)
								trans.Cancel();
							return;
						}
							
						try
						{
							_container.Load(doc);
							_sh.EndChange(null);
							if (trans != null) trans.Commit();
						}
						catch (Exception exc)
						{
							// On a load failure the transaction is canceled and EndChange is never
							// called for this change.
							if (trans != null) trans.Cancel();
							DisplayError(exc);
						}
					}
				}
				finally
				{
					SuppressStatus(false);
				}
			}
		}

		/// <summary>
		/// Writes the whole container to the chosen file; there is no runtime check and no
		/// transaction because the design itself does not change.
		/// </summary>
		internal void SaveXml(object sender, EventArgs e)
		{
			if (_sh != null)
			{
				_sh.HideDesignerUI();
				SuppressStatus(true);
				try
				{
					using (SaveFileDialog dlg = new SaveFileDialog())
					{
						dlg.DefaultExt = ".xml";
						dlg.FileName = _container.Name;
						dlg.Filter = DesignStrings.Misc.XmlFilePattern;
						dlg.Title = DesignStrings.Misc.SaveContainer;
						
						if (dlg.ShowDialog() == DialogResult.OK)
							_container.Save( dlg.FileName );
					}
				}
				finally
				{
					SuppressStatus(false);
				}
			}
		}

		/// <summary>
		/// Same transaction pattern as LoadXml, but the appearance is read from a file picked in an
		/// OpenFileDialog.
		/// </summary>
		internal void LoadView(object sender, EventArgs e)
		{
			if (_sh != null)
			{
				_sh.HideDesignerUI();
				string title = string.Format(DesignStrings.Misc.LoadViewFromXml, _container.Name);
				if (_sh.IsRuntimeMode())
				{
					MessageBox.Show(DesignStrings.Misc.FrozenWhileRunning, title);
					return;
				}
				
				SuppressStatus(true);
				try
				{
					using (OpenFileDialog dlg = new OpenFileDialog())
					{
						dlg.DefaultExt = ".xml";
						dlg.Filter = DesignStrings.Misc.XmlFilePattern;
						dlg.Title = title;
					
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							// The transaction is opened only after a file is chosen, so canceling
							// the dialog leaves no transaction behind.
							DesignerTransaction trans = _sh.DesignerHost.CreateTransaction( title );
							if ( !_sh.BeginChange(null) )
							{
								if (trans != null)
									trans.Cancel();
								return;
							}
							
							try
							{
								_container.LoadView( dlg.FileName );
								_sh.EndChange(null);
								if (trans != null) trans.Commit();
							}
							catch ( Exception ex )
							{
								if (trans != null) trans.Cancel();
								DisplayError( ex );
							}
						}
					}
				}
				finally
				{
					SuppressStatus(false);
				}
			}
		}

		/// <summary>
		/// Saves only the appearance; the proposed name adds ".View" to the container name, so a
		/// container named cynoLio1 proposes cynoLio1.View.
		/// </summary>
		internal void SaveView(object sender, EventArgs e)
		{
			if (_sh != null)
			{
				_sh.HideDesignerUI();
				SuppressStatus(true);
				try
				{
					using (SaveFileDialog dlg = new SaveFileDialog())
					{
						dlg.DefaultExt = ".xml";
						dlg.FileName = _container.Name + ".View";
						dlg.Filter = DesignStrings.Misc.XmlFilePattern;
						dlg.Title = String.Format(DesignStrings.Misc.SaveViewToXml, _container.Name);
						
						if (dlg.ShowDialog() == DialogResult.OK)
							_container.SaveView( dlg.FileName );
					}
				}
				finally
				{
					SuppressStatus(false);
				}
			}
		}

        /// <summary>
        /// Resets the container inside a transaction after asking for confirmation; only Yes
        /// proceeds, and No and Cancel both leave it untouched.
        /// </summary>
        internal void ClearAndReset(object sender, EventArgs e)
		{
			if (_sh != null)
			{
				_sh.HideDesignerUI();
				string title = String.Format(DesignStrings.Misc.ResettingX, _container.Name);
				if (_sh.IsRuntimeMode())
				{
					MessageBox.Show(DesignStrings.Misc.FrozenWhileRunning, title);
					return;
				}
				
				SuppressStatus(true);
				try
				{
					if (MessageBox.Show(string.Format(DesignStrings.Misc.ResetConfirmation, _container.Name),
						title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)
						 == DialogResult.Yes)
					{
						DesignerTransaction trans = _sh.DesignerHost.CreateTransaction(title);
						if (!_sh.BeginChange(null))
						{
							if (trans != null)
								trans.Cancel();
							return;
						}
							
						try
						{
							_container.Reset();
							_sh.EndChange(null);
							if (trans != null) trans.Commit();
						}
						catch (Exception exc)
						{
							if (trans != null) trans.Cancel();
							DisplayError(exc);
						}
					}
				}
				finally
				{
					SuppressStatus(false);
				}
			}
		}

		/// <summary>
		/// Works even without a host; only hiding the designer UI needs _sh.
		/// </summary>
		internal void ShowAboutBox(object sender, EventArgs e)
		{
			if (_sh != null)
				_sh.HideDesignerUI();
			SuppressStatus(true);
			try
			{
			    _container.ShowAboutBox();
			}
			finally
			{
				SuppressStatus(false);
			}
		}
		
		/// <summary>
		/// Every dialog-showing handler sets this to true before its dialog and false in a finally
		/// block.
		/// </summary>
		private void SuppressStatus(bool suppress)
		{
			_container.SuppressStatus = suppress;
		}
		
		/// <summary>
		/// Rebuilds the host's view of the selection and swaps menu commands to match it; skipped
		/// while DeleteSelectedItems has the flag set.
		/// </summary>
		private void SelectionService_SelectionChanged(object sender, EventArgs e)
		{
			if (_sh == null || _ignoreSelectionChanges)
				return;
			_sh.HideDesignerUI();

			// Items is the host's own list, shared with the glyphs, the menu commands and the
			// delete and copy handlers, so it is rebuilt in place rather than replaced.
			List<CynoLioBase> ar_sel = _sh.Items;
			ar_sel.Clear();
			
			ICollection items = _sh.SelectionService.GetSelectedComponents();
            _sh.IsEditing = false;
            // Selecting this container sets IsEditing; gauges are kept only when their Owner is
            // this container, so gauges of other containers are ignored.
            foreach (IComponent component in items)
			{
                if (component is CynoLio)
				{
                    if (component == _container)
                        _sh.IsEditing = true;
				}
                else
                {
                    CynoLioBase gauge = component as CynoLioBase;
                    if (gauge != null && gauge.Owner == (object)_container)
                        ar_sel.Add(gauge);
                }
			}

			// repaint adorner glyphs
			_adorner.Invalidate();

			// if gauges and other components selected, select gauge components!
            if (ar_sel.Count > 0 && ar_sel.Count != items.Count)
			{
                // Mixed selection: with two gauges and a button selected, both gauges are removed
                // from the selection, leaving only the button, and this pass returns without
                // swapping commands.
                IComponent[] components = new IComponent[ar_sel.Count];
                for (int i = 0; i < ar_sel.Count; i++)
                    components[i] = ar_sel[i];
                _sh.SelectionService.SetSelectedComponents(components, SelectionTypes.Remove);
				return;
			}
            // swap in or restore the menu commands depending on the selection.
			if (_sh.HasDesignServices)
			{
                // Delete mode needs every selected component to be one of this container's gauges,
                // paste mode needs the container alone; with the container and a button selected
                // both are false and the standard commands are restored.
                bool fEnableDelete = (ar_sel.Count > 0) && (ar_sel.Count == items.Count);
			    bool fEnablePaste = (_sh.IsEditing && items.Count == 1);
                // Both the gauge command set and the panel paste occupy the Paste slot, so both
                // revokes run before either assign, letting each assign find the restored standard
                // command in that slot.
                if ( !fEnableDelete && _newDeleteCommand != null )
                    RevokeGaugeCommands();

                if ( !fEnablePaste )
                    RevokeGaugePaste();

                if ( fEnableDelete )
                    AssignGaugeCommands();

                if ( fEnablePaste )
                    AssignGaugePaste();
			}
		}

        /// <summary>
        /// Creates the replacement set once, then for each slot removes the installed command
        /// unless it is already ours or missing, saves it under StdRef and installs the
        /// replacement.
        /// </summary>
        private void AssignGaugeCommands()
		{
            if (_newDeleteCommand == null)
            {
                _newPasteCommand = new PasteMenuCommand( _sh, new EventHandler(PasteItems) );
                _newPasteCommand.Properties[OwnerRef] = this;

                _newDeleteCommand = new MenuCommand( new EventHandler(DeleteSelectedItems), StandardCommands.Delete );
                _newDeleteCommand.Properties[OwnerRef] = this;

                _newCopyCommand = new MenuCommand( new EventHandler(CopySelectedItems), StandardCommands.Copy );
                _newCopyCommand.Properties[OwnerRef] = this;

                _newCutCommand = new MenuCommand( new EventHandler(CutSelectedItems), StandardCommands.Cut );
                _newCutCommand.Properties[OwnerRef] = this;

                _newKeyCancelCommand = new MenuCommand( new EventHandler(KeyCancelPressed), MenuCommands.KeyCancel );
                _newKeyCancelCommand.Properties[OwnerRef] = this;

                _newBringToFrontCommand = new BringToFrontCommand( _sh, new EventHandler(BringSelectionToFront) ); 
                _newBringToFrontCommand.Properties[OwnerRef] = this;

                _newSendToBackCommand = new SendToBackCommand( _sh, new EventHandler(SendSelectionToBack) );
                _newSendToBackCommand.Properties[OwnerRef] = this;
            }
						
			IMenuCommandService mcs = _sh.MenuCommandService;
			MenuCommand cmd;

			cmd = mcs.FindCommand(StandardCommands.Paste);
            if (cmd != _newPasteCommand && cmd != null )
            {
                mcs.RemoveCommand(cmd);
                // A displaced command carrying OwnerRef is itself a replacement, so its saved
                // StdRef is kept instead; StdRef thus points to the command a restore should bring
                // back rather than to another replacement.
                _newPasteCommand.Properties[StdRef] = cmd.Properties.Contains(OwnerRef) ? (MenuCommand)cmd.Properties[StdRef] : cmd;
                mcs.AddCommand(_newPasteCommand);
            }

			cmd = mcs.FindCommand(StandardCommands.Delete);
            if (cmd != _newDeleteCommand && cmd != null )
            {
                mcs.RemoveCommand(cmd);
                _newDeleteCommand.Properties[StdRef] = cmd.Properties.Contains(OwnerRef) ? (MenuCommand)cmd.Properties[StdRef] : cmd;
                mcs.AddCommand(_newDeleteCommand);
            }

            cmd = mcs.FindCommand(StandardCommands.Copy);
            if (cmd != _newCopyCommand && cmd != null )
            {
                mcs.RemoveCommand(cmd);
                _newCopyCommand.Properties[StdRef] = cmd.Properties.Contains(OwnerRef) ? (MenuCommand)cmd.Properties[StdRef] : cmd;
                mcs.AddCommand(_newCopyCommand);
            }

            cmd = mcs.FindCommand(StandardCommands.Cut);
            if (cmd != _newCutCommand && cmd != null )
            {
                mcs.RemoveCommand(cmd);
                _newCutCommand.Properties[StdRef] = cmd.Properties.Contains(OwnerRef) ? (MenuCommand)cmd.Properties[StdRef] : cmd;
                mcs.AddCommand(_newCutCommand);
            }

            cmd = mcs.FindCommand(MenuCommands.KeyCancel);
            if (cmd != _newKeyCancelCommand && cmd != null )
            {
                mcs.RemoveCommand(cmd);
                _newKeyCancelCommand.Properties[StdRef] = cmd.Properties.Contains(OwnerRef) ? (MenuCommand)cmd.Properties[StdRef] : cmd;
                mcs.AddCommand(_newKeyCancelCommand);
            }

            cmd = mcs.FindCommand(StandardCommands.BringToFront);
            if (cmd != _newBringToFrontCommand && cmd != null )
            {
                mcs.RemoveCommand(cmd);
                _newBringToFrontCommand.Properties[StdRef] = cmd.Properties.Contains(OwnerRef) ? (MenuCommand)cmd.Properties[StdRef] : cmd;
                mcs.AddCommand(_newBringToFrontCommand);
            }

            cmd = mcs.FindCommand(StandardCommands.SendToBack);
            if (cmd != _newSendToBackCommand && cmd != null )
            {
                mcs.RemoveCommand(cmd);
                _newSendToBackCommand.Properties[StdRef] = cmd.Properties.Contains(OwnerRef) ? (MenuCommand)cmd.Properties[StdRef] : cmd;
                mcs.AddCommand(_newSendToBackCommand);
            }
		}

		/// <summary>
		/// Restores a slot only while it still holds this designer's replacement; slots taken over
		/// by another command are left alone.
		/// </summary>
		private void RevokeGaugeCommands()
		{
			// Revoke per-menu-command-type events.
			IMenuCommandService mcs = _sh.MenuCommandService;
			MenuCommand cmd;

			cmd = mcs.FindCommand(StandardCommands.Paste);
            if (cmd == _newPasteCommand)
			{
				mcs.RemoveCommand(cmd);
				mcs.AddCommand((MenuCommand)cmd.Properties[StdRef]);
			}

			cmd = mcs.FindCommand(StandardCommands.Delete);
            if (cmd == _newDeleteCommand)
			{
				mcs.RemoveCommand(cmd);
				mcs.AddCommand((MenuCommand)cmd.Properties[StdRef]);
			}

            cmd = mcs.FindCommand(StandardCommands.Copy);
            if (cmd == _newCopyCommand)
			{
				mcs.RemoveCommand(cmd);
				mcs.AddCommand((MenuCommand)cmd.Properties[StdRef]);
			}

            cmd = mcs.FindCommand(StandardCommands.Cut);
            if (cmd == _newCutCommand)
			{
				mcs.RemoveCommand(cmd);
				mcs.AddCommand((MenuCommand)cmd.Properties[StdRef]);
			}
			cmd = mcs.FindCommand(MenuCommands.KeyCancel);
            if (cmd == _newKeyCancelCommand)
			{
				mcs.RemoveCommand(cmd);
				mcs.AddCommand((MenuCommand)cmd.Properties[StdRef]);
			}
			cmd = mcs.FindCommand(StandardCommands.BringToFront);
            if (cmd == _newBringToFrontCommand)
			{
				mcs.RemoveCommand(cmd);
				mcs.AddCommand((MenuCommand)cmd.Properties[StdRef]);
			}
			cmd = mcs.FindCommand(StandardCommands.SendToBack);
            if (cmd == _newSendToBackCommand)
			{
				mcs.RemoveCommand(cmd);
				mcs.AddCommand((MenuCommand)cmd.Properties[StdRef]);
			} 
		}

		/// <summary>
		/// Installs the container paste in the Paste slot using the same unwrapping of earlier
		/// replacements as AssignGaugeCommands.
		/// </summary>
		private void AssignGaugePaste()
		{
			if (_newPanelPasteCommand == null)
			{
				_newPanelPasteCommand = new PanelPasteCommand(_sh, new EventHandler(PasteItems));
				_newPanelPasteCommand.Properties[OwnerRef] = this;
			}
						
			IMenuCommandService mcs = _sh.MenuCommandService;
			MenuCommand cmd = mcs.FindCommand(StandardCommands.Paste);
            if (cmd != _newPanelPasteCommand && cmd != null)
			{
				mcs.RemoveCommand(cmd);
				cmd = cmd.Properties.Contains(OwnerRef) ? (MenuCommand)cmd.Properties[StdRef] : cmd;
				_newPanelPasteCommand.Properties[StdRef] = cmd;

				// The displaced paste is also kept as ControlPasteCommand so PasteItems can hand
				// standard component data to it.
				_newPanelPasteCommand.ControlPasteCommand = cmd;
				mcs.AddCommand(_newPanelPasteCommand);
			}
		}
	
		/// <summary>
		/// Does nothing if the container paste was never created; when it is installed, the saved
		/// command is put back and the forwarding reference is cleared.
		/// </summary>
		private void RevokeGaugePaste()
		{
	        if (_newPanelPasteCommand != null)
			{
				// Revoke per-menu-command-type events.
				IMenuCommandService mcs = _sh.MenuCommandService;
				MenuCommand cmd = mcs.FindCommand(StandardCommands.Paste);
                if (cmd == _newPanelPasteCommand)
				{
					mcs.RemoveCommand(cmd);
					mcs.AddCommand((MenuCommand)cmd.Properties[StdRef]);
					_newPanelPasteCommand.ControlPasteCommand = null;
				}
			}
		}
		
		// insert Gauge from clipboard
		private void PasteItems(object sender, EventArgs e)
		{
			// Handler for both paste commands; gauges are pasted only from data in the private
			// format.
			object data = null;
			IDataObject iDataObject3 = Clipboard.GetDataObject();
			if (iDataObject3 != null)
			{
				// look for visual studio component data
				if (iDataObject3.GetDataPresent(VisualStudio_ClipboardFormat, false))
				{
					// Data in the component format goes to the displaced paste command, and only
					// when invoked through the container paste; from the gauge paste such data is
					// ignored.
					PanelPasteCommand panelPasteCommand = sender as PanelPasteCommand;
					if (panelPasteCommand != null)
						panelPasteCommand.ControlPasteCommand.Invoke();
					return;
				}
				
				data = iDataObject3.GetData(Gauges_ClipboardFormat, false);
			}

			PropertyDescriptor ar_pd = TypeDescriptor.GetProperties(_container).Find( "Gauges", false );
			// Anything other than a byte array in the private format, or a container without a
			// Gauges property, ends the paste here.
			if (!(data is byte[]) || ar_pd == null) return;
			
			DesignerTransaction trans = null;
			try
			{
				// CheckoutException.Canceled means the checkout was declined, so the paste ends
				// quietly; other checkout failures propagate to the caller.
				trans = _sh.DesignerHost.CreateTransaction("Paste Gauge(s)");
			}
			catch(CheckoutException checkoutException)
			{
				if (checkoutException != CheckoutException.Canceled) throw checkoutException;
				return;
			}
			
			ArrayList list = null;
			bool bChanging = false, bCommitted = false;
			try
			{
				MemoryStream m = new MemoryStream((byte[])data);
				BinaryFormatter b = new BinaryFormatter();
				m.Seek(0, SeekOrigin.Begin);

				// Restore the serialized components from the clipboard data.
				object serializableMembers = b.Deserialize(m);
				
				// The deserialized collection has the layout built by PrependGaugeCount: a count
				// first, then the gauges.
				ICollection components = _sh.SerializationService.Deserialize(serializableMembers);
                // parse serialized gauges
				int count = 0;
				if (components.Count > 0)
				{
					foreach (object component in components)
					{
						// The first int found sets count and the list capacity; gauges beyond that
						// count are not added to the list, though their event bindings are still
						// cleared.
						if (list == null && component is int)
						{
							count = (int)component;
							list = new ArrayList(count);
						}
                        else if (component is CynoLioBase)
						{
                            CynoLioBase gauge = (CynoLioBase)component;
							if (list != null && list.Count < count)
								list.Add(gauge);

							// Event properties holding a string, the handler name bound by the
							// event binding service, are set to null, so pasted gauges arrive with
							// no handlers bound.
							EventDescriptorCollection ar_events = TypeDescriptor.GetEvents(gauge);
							foreach (PropertyDescriptor ar_pd1 in _sh.EventBindingService.GetEventProperties(ar_events))
							{
								if (ar_pd1 != null && !ar_pd1.IsReadOnly && ar_pd1.GetValue(gauge) is string)
									ar_pd1.SetValue(gauge, null);
							}
						}
					}
				}
				
				// if gauge collection was serialized paste to container.
				if (list != null && count > 0 && list.Count == count)
				{
					// notify host form that component is changing
					_sh.ComponentChangeService.OnComponentChanging( _container, ar_pd );
					// bChanging records that OnComponentChanging was raised and BeginUpdate
					// called, so the finally block raises the matching OnComponentChanged and
					// EndUpdate.
					bChanging = true;
					_container.BeginUpdate();
					GaugeCollection ar_list = _container.Gauges;
					// Gauges are appended in their serialized order after any existing gauges.
					for (int i = 0; i < count; ++i)
						ar_list.Add((CynoLioBase)list[i]);
				}
			}
			catch (Exception ex)
			{
				// Canceling here makes trans.Canceled true, so finally neither raises the changed
				// notification nor commits.
				trans.Cancel();
				DisplayError(ex);
			}
			finally
			{
				// When the data held no complete gauge list, the empty transaction is still
				// committed and the selection stays as it was.
				if ( !trans.Canceled )
				{
					if ( bChanging )
					{
						_sh.ComponentChangeService.OnComponentChanged( _container, ar_pd, null, null );
						_container.EndUpdate();
						bCommitted = true;
					}
					trans.Commit();
				}
			}
			
			// if paste transaction succeeded change selection to gauges added.
			if ( bCommitted )
				_sh.SelectionService.SetSelectedComponents( list, SelectionTypes.Replace );
		}
		
		// removes selected gauges
		private void DeleteSelectedItems(object sender, EventArgs e)
		{
			// Removes every gauge in Items; nothing happens in runtime mode, with an empty
			// selection or without a Gauges property.
			PropertyDescriptor ar_pd = TypeDescriptor.GetProperties(_container).Find("Gauges", false);
			if (!_sh.IsRuntimeMode() && _sh.Items.Count > 0 && ar_pd != null)
			{
				_ignoreSelectionChanges = true;
				// The container is selected first so the destroyed gauges are no longer selected;
				// the flag keeps the handler from clearing Items, which the loop below still
				// needs.
				_sh.SelectionService.SetSelectedComponents(new IComponent[] { _container }, SelectionTypes.Replace);
				_ignoreSelectionChanges = false;

				DesignerTransaction trans = null;
				try
				{
					// The transaction name carries the gauge count, for example 3 for three
					// selected gauges.
					trans = _sh.DesignerHost.CreateTransaction( String.Format(DesignStrings.Misc.DeleteXGauges, _sh.Items.Count) );
				}
				catch (CheckoutException checkoutException)
				{
					if (checkoutException != CheckoutException.Canceled) throw checkoutException;
					return;
				}
				
				// A refused change cancels the open transaction and no gauge is removed.
				if (!_sh.BeginChange(ar_pd))
				{
					trans.Cancel();
					return;
				}
				
				try
				{
                    _container.BeginUpdate();
                    foreach (CynoLioBase gauge in _sh.Items)
					{
						// Each gauge is destroyed through the designer host while the transaction
						// is open and the container is in an update block.
						_sh.DesignerHost.DestroyComponent( gauge );
					}
                    _container.EndUpdate();
					_sh.ComponentChangeService.OnComponentChanged( _container, ar_pd, null, null );
					trans.Commit();
					// trans is cleared after Commit so finally cancels only when destruction threw
					// part way.
					trans = null;
				}
				finally
				{
					if ( trans != null )
						trans.Cancel();
				}
				// The earlier selection change was ignored, so the handler runs here by hand to
				// rebuild Items and put the standard commands back for the container selection.
				SelectionService_SelectionChanged(this, EventArgs.Empty);
			}
		}

        // Helper function that turns a list of Gauges into
		// a collection prepended with how many items it contains
		private ICollection PrependGaugeCount(List<CynoLioBase> list)
		{
			// Two selected gauges give [2, g1, g2]; PasteItems reads the leading 2 to know how
			// many gauges to take. Slot 0 holds the Items count, which equals the list length
			// because the only caller passes Items itself.
			int count = list.Count;
			object[] components = new object[ count + 1 ];
			components[0] = _sh.Items.Count;
			for ( int i = 0; i < count; i++ )
				components[i+1] = list[i];
			return components;
		}

		// copy selection gauges to buffer
		private void CopySelectedItems(object sender, EventArgs e)
		{
			// collect selected gauges with their count
			ICollection components = PrependGaugeCount(_sh.Items);			
			
			// save it out
			object iDataObject = _sh.SerializationService.Serialize(components);
			// The designer serialization service's result is binary-formatted into bytes and
			// placed on the clipboard under the private format, replacing earlier contents.
			MemoryStream m = new MemoryStream();
			BinaryFormatter b = new BinaryFormatter();

			b.Serialize(m, iDataObject);
			m.Seek(0, SeekOrigin.Begin);
			byte[] buffer = m.GetBuffer();
			Clipboard.SetDataObject(new DataObject(Gauges_ClipboardFormat, buffer));
		}

		// cut selection gauges to buffer
		private void CutSelectedItems(object sender, EventArgs e)
		{
			// Cut is copy followed by delete and is skipped in runtime mode.
			if (!_sh.IsRuntimeMode())
			{
				CopySelectedItems(sender, e);
				DeleteSelectedItems(sender, e);
			}
		}

		// escape key selects the control
		private void KeyCancelPressed(object sender, EventArgs e)
		{
			// Escape selects the container, and the selection handler then restores the standard
			// commands and installs the container paste.
			_sh.SelectionService.SetSelectedComponents( new IComponent[] { _container }, SelectionTypes.Replace );
		}

		// move gauge to end of array (topmost)
		private void BringSelectionToFront(object sender, EventArgs e)
		{
			// With three gauges and the selected one at index 0, it moves to index 2; a gauge
			// already last, or more than one selected, changes nothing.
			if (_sh.Items.Count == 1)
			{
				GaugeCollection ar_list = _container.Gauges;
				int index = ar_list.IndexOf(_sh.Items[0]);
				PropertyDescriptor ar_pd = TypeDescriptor.GetProperties(_container).Find("Gauges", false);
				if (index >= 0 && index < ar_list.Count - 1 && ar_pd != null && _sh.BeginChange(ar_pd))
				{
					ar_list.Move(index, ar_list.Count - 1);
					_sh.EndChange(ar_pd);
				}
			}
		}
	
		// move gauge to begin of array (bottommost)
		private void SendSelectionToBack(object sender, EventArgs e)
		{
			// A single selected gauge at index 2 moves to index 0; one already at index 0 stays.
			if (_sh.Items.Count == 1)
			{
				GaugeCollection ar_list = _container.Gauges;
				int index = ar_list.IndexOf(_sh.Items[0]);
				PropertyDescriptor ar_pd = TypeDescriptor.GetProperties(_container).Find("Gauges", false);
				if (index > 0 && ar_pd != null && _sh.BeginChange(ar_pd))
				{
					ar_list.Move( index, 0 );
					_sh.EndChange(ar_pd);
				}
			}
		}
		
		/// <summary>
		/// Lets other design-time classes report an exception the same way this designer does.
		/// </summary>
		internal void DisplayExceptionMessage(Exception e)
		{
			DisplayError(e);
		}
		
		// Returns the service object for this gauge.
		object IServiceProvider.GetService(Type serviceType)
		{
			// Answers the editor service request with this designer, so collection editors show
			// their forms through ShowDialog below; other services come from the container's site,
			// or null when unsited.
			if (serviceType == typeof(IWindowsFormsEditorService))
				return this;
			ISite site = _container.Site;
			return (site == null) ? null : site.GetService(serviceType);
		}

		//---------------------------------------------------
		#region ** ITypeDescriptorContext interface

		// Returns the owning IContainer interface.
		IContainer ITypeDescriptorContext.Container
		{
			get
			{
				// An unsited container has no IContainer, so null is returned.
				ISite site = _container.Site;
				return (site == null) ? null : site.Container;
			}
		}

		// Gets the gauge container being edited.
		object ITypeDescriptorContext.Instance
		{
			get
			{
				return _container;
			}
		}

		// Gets the property descriptor used for the current editor.
		PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
		{
			get
			{
				return _pd;
			}
		}

		/// <summary>
		/// Without a host the change is refused, so an editor using this context does not proceed
		/// with the change.
		/// </summary>
		bool ITypeDescriptorContext.OnComponentChanging()
		{
			return (_sh == null) ? false : _sh.BeginChange(_pd);
		}

		void ITypeDescriptorContext.OnComponentChanged()
		{
			if (_sh != null) _sh.EndChange(_pd);
		}

		#endregion
		//---------------------------------------------------

		//---------------------------------------------------
		#region ** IWindowsFormsEditorService

		void IWindowsFormsEditorService.DropDownControl(Control control)
		{
		}

		void IWindowsFormsEditorService.CloseDropDown()
		{
		}

		/// <summary>
		/// Shown modally with no owner window; the dialog result is returned to the editor
		/// unchanged.
		/// </summary>
		DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
		{
			return dialog.ShowDialog();
		}

		#endregion
		//---------------------------------------------------
		#region ** nested classes

		internal abstract class BaseMenuCommand : MenuCommand
        {
			/// <summary>
			/// OLECMDF_ENABLED bit; a base status of 3 (supported and enabled) becomes 1 when
			/// ShouldEnable returns false.
			/// </summary>
			const int OlecmdfEnabled = 2;

			// must be overridden
			protected abstract bool ShouldEnable();
			/// <summary>
			/// Subclasses decide enablement from the live design state each time the status is
			/// read, so no stored flag needs updating.
			/// </summary>
			public BaseMenuCommand(EventHandler handler, CommandID command ) : base(handler, command) {}

			// override status
			public override int OleStatus
            {
                get
                {
                    int status = base.OleStatus;
                    if (!ShouldEnable())
                        status &= ~OlecmdfEnabled;
                    return status;
                }
            }

			// override enabled
			public override bool Enabled
			{
				// Setting Enabled still stores the value, but reading it also requires
				// ShouldEnable to return true.
				get { return base.Enabled && ShouldEnable(); }
				set { base.Enabled = value; }
			}
		}
		
        // for bringing gauges to the front
        internal class BringToFrontCommand : BaseMenuCommand
		{
			GaugeDesignHost _sh;
			public BringToFrontCommand( GaugeDesignHost sh, EventHandler handler ) : base(handler, StandardCommands.BringToFront)
			{
				_sh = sh;
			}
			/// <summary>
			/// Enabled outside runtime mode for exactly one selected gauge that is found in the
			/// host's Gauge.Gauges collection and is not already last.
			/// </summary>
			protected override bool ShouldEnable()
			{
				bool rc = false;
				if (!_sh.IsRuntimeMode() && _sh.Items.Count == 1)
				{
				    GaugeCollection gauges = _sh.Gauge.Gauges;
				    int index = gauges.IndexOf(_sh.Items[0]);
                    rc = (index >= 0 && index < gauges.Count - 1);
				}
				return rc;
			}
		}

		// for sending gauges bach
        internal class SendToBackCommand : BaseMenuCommand
		{
			GaugeDesignHost _sh;
			public SendToBackCommand( GaugeDesignHost sh, EventHandler handler ) : base(handler, StandardCommands.SendToBack)
			{
				_sh = sh;
			}
			/// <summary>
			/// Enabled outside runtime mode for exactly one selected gauge above index 0; a gauge
			/// not found gives -1 and also stays disabled.
			/// </summary>
			protected override bool ShouldEnable()
			{
				bool rc = false;
				if (!_sh.IsRuntimeMode() && _sh.Items.Count == 1)
                    rc = _sh.Gauge.Gauges.IndexOf(_sh.Items[0]) > 0;
				return rc;
			}
		}

		internal class PasteMenuCommand : BaseMenuCommand
		{
            protected GaugeDesignHost _sh;
			public PasteMenuCommand( GaugeDesignHost sh, EventHandler handler ) : base(handler, StandardCommands.Paste)
			{
				_sh = sh;
			}
			/// <summary>
			/// Enabled only when the clipboard holds the private gauge format.
			/// </summary>
			protected override bool ShouldEnable()
			{
				return (!_sh.IsRuntimeMode() && Clipboard.ContainsData(Gauges_ClipboardFormat));
			}
		}

		internal class PanelPasteCommand : PasteMenuCommand
		{
			/// <summary>
			/// The displaced standard paste, set by AssignGaugePaste and cleared by
			/// RevokeGaugePaste; PasteItems invokes it for component data.
			/// </summary>
			MenuCommand _controlPasteCommand;
			public PanelPasteCommand( GaugeDesignHost sh, EventHandler handler ) : base(sh, handler) {}
			internal MenuCommand ControlPasteCommand
			{
				set { _controlPasteCommand = value; }
				get { return _controlPasteCommand; }
			}
			// both data formats work - gauge native or visual studio components
			protected override bool ShouldEnable()
			{
				// Either format enables it; PasteItems then decides which paste path runs.
				return (!_sh.IsRuntimeMode() && (Clipboard.ContainsData(Gauges_ClipboardFormat) || Clipboard.ContainsData(VisualStudio_ClipboardFormat)));
			}
		}

        /// <summary>
        /// Gauge Designer Action List
        /// </summary>
        internal class CynoLioContainerActionList : DesignerActionList
        {
            private CynoLioDesigner _designer;

            /// <summary>
            /// Bound to the container component, with the designer kept so each item can call its
            /// handlers.
            /// </summary>
            internal CynoLioContainerActionList(CynoLioDesigner designer)
                : base(designer._container)
            {
                _designer = designer;
            }

            /// <summary>
            /// A new collection on each call; the category strings group the items, and each method
            /// name must match a public method below, which DesignerActionMethodItem looks up by
            /// name.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                return new DesignerActionItemCollection()
                {
                    new DesignerActionMethodItem(this, "AddNewGauge", Act.AddNewGauge, "AddNew"),
                    new DesignerActionMethodItem(this, "EditFaceShapes", Act.EditFaceShapes, "Edit"),
                    new DesignerActionMethodItem(this, "EditCoverShapes", Act.EditCoverShapes, "Edit"),
                    new DesignerActionMethodItem(this, "EditGauges", Act.EditGauges, "Edit"),
                    new DesignerActionMethodItem(this, "LoadXml", Act.LoadFromTemplate, "Xml"),
                    new DesignerActionMethodItem(this, "SaveXml", Act.SaveToXml, "Xml"),
                    new DesignerActionMethodItem(this, "LoadView", Act.LoadAppearance, "Views"),
                    new DesignerActionMethodItem(this, "SaveView", Act.SaveAppearance, "Views"),
                    new DesignerActionMethodItem(this, "ClearAndReset", Act.ClearAndReset, "Other"),
                    new DesignerActionMethodItem(this, "ShowAboutBox", Act.AboutCynoLio, "Other"),
                };
            }

            /// <summary>
            /// Each item forwards to the designer handler with a null sender and empty arguments,
            /// so the handlers behave exactly as they do for the matching verb.
            /// </summary>
            public void AddNewGauge() { _designer.AddNewGauge(null, EventArgs.Empty); }
            public void EditFaceShapes() { _designer.EditFaceShapes(null, EventArgs.Empty); }
            public void EditCoverShapes() { _designer.EditCoverShapes(null, EventArgs.Empty); }
            public void EditGauges() { _designer.EditGauges(null, EventArgs.Empty); }
            public void LoadView() { _designer.LoadView(null, EventArgs.Empty); }
            public void SaveView() { _designer.SaveView(null, EventArgs.Empty); }
            public void LoadXml() { _designer.LoadXml(null, EventArgs.Empty); }
            public void SaveXml() { _designer.SaveXml(null, EventArgs.Empty); }
            public void ClearAndReset() { _designer.ClearAndReset(null, EventArgs.Empty); }
            public void ShowAboutBox() { _designer.ShowAboutBox(null, EventArgs.Empty); }
        }
		
        #endregion
    }
}
