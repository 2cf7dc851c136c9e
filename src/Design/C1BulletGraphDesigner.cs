/*
 * Gives the bullet graph control its design-time support in the form designer: an About verb, and
 * a smart-tag panel that exposes Value and the About box. The action list never writes Value on
 * the control itself; it calls the designer's SetProperty. SetProperty looks the property up by
 * name through TypeDescriptor, sets it, and then raises component-changing and component-changed
 * notifications so the host records the edit. The verb is added once in Initialize, and the action
 * list collection is built on first request and reused after that.
 */
using System;
using System.ComponentModel.Design;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Windows;
using C1.Win.CynoLio;
using System.Windows.Forms.Design.Behavior;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio.Design
{
    /// <summary>
    /// Designer attached to each C1BulletGraph; _graph is filled in Initialize and read by every
    /// other member.
    /// </summary>
    internal class C1BulletGraphDesigner : ControlDesigner
    {
        /// <summary>
        /// Holds the designed component cast with as, so it is null when the component is a Control
        /// of another type.
        /// </summary>
        C1BulletGraph _graph;        
        DesignerActionListCollection _actions;

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            // Only components that are Controls are accepted; anything else throws after the base
            // class has already been initialized.
            if (!(component is Control))
            {
                throw new ArgumentException();
            }

            _graph = component as C1BulletGraph;
            
            Verbs.Add(new DesignerVerb(GetAboutVerbCaption(_graph.GetType().Name), new EventHandler(AboutBox)));
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns true only when the graph is sited and its site supplies an
        /// IComponentChangeService; SetProperty uses the result as a gate and does nothing when it
        /// is false.
        /// </summary>
        internal bool OnChanging()
        {
            if (_graph != null && _graph.Site != null)
            {
                IComponentChangeService changeSvc = (IComponentChangeService)
                    _graph.Site.GetService(typeof(IComponentChangeService));
                if (changeSvc != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Raises changing and then changed with no member descriptor, so the whole graph is
        /// reported as modified rather than a single property.
        /// </summary>
        internal void OnChanged()
        {
            if (_graph != null && _graph.Site != null)
            {
                IComponentChangeService changeSvc = (IComponentChangeService)
                    _graph.Site.GetService(typeof(IComponentChangeService));

                if (changeSvc != null)
                {
                    try
                    {
                        changeSvc.OnComponentChanging(_graph, null);
                        changeSvc.OnComponentChanged(_graph, null, null, null);
                    }
                    catch (Exception ex)
                    {
                        // A failure from the change service is shown to the user in a message box
                        // and goes no further.
                        MessageBox.Show(ex.Message, "Microsoft Visual Studio");
                    }
                }

            }
        }

        /// <summary>
        /// Routes the write through the property descriptor, so any descriptor-level handling
        /// applies, then calls OnChanged. An unknown property name does nothing, and any exception
        /// from the lookup or the set is caught and dropped without a message.
        /// </summary>
        internal void SetProperty(string propertyName, object value)
        {
            if (_graph != null)
            {
                if (OnChanging())
                {
                    try
                    {
                        PropertyDescriptor pd = TypeDescriptor.GetProperties(_graph)[propertyName];
                        if (pd != null)
                        {
                            if (_graph != null)
                            {
                                pd.SetValue(_graph, value);
                                OnChanged();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void AboutBox(object sender, EventArgs e)
        {
            _graph.ShowAboutBox();
        }

        /// <summary>
        /// Inserts the type name into the localized caption pattern; the verb and the smart-tag
        /// item both use it, so their text matches.
        /// </summary>
        internal static string GetAboutVerbCaption(string name)
        {
            return string.Format(CultureInfo.CurrentCulture, DesignStrings.Action.StrAboutVerbCaption, name);
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // Built on first access and cached, so later requests return the same collection
                // with the same action list.
                if (_actions == null)
                {
                    _actions = new DesignerActionListCollection();

                    _actions.Add(new C1BulletGraphActionList(this));
                }

                return _actions;
            }

        }

    }

    internal class C1BulletGraphActionList : DesignerActionList
    {
        private DesignerActionUIService _designerActionUIservice;
        private C1BulletGraphDesigner _designer;
        private C1BulletGraph _graph;

        private DesignerActionItemCollection _actions;        

        /// <summary>
        /// Keeps the designer as well as the component, because writes go through the designer's
        /// SetProperty and reads go straight to the graph.
        /// </summary>
        public C1BulletGraphActionList(C1BulletGraphDesigner designer) : base(designer.Component)
        {
            _designer = designer;
            _graph = designer.Component as C1BulletGraph;
            _designerActionUIservice = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            
        }

        public double Value
        {
            get { return _graph.Value; }
            // Writing through SetProperty instead of assigning _graph.Value means the host sees
            // the change; the name "Value" must match the control's property.
            set { _designer.SetProperty("Value", value); }
        }

        public void ShowAboutBox()
        {
            _graph.ShowAboutBox();
        }

        /// <summary>
        /// Items are created once and cached; the "Value" property item binds by name to the Value
        /// property of this list, not of the control.
        /// </summary>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            if (_actions == null)
            {
                _actions = new DesignerActionItemCollection();

                _actions.Add(new DesignerActionPropertyItem("Value", DesignStrings.Action.BulletGraph.Value, "Data", DesignStrings.Action.BulletGraph.ValueDescription));
                // The About item invokes this list's ShowAboutBox method by name and reuses the
                // verb caption.
                _actions.Add(new DesignerActionMethodItem(this, "ShowAboutBox", C1BulletGraphDesigner.GetAboutVerbCaption(_graph.GetType().Name)));
            }

            return _actions;
        }
    }
}
