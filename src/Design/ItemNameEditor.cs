using C1.Win.CynoLio;
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.ComponentModel;

namespace C1.Win.CynoLio.Design
{
    /// <summary>
    /// Drop-down editor for string properties that name another item. Derived classes supply the
    /// candidate names from the edited instance.
    /// </summary>
    internal abstract class ItemNameEditor : UITypeEditor
    {
        IWindowsFormsEditorService _edSvc;
        ListBox _listBox;
        bool _cancel;
        static StringFormat _sf;

        static ItemNameEditor()
        {
            _sf = (StringFormat)StringFormat.GenericDefault.Clone();
            _sf.LineAlignment = StringAlignment.Center;
            _sf.FormatFlags |= StringFormatFlags.NoWrap;
        }

        /// <summary>
        /// Adds the candidate names for instance to list. Adding nothing yields an empty drop-down.
        /// </summary>
        internal abstract void FillItemNames(object instance, System.Collections.IList list);

        // Only MyListBox.IsInputKey should call this.
        internal void SetCancel()
        {
            // Setting this makes EditValue keep the original value after Escape.
            _cancel = true;
        }

        // ctor
        public ItemNameEditor()
        {
            _listBox = new MyListBox(this);
            _listBox.BorderStyle = BorderStyle.None;
            _listBox.IntegralHeight = false;
            _listBox.ItemHeight = 18;
            // I want this control to be drawn manually.
            _listBox.DrawMode = DrawMode.OwnerDrawFixed;
            _listBox.DrawItem += new DrawItemEventHandler(listBox_DrawItem);
            _listBox.MouseClick += new MouseEventHandler(listBox_MouseClick);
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
                // Make up a brush for drawing.
                Brush br = SystemBrushes.WindowText;
                // If the item is selected...
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    // ...re-make up the brush for the text...
                    br = SystemBrushes.Window;
                }
                // Draw the text for the item into the remainder of the item rect.
                e.Graphics.DrawString((string)items[e.Index], e.Font, br, e.Bounds, _sf);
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

        // Edit the value presenting a drop-down.
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Get the editor service
            _edSvc = null;
            if (context != null && provider != null)
            {
                _edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            }
            if (_edSvc != null)
            {
                // Ask the derived editor to provide the names...
                System.Collections.IList items = _listBox.Items;
                items.Clear();
                // context is non-null here, because the service is fetched only when a context is
                // given.
                FillItemNames(context.Instance, items);
                int size = items.Count;

                // Select the currently selected value if any.
                _listBox.SelectedIndex = -1;    // no selection
                // value must be a string. An empty string selects nothing.
                string valueStr = (string)value;
                if (valueStr != null && valueStr.Length > 0)
                {
                    for (int i = 0; i < size; i++)
                    {
                        // Matching is exact and case-sensitive.
                        if (valueStr.Equals(items[i]))
                        {
                            _listBox.SelectedIndex = i;
                            break;
                        }
                    }
                }

                // Set a reasonable size for the drop-down list.
                // No more than 12 items to be shown at once.
                if (size > 12)
                {
                    size = 12;
                }
                // Capped at 12 rows, so the maximum is 12 x 18 + 4 = 220 pixels. An empty list
                // gives a height of 4.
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
                    // The result is the list item itself, that is, a name added by FillItemNames.
                    value = items[size];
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
            private ItemNameEditor _editor;

            // Must only pass the owning editor.
            internal MyListBox(ItemNameEditor editor)
            {
                _editor = editor;
            }

            // Handles pressing ESC.
            protected override bool IsInputKey(Keys keyData)
            {
                if (keyData == Keys.Escape)
                {
                    _editor.SetCancel();
                }
                return base.IsInputKey(keyData);
            }
        }

        #endregion
    }
    
    /// <summary>
    /// Offers names only when the edited instance is a CynoLioClipping. Any other instance adds
    /// nothing.
    /// </summary>
    internal class GaugeShapeNameEditor : ItemNameEditor
    {
        public GaugeShapeNameEditor() 
        {
        }

        // Propagate up the calling.
        internal override void FillItemNames(object instance, System.Collections.IList list)
        {
            if(instance is CynoLioClipping)
            {
                ((CynoLioClipping)instance).FillShapeNames(list);
            }
        }
    }

    internal class CommonFontNameEditor : ItemNameEditor
    {
        public CommonFontNameEditor()
        {
        }

        // Propagate up the calling.
        internal override void FillItemNames(object instance, System.Collections.IList list)
        {
            // Decorators and captions each supply their own font-name list. Other instances add
            // nothing.
            if(instance is CynoLioDecorator)
            {
                ((CynoLioDecorator)instance).FillCommonFontNames(list);
            }
            else if(instance is CynoLioCaption)
            {
                ((CynoLioCaption)instance).FillCommonFontNames(list);
            }
        }
    }
    
    internal class CommonImageNameEditor : ItemNameEditor
    {
        public CommonImageNameEditor()
        {
        }

        // Propagate up the calling.
        internal override void FillItemNames(object instance, System.Collections.IList list)
        {
            // Only CynoLioCustomImage instances supply image names.
            if(instance is CynoLioCustomImage)
            {
                ((CynoLioCustomImage)instance).FillCommonImageNames(list);
            }
        }
    }
    
    internal class ColorMapNameEditor : ItemNameEditor
    {
        public ColorMapNameEditor()
        {
        }

        // Propagate up the calling.
        internal override void FillItemNames(object instance, System.Collections.IList list)
        {
            // Only CynoLioDecorator instances supply color-map names.
            if(instance is CynoLioDecorator)
            {
                ((CynoLioDecorator)instance).FillColorMapNames(list);
            }
        }
    }
    
    internal class ImageMapNameEditor : ItemNameEditor
    {
        public ImageMapNameEditor()
        {
        }

        // Propagate up the calling.
        internal override void FillItemNames(object instance, System.Collections.IList list)
        {
            // Only CynoLioDecorator instances supply image-map names.
            if(instance is CynoLioDecorator)
            {
                ((CynoLioDecorator)instance).FillImageMapNames(list);
            }
        }
    }
}
