// Stand-in for the maker's item editor dialog C1.Shared.Design.CynoLio.GaugeItemEditor, which no
// package registry serves. Written from its one caller (CynoLioDesigner.LaunchEditor): a plain
// dialog that shows the item in a PropertyGrid; HasChanges is true once a property was changed.
// Changes apply at once; the caller commits or cancels its designer transaction by HasChanges.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Shared.Design.CynoLio
{
    /// <summary>
    /// Modal dialog editing one gauge item (control, gauge, pointer, decorator, shape...) in a
    /// PropertyGrid.
    /// </summary>
    internal class GaugeItemEditor : Form
    {
        PropertyGrid _grid;
        Button _okButton;
        IComponentChangeService _ccs;
        IComponent _component;
        bool _changing;
        bool _hasChanges;

        public GaugeItemEditor()
        {
            _grid = new PropertyGrid();
            _grid.Dock = DockStyle.Fill;
            _grid.ToolbarVisible = true;
            _grid.PropertyValueChanged += new PropertyValueChangedEventHandler(Grid_PropertyValueChanged);

            _okButton = new Button();
            _okButton.Text = global::C1.Win.CynoLio.Localization.DesignStrings.Form.OK;
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Dock = DockStyle.Bottom;

            Controls.Add(_grid);
            Controls.Add(_okButton);
            AcceptButton = _okButton;
            CancelButton = _okButton;
            ClientSize = new Size(360, 480);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = global::C1.Win.CynoLio.Localization.DesignStrings.Misc.GaugeItemEditor;
        }

        /// <summary>
        /// Gets whether a property of the item was changed while the dialog was open.
        /// </summary>
        internal bool HasChanges
        {
            get { return _hasChanges; }
        }

        /// <summary>
        /// Sets the item to edit. displayText names it in the caption; the change service and the
        /// designer give the component (the designed control) whose change the edit is reported as,
        /// so the designer regenerates its code and the edit joins the caller's undo transaction.
        /// </summary>
        internal void AssignItem(object item, string displayText, IComponentChangeService ccs, global::C1.Win.CynoLio.Design.CynoLioDesigner designer)
        {
            _hasChanges = false;
            _changing = false;
            _ccs = ccs;
            _component = designer.Component;
            _grid.SelectedObject = item;
            if (!string.IsNullOrEmpty(displayText))
                Text = string.Format("{0} - {1}", global::C1.Win.CynoLio.Localization.DesignStrings.Misc.GaugeItemEditor, displayText);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Announced before any edit so that the undo engine records the state before it.
            if (_ccs != null)
            {
                _ccs.OnComponentChanging(_component, null);
                _changing = true;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (_changing && _hasChanges)
                _ccs.OnComponentChanged(_component, null, null, null);
            _changing = false;
            _grid.SelectedObject = null;
            base.OnFormClosed(e);
        }

        void Grid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            _hasChanges = true;
        }
    }
}
