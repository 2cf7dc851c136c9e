namespace C1.Win.CynoLio.Localization
{
	using System;
	using System.Reflection;
	using System.Resources;
	using System.Globalization;
	using System.ComponentModel;
	using C1.Win.Localization;


	/// <summary>
	/// Localizable string of design tiem (i.e. dialog and tool strip items).
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class DesignStrings
	{
		/// <summary>
		/// _rm can be replaced from outside to supply translations; how it is used is decided by
		/// StringsManager.
		/// </summary>
		static private ResourceManager _rm;
		static private CultureInfo _ci;

		/// <summary>
		/// Gets/sets the resource manager to use.
		/// </summary>
		public static ResourceManager ResourceManager
		{
			set { _rm = value; }
			get { return _rm; }
		}
		/// <summary>
		/// Gets the culture info used.
		/// </summary>
		public static CultureInfo UICulture
		{
			// The culture is cached on first read, so later changes to CurrentUICulture are not
			// picked up.
			get
			{
				if (_ci == null)
					_ci = CultureInfo.CurrentUICulture;
				return _ci;
			}
		}

		//====================================================================
		#region Actions

		/// <summary>
		/// Strings used by <see cref="CynoLioGalleryControl"/> control.
		/// </summary>
		public static class Action
		{
			
			/// <summary>
			/// Text for 'About {0}' designer verb.
			/// </summary>
			public static string StrAboutVerbCaption
			{
				get
				{
					// {0} is a placeholder, so callers must format the result with one argument.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "About {0}");
				}
			}

			/// <summary>
			/// Title of <b>About CynoLio</b> dialog.
			/// </summary>
			public static string AboutCynoLio
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "About CynoLio");
				}
			}
			/// <summary>
			/// CynoLioGalleryControl - Add New Gauge.
			/// </summary>
			public static string AddNewGauge
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Add New Gauge");
				}
			}
			/// <summary>
			/// CynoLioGalleryControl - Clear &amp; Reset.
			/// </summary>
			public static string ClearAndReset
			{
				get
				{
					// In Windows Forms menu text, && shows as a single ampersand, not as an access
					// key.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Clear && Reset");
				}
			}
			/// <summary>
			/// CynoLioGalleryControl - Edit Cover Shapes 
			/// </summary>
			public static string EditCoverShapes
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit Cover Shapes");
				}
			}
			/// <summary>
			/// CynoLioGalleryControl - Edit Decorators.
			/// </summary>
			public static string EditDecorators
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit Decorators");
				}
			}
			/// <summary>
			/// CynoLioGalleryControl - Edit Face Shapes 
			/// </summary>
			public static string EditFaceShapes
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit Face Shapes");
				}
			}
			/// <summary>
			/// CynoLioGalleryControl - Edit Gauges.
			/// </summary>
			public static string EditGauges
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit Gauges");
				}
			}
			/// <summary>
			/// CynoLioGalleryControl - Edit Pointers.
			/// </summary>
			public static string EditPointers
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Edit Pointers");
				}
			}
			/// <summary>
			/// CynoLioGalleryControl - Launch Item Editor.
			/// </summary>
			public static string LaunchItemEditor
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Launch Item Editor");
				}
			}
			/// <summary>
			/// CynoLioGalleryControl - Load Appearance.
			/// </summary>
			public static string LoadAppearance
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Load Appearance");
				}
			}
			/// <summary>
			/// CynoLioGalleryControl - Load From Template.
			/// </summary>
			public static string LoadFromTemplate
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Load From Template");
				}
			}
			/// <summary>
			/// CynoLioGalleryControl - Save Appearance.
			/// </summary>
			public static string SaveAppearance
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Save Appearance");
				}
			}
			/// <summary>
			/// CynoLioGalleryControl - Save To XML File.
			/// </summary>
			public static string SaveToXml
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Save To XML File");
				}
			}

			/// <summary>
			/// Strings for bullet graph design time UI.
			/// </summary>
			public static class BulletGraph
			{
				/// <summary>
				/// Value.
				/// </summary>
				public static string Value
				{
					get
					{
						return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Value");
					}
				}
				/// <summary>
				/// Current value of the graph.
				/// </summary>
				public static string ValueDescription
				{
					get
					{
						return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Current value of the graph.");
					}
				}
			}
		}

		#endregion

		//====================================================================
		#region Forms

		/// <summary>
		/// Strings used by <see cref="LoadTemplateForm"/> and <see cref="NewGaugeGalleryForm"/> forms.
		/// </summary>
		public static class Form
		{
			/// <summary>
			/// OK (NewGaugeGalleryForm.OkButton).
			/// </summary>
			public static string OK
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "OK");
				}
			}

			/// <summary>
			/// Cancel (NewGaugeGalleryForm.CancelButton).
			/// </summary>
			public static string Cancel
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Cancel");
				}
			}
			/// <summary>
			/// NewGaugeGalleryForm.CategorizedColumn.
			/// </summary>
			public static string Categorized
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Categorized");
				}
			}
			/// <summary>
			/// NewGaugeGalleryForm.AlphabeticalColumn.
			/// </summary>
			public static string Alphabetical
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Alphabetical");
				}
			}
			/// <summary>
			/// Form LoadTemplate Item Group for Built-In Gallery.
			/// </summary>
			public static string TheBuiltInGallery
			{
				get
				{
					// Same text as Misc.BuiltInGallery, but kept under its own key so each can be
					// translated on its own.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The Built-in Gallery");
				}
			}
			/// <summary>
			/// Form LoadTemplate Item Group label.
			/// </summary>
			public static string BuiltInGallery
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Built-in Gallery");
				}
			}
			/// <summary>
			/// Form LoadTemplate 'Change path to the templates folder...'.
			/// </summary>
			public static string ChangePath
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Change path to the templates folder...");
				}
			}
			/// <summary>
			/// Form LoadTemplate 'Select an item from the list:'.
			/// </summary>
			public static string SelectItem
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Select an item from the list:");
				}
			}
			/// <summary>
			/// <see cref="LoadTemplateForm"/> - Item Group.
			/// </summary>
			public static string ItemGroup
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Item Group");
				}
			}

			/// <summary>
			/// <see cref="LoadTemplateForm"/> - *groups are subfolders.
			/// </summary>
			public static string GroupsAreSubfolders
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "*groups are subfolders");
				}
			}
			/// <summary>
			/// Load Template.
			/// </summary>
			public static string LoadTemplate
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Load Template");
				}
			}
			/// <summary>
			/// Radial Gauges.
			/// </summary>
			public static string RadialGauges
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Radial Gauges");
				}
			}
			/// <summary>
			/// Linear Gauges.
			/// </summary>
			public static string LinearGauges
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Linear Gauges");
				}
			}
			/// <summary>
			/// New Gauge Gallery.
			/// </summary>
			public static string NewGaugeGallery
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "New Gauge Gallery");
				}
			}
		}

		#endregion

		//====================================================================
		#region Misc

		/// <summary>
		/// Misc strings. 
		/// </summary>
		public static class Misc
		{
			/// <summary>
			/// Alphabetic (PropertyGridEx verb).
			/// </summary>
			public static string Alphabetic
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Alphabetic");
				}
			}
			//---------------------------------------------------------------------
			/// <summary>
			/// Categorized (PropertyGridEx verb).
			/// </summary>
			public static string Categorized
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Categorized");
				}
			}
			//---------------------------------------------------------------------
			/// <summary>
			/// Description (PropertyGridEx verb).
			/// </summary>
			public static string Description
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Description");
				}
			}
			//---------------------------------------------------------------------
			/// <summary>
			/// Reset (PropertyGridEx verb).
			/// </summary>
			public static string Reset
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "&Reset");
				}
			}
			//---------------------------------------------------------------------
			/// <summary>
			/// (default).
			/// </summary>
			public static string DefaultItem
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "(default)");
				}
			}
			//---------------------------------------------------------------------
			/// <summary>
			/// (empty).
			/// </summary>
			public static string EmptyItem
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "(empty)");
				}
			}
			//---------------------------------------------------------------------
			/// <summary>
			/// {0} properties:.
			/// </summary>
			public static string XProperties
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "{0} properties:");
				}
			}
			//---------------------------------------------------------------------
			/// <summary>
			/// {0}.{1} Collection Editor.
			/// </summary>
			public static string CollectionEditorTitle
			{
				get
				{
					// {0} and {1} must both be supplied when formatting, or String.Format will
					// throw.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "{0}.{1} Collection Editor");
				}
			}

			//---------------------------------------------------------------------
			/// <summary>
			/// 'Are you sure you want to reset the contents of {0}?'.
			/// </summary>
			public static string ResetConfirmation
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Are you sure you want to reset the contents of {0}?");
				}
			}
			//---------------------------------------------------------------------
			/// <summary>
			/// Decorator Value Colors.
			/// </summary>
			public static string DecoratorValueColors
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Decorator Value Colors");
				}
			}
			/// <summary>
			/// Decorator Value Images.
			/// </summary>
			public static string DecoratorValueImages
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Decorator Value Images");
				}
			}
			/// <summary>
			/// Delete {0} Gauge(s).
			/// </summary>
			public static string DeleteXGauges
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Delete {0} Gauge(s)");
				}
			}
			/// <summary>
			/// Duplicate the selected item.
			/// </summary>
			public static string DuplicateItem
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Duplicate the selected item");
				}
			}
			/// <summary>
			/// Gauge Item Editor.
			/// </summary>
			public static string GaugeItemEditor
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Gauge Item Editor");
				}
			}
			/// <summary>
			/// Load {0} From Template.
			/// </summary>
			public static string LoadFromTemplate
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Load {0} From Template");
				}
			}
			/// <summary>
			/// Load {0} from XML file.
			/// </summary>
			public static string LoadFromXml
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Load {0} from XML file");
				}
			}
			/// <summary>
			/// Load {0} View From XML File.
			/// </summary>
			public static string LoadViewFromXml
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Load {0} View From XML File");
				}
			}
			/// <summary>
			/// Load CynoLio From Template.
			/// </summary>
			public static string LoadContainer
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Load CynoLio From Template");
				}
			}
			/// <summary>
			/// Modify {0}.
			/// </summary>
			public static string ModifyX
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Modify {0}");
				}
			}
			/// <summary>
			/// Move the selected item down.
			/// </summary>
			public static string MoveItemDown
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Move the selected item down");
				}
			}
			/// <summary>
			/// Move the selected item up.
			/// </summary>
			public static string MoveItemUp
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Move the selected item up");
				}
			}
			/// <summary>
			/// Resetting {0}.
			/// </summary>
			public static string ResettingX
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Resetting {0}");
				}
			}
			/// <summary>
			/// Save CynoLio To XML File.
			/// </summary>
			public static string SaveContainer
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Save CynoLio To XML File");
				}
			}
			/// <summary>
			/// Save {0} To XML File.
			/// </summary>
			public static string SaveToXml
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Save {0} To XML File");
				}
			}
			/// <summary>
			/// Save {0} View To XML File.
			/// </summary>
			public static string SaveViewToXml
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Save {0} View To XML File");
				}
			}
			/// <summary>
			/// Select a Folder with Gauge Templates.
			/// </summary>
			public static string SelectTemplatesFolder
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Select a Folder with Gauge Templates");
				}
			}
			/// <summary>
			/// Shape Clippings.
			/// </summary>
			public static string ShapeClippings
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Shape Clippings");
				}
			}
			/// <summary>
			/// The Built-In Gallery.
			/// </summary>
			public static string BuiltInGallery
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "The Built-in Gallery");
				}
			}
			/// <summary>
			/// Unable to modify CynoLio while the debugger is running.
			/// </summary>
			public static string FrozenWhileRunning
			{
				get
				{
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Unable to modify CynoLio while the debugger is running.");
				}
			}
			/// <summary>
			/// XML files|*.xml|All files|*.*.
			/// </summary>
			public static string XmlFilePattern
			{
				get
				{
					// This is in OpenFileDialog and SaveFileDialog Filter syntax: description and
					// pattern pairs separated by |. Translations must keep the pair count even.
					return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "XML files|*.xml|All files|*.*");
				}
			}
		}
		#endregion
	}
}
