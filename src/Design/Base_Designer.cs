/*
 * Gives gauge components their design-time verbs: editing the shape, decorator and pointer
 * collections, and loading or saving the layout or appearance as XML. Initialize must run first,
 * because it stores the component in _gauge, which every other member reads. It also hooks the
 * owner-change events so that a HotElementChanged handler, found by reflection on the owning
 * control, follows the owner and enables the launch-editor verb. Load actions wrap the change in a
 * designer transaction with component-change notifications around it and cancel the transaction on
 * failure. The designer also acts as the context and provider handed to collection editors, with
 * _pd carrying the property being edited.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using C1.Util.Win;

namespace C1.Win.CynoLio.Design
{
	/// <summary>
	/// The class serves as its own IServiceProvider, ITypeDescriptorContext and
	/// IWindowsFormsEditorService, so the collection-edit verbs can pass "this" to
	/// CollectionEditor.EditValue as both context and provider.
	/// </summary>
	internal abstract class GaugeBaseDesigner : ComponentDesigner, IServiceProvider, ITypeDescriptorContext, IWindowsFormsEditorService
	{
		/// <summary>
		/// Set once in Initialize; the handlers and interface members dereference it without a null
		/// check, so none of them may run before Initialize.
		/// </summary>
		private CynoLioBase _gauge;
		/// <summary>
		/// Descriptor of the collection property most recently opened by an edit verb; the
		/// ITypeDescriptorContext members report it and pass it to the change notifications, and it
		/// keeps that value after the editor closes.
		/// </summary>
		private PropertyDescriptor _pd;
        /// <summary>
        /// Kept so that its Enabled flag can follow whether the owner's HotElement is non-null.
        /// </summary>
        private DesignerVerb _launchEditorVerb;
				
		/// <summary>
		/// Chooses which template kind LoadTemplateForm offers when LoadXml runs.
		/// </summary>
		internal abstract GaugeKind GetTemplateType();

		#region IDesigner

		public override void Initialize(IComponent component)
		{
			_gauge = (CynoLioBase)component;

			// hookup event handlers to monitor changes in owner, then set them up for the current initial owner...
			_gauge.BeforeOwnerChanged += new EventHandler(Gauge_BeforeOwnerChanged);
			_gauge.AfterOwnerChanged += new EventHandler(Gauge_AfterOwnerChanged);
			// An owner that is already set at initialization raises no AfterOwnerChanged event, so
			// the handler is called directly to attach to it.
			if (_gauge.Owner != null)
				Gauge_AfterOwnerChanged(this, EventArgs.Empty);

			base.Initialize(component);

			// An inherited read-only gauge gets no verbs, and _launchEditorVerb stays null.
			// CynoLio_HotElementChanged checks for that null.
			if (this.InheritanceAttribute == InheritanceAttribute.InheritedReadOnly)
				return;

			_launchEditorVerb = new DesignerVerb(Localization.DesignStrings.Action.LaunchItemEditor, new EventHandler(LaunchEditor));
			Verbs.Add(_launchEditorVerb);
			// Starts disabled and is enabled only after the owner raises HotElementChanged with a
			// non-null HotElement.
			_launchEditorVerb.Enabled = false;

			Verbs.Add(new DesignerVerb(Localization.DesignStrings.Action.EditDecorators, new EventHandler(EditDecorators)));
			Verbs.Add(new DesignerVerb(Localization.DesignStrings.Action.EditFaceShapes, new EventHandler(EditFaceShapes)));
			Verbs.Add(new DesignerVerb(Localization.DesignStrings.Action.EditCoverShapes, new EventHandler(EditCoverShapes)));
			Verbs.Add(new DesignerVerb(Localization.DesignStrings.Action.EditPointers, new EventHandler(EditMorePointers)));
			Verbs.Add(new DesignerVerb(Localization.DesignStrings.Action.LoadFromTemplate, new EventHandler(LoadXml)));
			Verbs.Add(new DesignerVerb(Localization.DesignStrings.Action.SaveToXml, new EventHandler(SaveXml)));
			Verbs.Add(new DesignerVerb(Localization.DesignStrings.Action.LoadAppearance, new EventHandler(LoadView)));
			Verbs.Add(new DesignerVerb(Localization.DesignStrings.Action.SaveAppearance, new EventHandler(SaveView)));
		}

		// this event handler monitors owner changes in order to handle global changes to elements in the run-time gauge controls, specifically current element notification...
		private void Gauge_BeforeOwnerChanged(object sender, EventArgs e)
		{
			// detach event handler for HotElementChanged event, if it exists...
			object owner = _gauge.Owner;
			if (owner != null)
			{
				// A new delegate for the same method and target compares equal, so this removes
				// the handler added in Gauge_AfterOwnerChanged; an owner type without the event is
				// skipped.
				EventInfo evt = owner.GetType().GetEvent("HotElementChanged");
				if (evt != null)
					evt.RemoveEventHandler(owner, new EventHandler(CynoLio_HotElementChanged));
			}
		}

		// this event handler monitors owner changes in order to handle global changes to elements in the run-time gauge controls, specifically current element notification...
		private void Gauge_AfterOwnerChanged(object sender, EventArgs e)
		{
			// attach event handler for HotElementChanged event, if it exists...
			object owner = _gauge.Owner;
			if (owner != null)
			{
				EventInfo evt = owner.GetType().GetEvent("HotElementChanged");
				if (evt != null)
					evt.AddEventHandler(owner, new EventHandler(CynoLio_HotElementChanged));
			}
		}

		// this event handler will recognize changes in the owning gauge control's HotElement property, and enable or
		// disable an editor launch based on whether the HotElement is non-null...
		private void CynoLio_HotElementChanged(object sender, EventArgs e)
		{
			object owner = _gauge.Owner;
			if (_launchEditorVerb != null && owner != null)
			{
				// HotElement is read by reflection; an owner without that property leaves the
				// verb's state unchanged.
				PropertyInfo prop = owner.GetType().GetProperty("HotElement");
				if (prop != null)
					_launchEditorVerb.Enabled = prop.GetValue(owner, null) != null;
			}
		}

		// this event handler will attempt to launch the "editor" (property grid) for the HotElement at design time...
		private void LaunchEditor(object sender, EventArgs e)
		{
			object owner = _gauge.Owner;
			if (owner == null)
				return;
			// Invoked by reflection with no arguments; if the owner type has no public method of
			// that name, the verb does nothing.
			MethodInfo method = owner.GetType().GetMethod("OnLaunchEditor");
			if (method != null)
				method.Invoke(owner, null);
		}

		// verb event handlers for specific collections in the gauge...
		internal void EditDecorators(object sender, EventArgs e)
		{
			// Each verb first hides the smart-tag panel and sets the owner's SuppressStatus, and
			// the finally block clears it again even if the editor throws.
			this.HideUI();
			this.SuppressStatus(true);
			try
			{
				// _pd is set before the editor opens because the editor calls back through this
				// object's ITypeDescriptorContext members, which report _pd; the cast expects the
				// property's editor to be a CollectionEditor.
				_pd = TypeDescriptor.GetProperties(_gauge).Find("Decorators", false);
				if (_pd != null)
					((CollectionEditor)_pd.GetEditor(typeof(System.Drawing.Design.UITypeEditor))).EditValue(this, this, _gauge.Decorators);
			}
			finally
			{
				this.SuppressStatus(false);
			}
		}

		internal void EditFaceShapes(object sender, EventArgs e)
		{
			this.HideUI();
			this.SuppressStatus(true);
			try
			{
				// Same sequence as EditDecorators, here for FaceShapes.
				_pd = TypeDescriptor.GetProperties(_gauge).Find("FaceShapes", false);
				if (_pd != null)
					((CollectionEditor)_pd.GetEditor(typeof(System.Drawing.Design.UITypeEditor))).EditValue(this, this, _gauge.FaceShapes);
			}
			finally
			{
				this.SuppressStatus(false);
			}
		}

		internal void EditCoverShapes(object sender, EventArgs e)
		{
			this.HideUI();
			this.SuppressStatus(true);
			try
			{
				_pd = TypeDescriptor.GetProperties(_gauge).Find("CoverShapes", false);
				if (_pd != null)
					((CollectionEditor)_pd.GetEditor(typeof(System.Drawing.Design.UITypeEditor))).EditValue(this, this, _gauge.CoverShapes);
			}
			finally
			{
				this.SuppressStatus(false);
			}
		}

		internal void EditMorePointers(object sender, EventArgs e)
		{
			this.HideUI();
			this.SuppressStatus(true);
			try
			{
				_pd = TypeDescriptor.GetProperties(_gauge).Find("MorePointers", false);
				if (_pd != null)
					((CollectionEditor)_pd.GetEditor(typeof(System.Drawing.Design.UITypeEditor))).EditValue(this, this, _gauge.MorePointers);
			}
			finally
			{
				this.SuppressStatus(false);
			}
		}

		internal void LoadView(object sender, EventArgs e)
		{
			this.HideUI();
			this.SuppressStatus(true);
			try
			{
				// A sited gauge uses its designer name in the dialog title, and an unsited one
				// falls back to the short type name.
				string gaugeName = _gauge.Site != null ? _gauge.Site.Name : GaugeTypeName;
				using (OpenFileDialog ofd = new OpenFileDialog())
				{
					ofd.DefaultExt = ".xml";
					ofd.Filter = Localization.DesignStrings.Misc.XmlFilePattern;
					ofd.Title = string.Format(Localization.DesignStrings.Misc.LoadViewFromXml, gaugeName);
					if (ofd.ShowDialog() == DialogResult.OK)
					{
						DesignerTransaction transaction = null;
						IDesignerHost dh = (IDesignerHost)GetService(typeof(IDesignerHost));
						// Without a designer host there is no transaction, and the commit and
						// cancel steps below are skipped.
						if (dh != null)
							transaction = dh.CreateTransaction(string.Format(Localization.DesignStrings.Misc.LoadViewFromXml, gaugeName));

						IComponentChangeService ccs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
						// Changing returns false when the change service refuses the change,
						// having already shown the error; the transaction is then cancelled
						// without loading. With no change service, the load goes ahead without
						// notifications.
						if (ccs == null || Changing(ccs))
						{
							try
							{
								_gauge.LoadView(ofd.FileName);
								if (ccs != null)
									Changed(ccs);
								if (transaction != null)
									transaction.Commit();
							}
							catch (Exception ex)
							{
								if (transaction != null)
									transaction.Cancel();
								// When loading throws, Changed is never raised, the transaction is
								// cancelled so the host can roll it back, and the exception is
								// shown instead of propagating.
								DisplayError(ex);
							}
						}
						else if (transaction != null)
							transaction.Cancel();
					}
				}
			}
			finally
			{
				this.SuppressStatus(false);
			}		
		}

		internal void SaveView(object sender, EventArgs e)
		{
			this.HideUI();
			this.SuppressStatus(true);
			try
			{
				string gaugeName = _gauge.Site != null ? _gauge.Site.Name : GaugeTypeName;
				using (SaveFileDialog sfd = new SaveFileDialog())
				{
					sfd.DefaultExt = ".xml";
					// The default name adds ".View", so appearance files are kept apart from the
					// full layout files that SaveXml writes. For example, gauge "cynoLio1" gives
					// cynoLio1.View.xml.
					sfd.FileName = gaugeName + ".View";
					sfd.Filter = Localization.DesignStrings.Misc.XmlFilePattern;
					sfd.Title = string.Format(Localization.DesignStrings.Misc.SaveViewToXml, gaugeName);
					if (sfd.ShowDialog() == DialogResult.OK)
						_gauge.SaveView(sfd.FileName);
				}
			}
			finally
			{
				this.SuppressStatus(false);
			}		
		}

		internal void LoadXml(object sender, EventArgs e)
		{
			this.HideUI();
			this.SuppressStatus(true);
			try
			{
				System.Xml.XmlDocument doc = LoadTemplateForm.Execute(GetTemplateType(), GaugeTypeName);

				// A null document leaves the gauge untouched and opens no transaction.
				if (doc != null)
				{
					DesignerTransaction transaction = null;
					IDesignerHost dh = (IDesignerHost)GetService(typeof(IDesignerHost));
					if (dh != null)
					{
						string gaugeName = _gauge.Site != null ? _gauge.Site.Name : GaugeTypeName;
						transaction = dh.CreateTransaction(string.Format(Localization.DesignStrings.Misc.LoadFromXml, gaugeName));
					}

					IComponentChangeService ccs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
					if (ccs == null || Changing(ccs))
					{
						try
						{
							// Follows the same transaction and notification order as LoadView, but
							// loads the whole layout from the chosen template document.
							_gauge.Load(doc);
							if (ccs != null)
								Changed(ccs);
							if (transaction != null)
								transaction.Commit();
						}
						catch (Exception ex)
						{
							if (transaction != null)
								transaction.Cancel();
							DisplayError(ex);
						}
					}
					else if (transaction != null)
						transaction.Cancel();
				}
			}
			finally
			{
				this.SuppressStatus(false);
			}		
		}

		internal void SaveXml(object sender, EventArgs e)
		{
			this.HideUI();
			this.SuppressStatus(true);
			try
			{
				string gaugeName = _gauge.Site != null ? _gauge.Site.Name : GaugeTypeName;
				using (SaveFileDialog sfd = new SaveFileDialog())
				{
					sfd.DefaultExt = ".xml";
					// Unlike SaveView, the default name has no ".View" suffix, so "cynoLio1" is
					// offered as cynoLio1.xml.
					sfd.FileName = gaugeName;
					sfd.Filter = Localization.DesignStrings.Misc.XmlFilePattern;
					sfd.Title = string.Format(Localization.DesignStrings.Misc.SaveToXml, gaugeName);
					if (sfd.ShowDialog() == DialogResult.OK)
						_gauge.Save(sfd.FileName);
				}
			}
			finally
			{
				this.SuppressStatus(false);
			}		
		}
			
		/// <summary>
		/// This takes the type name without its namespace. For example,
		/// "C1.Win.CynoLio.C1RadialGauge" becomes "C1RadialGauge". A name with no dot is returned
		/// whole, because LastIndexOf returns -1.
		/// </summary>
		private string GaugeTypeName
		{
			get
			{
				string name = _gauge.GetType().ToString();
				return name.Substring(name.LastIndexOf('.') + 1);
			}
		}

		/// <summary>
		/// The null member tells listeners that the whole component may change. Any exception from
		/// the service is shown and becomes a false result.
		/// </summary>
		private bool Changing(IComponentChangeService ccs)
		{
			bool rslt = false;
			try
			{
				ccs.OnComponentChanging(_gauge, null);
				rslt = true;
			}
			catch (Exception ex)
			{
				DisplayError(ex);
			}
			return rslt;
		}

		private void Changed(IComponentChangeService ccs)
		{
			// Paired with Changing; the null member and values report a change to the whole
			// component, with no details.
			ccs.OnComponentChanged(_gauge, null, null, null);
		}

		// these methods control UI hide/display and notification...
		private void HideUI()
		{
			DesignerActionUIService sv = (DesignerActionUIService)GetService(typeof(DesignerActionUIService));
			if (sv != null)
				sv.HideUI(this.Component);
		}

		private void SuppressStatus(bool suppress)
		{
			// set gauge controls SuppressStatus property to bool...
			object owner = _gauge.Owner;
			if (owner != null)
			{
				// SuppressStatus is written by reflection; an owner without that property is
				// skipped.
				PropertyInfo status = owner.GetType().GetProperty("SuppressStatus");
				if (status != null)
					status.SetValue(owner, suppress, null);
			}
		}

		private void DisplayError(Exception ex)
		{
			IUIService suv = (IUIService)GetService(typeof(IUIService));
			if (suv != null)
				suv.ShowError(ex);
		}
		#endregion

		#region IServiceProvider
		object IServiceProvider.GetService(Type serviceType)
		{
			// Collection editors ask the provider for IWindowsFormsEditorService to show their
			// dialogs and get this designer; other services come from the gauge's site, or null
			// when it is unsited.
			if (serviceType == typeof(IWindowsFormsEditorService))
				return this;
			ISite site = _gauge.Site;
			if (site != null)
				return site.GetService(serviceType);
			return null;
		}
		#endregion

		#region ITypeDecriptorContext
		IContainer ITypeDescriptorContext.Container
		{
			get
			{
				ISite site = _gauge.Site;
				if (site == null)
					return null;
				return site.Container;
			}
		}

		object ITypeDescriptorContext.Instance
		{
			get
			{
				return _gauge;
			}
		}

		PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
		{
			get
			{
				return _pd;
			}
		}

		/// <summary>
		/// Called by a collection editor before it commits an edit. Unlike Changing, it returns
		/// false when there is no change service, and only InvalidOperationException is caught and
		/// shown.
		/// </summary>
		bool ITypeDescriptorContext.OnComponentChanging()
		{
			IComponentChangeService ccs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			bool rslt = false;
			if (ccs != null)
			{
				try
				{
					ccs.OnComponentChanging(_gauge, _pd);
					rslt = true;
				}
				catch (InvalidOperationException cx)
				{
					DisplayError(cx);
				}
			}
			return rslt;
		}

		void ITypeDescriptorContext.OnComponentChanged()
		{
			IComponentChangeService ccs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if (ccs != null)
				ccs.OnComponentChanged(_gauge, _pd, null, null);
		}
		#endregion

		#region IWindowsFormsEditorService
		/// <summary>
		/// Drop-down UI is not provided; ShowDialog is the only member that acts, which is enough
		/// for modal editors such as collection editors.
		/// </summary>
		void System.Windows.Forms.Design.IWindowsFormsEditorService.DropDownControl(Control control)
		{
			// we don't support dropped-down controls...
		}

		void System.Windows.Forms.Design.IWindowsFormsEditorService.CloseDropDown()
		{
			// we don't support dropped-down controls, so nothing to do here...
		}

		DialogResult System.Windows.Forms.Design.IWindowsFormsEditorService.ShowDialog(Form dialog)
		{
			// The dialog is shown modally with no owner window given.
			return dialog.ShowDialog();
		}
		#endregion
	}

	/// <summary>
	/// Concrete designers differ only in the template kind they report.
	/// </summary>
	internal class RadialGaugeDesigner : GaugeBaseDesigner
	{
		internal override GaugeKind GetTemplateType()
		{
			return GaugeKind.Radial;
		}
	}
	
	internal class LinearGaugeDesigner : GaugeBaseDesigner
	{
		internal override GaugeKind GetTemplateType()
		{
			return GaugeKind.Linear;
		}
	}
}
