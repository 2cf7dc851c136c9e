using C1.Win.CynoLio;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace C1.Win.CynoLio.Design
{
    /// <summary>
    /// Drop-down editor listing every CynoLioHatchStyle with a swatch. One list box is reused for
    /// every edit made through this editor instance.
    /// </summary>
    internal class HatchStyleEditor : UITypeEditor
    {
        IWindowsFormsEditorService _edSvc;
        ListBox _listBox;
        bool _cancel;
        static StringFormat _sf;
        static Array _arr;

        static HatchStyleEditor()
        {
            _sf = (StringFormat)StringFormat.GenericDefault.Clone();
            _sf.LineAlignment = StringAlignment.Center;
            _sf.FormatFlags |= StringFormatFlags.NoWrap;
            // GetValues and GetNames both order members by value, so list item i in the
            // constructor matches _arr[i].
            _arr = System.Enum.GetValues(typeof(CynoLioHatchStyle));
        }

        // only called from MyListBox.IsInputKey
        internal void SetCancel()
        {
            // Makes EditValue return the original value even if arrow keys moved the selection
            // before Escape closed the drop-down.
            _cancel = true;
        }

        // ctor
        public HatchStyleEditor()
        {
            _listBox = new MyListBox(this);
            _listBox.BorderStyle = BorderStyle.None;
            _listBox.IntegralHeight = false;
            _listBox.ItemHeight = 18;
            // I want this control to be drawn manually.
            _listBox.DrawMode = DrawMode.OwnerDrawFixed;
            _listBox.DrawItem += new DrawItemEventHandler(listBox_DrawItem);
            _listBox.MouseClick += new MouseEventHandler(listBox_MouseClick);
            string[] names = System.Enum.GetNames(typeof(CynoLioHatchStyle));
            System.Collections.IList items = _listBox.Items;
            for (int n = 0; n < names.Length; n++)
            {
                items.Add(names[n]);
            }
        }

        #region listbox item painting and mouse selection

        // Handles the ListBox.DrawItem event.
        void listBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Clear the item background and draw the item focus rect.
            e.DrawBackground();
            ListBox.ObjectCollection items = _listBox.Items;
            if (e.Index >= 0 && e.Index < items.Count)
            {
                // Create an X rect to draw the name of the fill style within.
                Rectangle r1 = e.Bounds;
                Rectangle r2 = r1;
                // The swatch cell is the first 20 pixels, shrunk by 1 on each side, which gives 18
                // x 16 at item height 18. The name starts 20 pixels in.
                r1.Width = 20;
                r1.Inflate(-1, -1);
                r2.X += 20;
                r2.Width -= 20;

                // Create the brush.
                Brush br = new HatchBrush((HatchStyle)(CynoLioHatchStyle)_arr.GetValue(e.Index),e.ForeColor,e.BackColor);
                // Fill the preview lozenge with it.
                e.Graphics.FillRectangle(br, r1);
                // Nuke it.
                br.Dispose();

                // Make up a brush for the text.
                br = SystemBrushes.WindowText;
                // If the item is selected...
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    // ...re-make up the brush for the text...
                    br = SystemBrushes.Window;
                }
                // Draw the text for the item into the remainder of the item rect.
                e.Graphics.DrawString((string)items[e.Index], e.Font, br, r2, _sf);
            }
        }

        // Handles the ListBox.MouseClick event
        void listBox_MouseClick(object sender, MouseEventArgs e)
        {
            // If the user clicked on an item...
            if (((ListBox)sender).IndexFromPoint(e.X, e.Y) != -1)
            {
                // ...close the drop-down.
                _edSvc.CloseDropDown();
            }
        }

        #endregion

        #region methods overriding base class behavior

        // Tell the shell to display this as a drop-down.
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext ctx)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        // I have a value for the property grid.
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        // The drop-down contents may be resized.
        public override bool IsDropDownResizable
        {
            get { return true; }
        }

        // Draw the lozenge in the property grid value 'square'.
        public override void PaintValue(PaintValueEventArgs e)
        {
            // The cast through CynoLioHatchStyle to HatchStyle relies on both enums sharing
            // numeric values. e.Value must be a boxed CynoLioHatchStyle.
            HatchBrush hb = new HatchBrush((HatchStyle)(CynoLioHatchStyle)e.Value,SystemColors.WindowText, SystemColors.Window);
            e.Graphics.FillRectangle(hb, e.Bounds);
            hb.Dispose();
        }

        // Edit the value presenting a dropdown.
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Get the editor service
            _edSvc = null;
            // Without a context, provider or editor service, the value comes back unchanged.
            if (context != null && provider != null)
            {
                _edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            }
            if (_edSvc != null)
            {
                // Select the currently selected value if any.
                _listBox.SelectedIndex = -1;    // no selection
                int size = _arr.GetLength(0);
                for (int i = 0; i < size; i++)
                {
                    // Compares boxed enum values. A value not found in _arr leaves nothing
                    // selected.
                    if (_arr.GetValue(i).Equals(value))
                    {
                        _listBox.SelectedIndex = i;
                        break;
                    }
                }

                // Set a reasonable size for the drop-down list.
                // No more than 10 items to be shown at once.
                if (size > 10)
                {
                    size = 10;
                }
                // Allows 18 pixels per row plus 4, capped at 10 rows, so the maximum is 10 x 18 +
                // 4 = 184 pixels.
                _listBox.Height = size * 18 + 4;

                // Start with ESC not pressed.
                _cancel = false;
                // Show our drop-down.
                _edSvc.DropDownControl(_listBox);
                // Selection is the new value.
                size = _listBox.SelectedIndex;
                // If not ESC pressed and some item was clicked...
                if(!_cancel && size >= 0)
                {
                    // DropDownControl returns only after the drop-down closes, so the selection
                    // read here is final.
                    value = _arr.GetValue(size);
                }

                // Let the runtime know we've finished with editing.
                _edSvc = null;
            }
            // Be mindful about cancel/ESC.
            return value;
        }

        #endregion

        #region private class

        private class MyListBox : ListBox
        {
            private HatchStyleEditor _editor;

            // Must only pass the owning editor.
            internal MyListBox(HatchStyleEditor editor)
            {
                _editor = editor;
            }

            // Handles pressing ESC.
            protected override bool IsInputKey(Keys keyData)
            {
                // Escape still goes through the base check; only the flag is set here.
                if (keyData == Keys.Escape)
                {
                    _editor.SetCancel();
                }
                return base.IsInputKey(keyData);
            }
        }

        #endregion
    }
}
