/*
 * Exercises the design-time side: template discovery and loading, the new-gauge gallery, gauge
 * designers on a design surface, type editors, name pickers, type converters and collection
 * editors. Dialog forms are built without running their constructors, and their private methods
 * are reached through Call, which rethrows the inner exception so Assert.Throws sees the real
 * type. Templates come from the assembly's manifest resources named under Prefix, or from copies
 * written to a fresh temporary folder that the test deletes at its end. Designer tests run inside
 * OnSurface, which supplies an IDesignerHost over a form-rooted DesignSurface and disposes it
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using C1.Win.CynoLio.Design;
using C1.Win.CynoLio.Localization;
using Xunit;
using static C1.Win.CynoLio.Tests.TestHost;

namespace C1.Win.CynoLio.Tests
{
    public class DesignTests
    {
        /// <summary>
        /// Resource names are this prefix followed by the template's file name, e.g.
        /// Basic.Radial.xml.
        /// </summary>
        const string Prefix = "C1.Win.CynoLio.Gauges.";
        /// <summary>
        /// Private instance members; NonPublic also reaches protected ones, which NewTypes relies
        /// on for CollectionEditor.NewItemTypes.
        /// </summary>
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        // The dialogs' constructors stop at the licence check (CynoLio preview): their methods run
        // on an instance made without it, with the fields they use set.
        static T Dialog<T>(params object[] fields) where T : Form
        {
            // GetUninitializedObject allocates the form with every field at its default and no
            // constructor run. The arguments must then come in name/value pairs, each name being a
            // private instance field of T.
            T form = (T)FormatterServices.GetUninitializedObject(typeof(T));
            for (int i = 0; i < fields.Length; i += 2)
                typeof(T).GetField((string)fields[i], Private).SetValue(form, fields[i + 1]);
            return form;
        }

        static object Call(object target, string method, params object[] args)
        {
            // Unwrapping TargetInvocationException lets a test that asserts XmlException or
            // LicenseException see the method's own exception rather than the reflection wrapper.
            try { return target.GetType().GetMethod(method, Private).Invoke(target, args); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        /// <summary>
        /// Returns a new stream on each call, so a caller that reads a template twice asks for it
        /// twice.
        /// </summary>
        static Stream Template(string name) => typeof(CynoLioBase).Assembly.GetManifestResourceStream(Prefix + name);

        /// <summary>
        /// A GUID in the name keeps repeated or parallel runs from sharing a folder.
        /// </summary>
        static string TempFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cynolio-" + Guid.NewGuid())).FullName;

        // Under Mono the host leaves the site name empty unless one is passed.
        static void OnSurface(Action<IDesignerHost> test)
        {
            // The surface roots a Form and is disposed when the test delegate returns, taking with
            // it every component created on it.
            using (var surface = new DesignSurface(typeof(Form)))
                test((IDesignerHost)surface.GetService(typeof(IDesignerHost)));
        }

        [Fact]
        public void BuiltInTemplatesAreFoundWithTheKindEachDialogLists()
        {
            // Resource "Basic.Radial" is group "Basic", item "Radial"; "Container" has no group part.
            var names = typeof(CynoLioBase).Assembly.GetManifestResourceNames().Where(n => n.StartsWith(Prefix)).Select(n => n.Substring(Prefix.Length)).OrderBy(n => n).ToList();
            // Sorted ordinally, the three built-in templates are two gauges under group Basic and
            // one container.
            Assert.Equal(new[] { "Basic.Linear.xml", "Basic.Radial.xml", "Container.xml" }, names);
            // LoadTemplateForm reads the kind from each template's content and returns it as a
            // GaugeKind.
            Assert.Equal(new object[] { GaugeKind.Linear, GaugeKind.Radial, GaugeKind.Container }, names.Select(n => Call(Dialog<LoadTemplateForm>(), "GetGaugeKind", Template(n))));
            // NewGaugeForm maps the same streams to 1 for linear, 0 for radial and -1 for a
            // container.
            Assert.Equal(new object[] { 1, 0, -1 }, names.Select(n => Call(Dialog<NewGaugeForm>(), "GetKind", Template(n))));   // the gallery lists no containers
        }

        [Fact]
        public void FolderScanGroupsTemplatesOfTheAskedKindAndSkipsOthers()
        {
            string dir = TempFolder();
            // Two valid templates copied from the resources, one file that is not XML and one XML
            // file that holds no gauge; the scans must keep only matching templates.
            using (var s = File.Create(Path.Combine(dir, "Dial.xml"))) Template("Basic.Radial.xml").CopyTo(s);
            using (var s = File.Create(Path.Combine(dir, "Bar.xml"))) Template("Basic.Linear.xml").CopyTo(s);
            File.WriteAllText(Path.Combine(dir, "Broken.xml"), "radialGauge");
            File.WriteAllText(Path.Combine(dir, "Other.xml"), "<gauges/>");

            var items = new List<LoadTemplateForm.Item>();
            var groups = new List<string>();
            // The scan appends to the lists placed in these fields, so the test reads the results
            // straight from its own lists.
            var load = Dialog<LoadTemplateForm>("_kind", GaugeKind.Radial, "_resgauges", items, "_groupsgauges", groups);
            // Scanning for radial templates keeps only Dial, named by its file name without
            // extension, and records group Dials once. Broken.xml is skipped during the scan even
            // though reading its kind directly throws XmlException.
            Call(load, "ScanFiles", dir, "Dials");
            Assert.Equal("Dial", Assert.Single(items).text);
            Assert.Equal(new[] { "Dials" }, groups);
            Assert.Throws<XmlException>(() => Call(load, "GetGaugeKind", File.OpenRead(Path.Combine(dir, "Broken.xml"))));

            var all = new List<NewGaugeForm.GalleryItem>();
            groups.Clear();
            // The gallery keeps gauges of both kinds, tagged 1 for linear and 0 for radial, and
            // skips the non-XML file and the plain gauges document.
            Call(Dialog<NewGaugeForm>("_items", all, "_groups", groups), "ScanFiles", dir, GalleryStrings.DefaultGroup);
            Assert.Equal(new[] { "Bar/1", "Dial/0" }, all.Select(i => i.name + "/" + i.kind).OrderBy(n => n));
            Assert.Equal(new[] { GalleryStrings.DefaultGroup }, groups);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TemplateLoadsIntoAGaugeOfItsKindOnly()
        {
            var c = NewContainer();
            var g = new C1RadialGauge();
            c.Gauges.Add(g);
            // Loading the radial template replaces the gauge's content: marks then labels, one
            // sector face shape and pointer value 25.
            g.Load(Template("Basic.Radial.xml"));
            Assert.Equal(new[] { typeof(CynoLioMarks), typeof(CynoLioLabels) }, g.Decorators.Cast<object>().Select(o => o.GetType()));
            Assert.IsType<CynoLioSector>(Assert.Single(g.FaceShapes));
            Assert.Equal(25, g.Pointer.Value);

            // A template of another kind is rejected with XmlException.
            Assert.Throws<XmlException>(() => new C1LinearGauge().Load(Template("Basic.Radial.xml")));

            var doc = new XmlDocument();
            doc.Load(Template("Container.xml"));
            var c2 = NewContainer();
            // A container template loads from an XmlDocument and brings its single radial gauge
            // along.
            c2.Load(doc);
            Assert.Equal(25, Assert.IsType<C1RadialGauge>(Assert.Single(c2.Gauges)).Pointer.Value);
        }

        [Fact]
        public void GalleryCreatesTheChosenGaugeThroughTheDesignerHost() => OnSurface(host =>
        {
            // With _DesignerHost set, the gallery creates the gauge through the host, so it is
            // sited in the host's container and gets LinearGaugeDesigner; with that field left
            // null, the radial gauge is created without a site.
            var g = (C1LinearGauge)Call(Dialog<NewGaugeForm>("_DesignerHost", host), "CreateLinearGauge");
            Assert.Same(host.Container, g.Site.Container);
            Assert.IsType<LinearGaugeDesigner>(host.GetDesigner(g));
            Assert.Null(((CynoLioBase)Call(Dialog<NewGaugeForm>(), "CreateRadialGauge")).Site);
        });

        [Fact]
        public void GaugeDesignerOnADesignSurfaceOffersTheGaugeVerbs() => OnSurface(host =>
        {
            var g = (C1RadialGauge)host.CreateComponent(typeof(C1RadialGauge), "radialGauge1");
            var d = Assert.IsType<RadialGaugeDesigner>(host.GetDesigner(g));
            Assert.Equal(GaugeKind.Radial, d.GetTemplateType());
            // Nine verbs in all; the item editor verb starts disabled, and index 5 is Load From
            // Template.
            Assert.Equal(9, d.Verbs.Count);
            Assert.Equal(DesignStrings.Action.LaunchItemEditor, d.Verbs[0].Text);
            Assert.False(d.Verbs[0].Enabled);
            Assert.Equal(DesignStrings.Action.LoadFromTemplate, d.Verbs[5].Text);
            // "Load From Template" opens the dialog, whose preview stops at the licence check.
            Assert.Throws<LicenseException>(() => d.Verbs[5].Invoke());
            Assert.False(GaugeDesignHost.IsRuntimeModeForHost(host));   // not debugging: edits allowed
            var l = host.CreateComponent(typeof(C1LinearGauge), "linearGauge1");
            Assert.Equal(GaugeKind.Linear, Assert.IsType<LinearGaugeDesigner>(host.GetDesigner(l)).GetTemplateType());

            // Save To XML writes the gauge's file; the template dialog reads it back as a document.
            string dir = TempFolder(), file = Path.Combine(dir, "radialGauge1.xml");
            g.Pointer.Value = 60;
            // Save writes the file to disk. Reading it back shows GetGaugeKind accepts a saved
            // gauge as a template, and loading it into a second gauge restores the pointer value
            // 60.
            g.Save(file);
            Assert.Equal(GaugeKind.Radial, Call(Dialog<LoadTemplateForm>(), "GetGaugeKind", File.OpenRead(file)));
            var g2 = (C1RadialGauge)host.CreateComponent(typeof(C1RadialGauge), "radialGauge2");
            var doc = new XmlDocument();
            doc.Load(file);   // as the dialog previews a file template
            g2.Load(doc);
            Assert.Equal(60, g2.Pointer.Value);
            Directory.Delete(dir, true);

            // The designer is the context its verbs give the collection editors: changes are reported on the gauge.
            var ctx = (ITypeDescriptorContext)d;
            Assert.Same(g, ctx.Instance);
            // The designer serves itself as IWindowsFormsEditorService, so a UITypeEditor opened
            // with the designer as provider talks back to it.
            Assert.Same(d, ((IServiceProvider)d).GetService(typeof(IWindowsFormsEditorService)));
            var seen = new List<object>();
            var ccs = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
            ccs.ComponentChanging += (s, e) => seen.Add(e.Component);
            ccs.ComponentChanged += (s, e) => seen.Add(e.Component);
            // OnComponentChanging returns true to allow the change, and both notifications name
            // the gauge itself, not the designer.
            Assert.True(ctx.OnComponentChanging());
            ctx.OnComponentChanged();
            Assert.Equal(new[] { g, g }, seen);
        });

        [Fact]
        public void HatchStyleEditorListsEveryStyleAndPaintsItsSwatch()
        {
            var editor = new HatchStyleEditor();
            OnSurface(host =>
            {
                var d = host.GetDesigner(host.CreateComponent(typeof(C1RadialGauge), "radialGauge1"));
                // The designer stands in as both context and provider; the value handed in comes
                // back unchanged, and the editor keeps its list box in a private field, read
                // below.
                Assert.Equal(CynoLioHatchStyle.DiagonalCross, editor.EditValue((ITypeDescriptorContext)d, (IServiceProvider)d, CynoLioHatchStyle.DiagonalCross));
            });
            var list = (ListBox)typeof(HatchStyleEditor).GetField("_listBox", Private).GetValue(editor);
            // Every CynoLioHatchStyle name is listed in the order Enum.GetNames gives, and the
            // current value is preselected.
            Assert.Equal(Enum.GetNames(typeof(CynoLioHatchStyle)), list.Items.Cast<string>());
            Assert.Equal("DiagonalCross", list.SelectedItem);

            using (var b = new Bitmap(16, 16))
            using (var gr = Graphics.FromImage(b))
            {
                // Red is cleared first, so any pixel the editor leaves unpainted stays red.
                gr.Clear(Color.Red);
                editor.PaintValue(new PaintValueEventArgs(null, CynoLioHatchStyle.Horizontal, gr, new Rectangle(0, 0, 16, 16)));
                // Horizontal lines in the window colours fill the whole swatch cell.
                Func<int, int, bool> ink = (x, y) => Near(b.GetPixel(x, y), SystemColors.WindowText);
                // Horizontal hatch: at least one row is entirely WindowText while no column is,
                // which tells horizontal lines apart from vertical or cross patterns.
                Assert.Contains(Enumerable.Range(0, 16), y => Enumerable.Range(0, 16).All(x => ink(x, y)));
                Assert.DoesNotContain(Enumerable.Range(0, 16), x => Enumerable.Range(0, 16).All(y => ink(x, y)));
                Assert.False(Near(b.GetPixel(15, 15), Color.Red));
            }
        }

        [Fact]
        public void ItemNameEditorsListTheNamesTheEditedItemCanReach()
        {
            var c = NewContainer();
            var g = new C1RadialGauge();
            c.Gauges.Add(g);
            var dial = new CynoLioSector { Name = "Dial" };
            g.FaceShapes.Add(dial);
            g.CoverShapes.Add(new CynoLioCaption { Name = "Title" });   // not a filled shape: no clipping source
            c.FaceShapes.Add(new CynoLioRectangle { Name = "Frame" });
            c.CoverShapes.Add(new CynoLioRectangle { Name = "Dial" });
            var clip = new CynoLioClipping();
            dial.Clippings.Add(clip);
            g.CommonFonts.Add(new CommonFont { Name = "Big" });
            c.CommonFonts.Add(new CommonFont { Name = "Small" });
            g.ColorMaps.Add(new CommonColorMap { Name = "Heat" });
            g.ImageMaps.Add(new CommonImageMap { Name = "Icons" });
            g.CommonImages.Add(new CommonImage { Name = "Logo" });
            var labels = new CynoLioLabels();
            g.Decorators.Add(labels);

            // The shape-name editor yields Dial then Frame without the caption Title. Fonts
            // combine the gauge's Big and the container's Small in that order, while colour maps,
            // image maps and common images come from the gauge.
            Assert.Equal(new[] { "Dial", "Frame" }, Names(new GaugeShapeNameEditor(), clip));
            Assert.Equal(new[] { "Big", "Small" }, Names(new CommonFontNameEditor(), labels));
            Assert.Equal(new[] { "Heat" }, Names(new ColorMapNameEditor(), labels));
            Assert.Equal(new[] { "Icons" }, Names(new ImageMapNameEditor(), labels));
            Assert.Equal(new[] { "Logo" }, Names(new CommonImageNameEditor(), g.Pointer.CustomImage));
            Assert.Equal(new[] { "stale" }, Names(new ColorMapNameEditor(), clip));   // other items: nothing added
        }

        static object[] Names(ItemNameEditor editor, object instance)
        {
            var list = new ArrayList { "stale" };   // each fill starts from an empty list
            // FillItemNames receives the edited instance and fills the list; the leftover entry
            // shows whether the list was cleared.
            editor.FillItemNames(instance, list);
            return list.ToArray();
        }

        static object Rebuilt(object value, bool complete)
        {
            // Asks the value's type converter for an InstanceDescriptor, the constructor call
            // designer code would emit. IsComplete tells whether that call alone rebuilds the
            // object, and Invoke runs it to give a copy.
            var id = (InstanceDescriptor)TypeDescriptor.GetConverter(value).ConvertTo(value, typeof(InstanceDescriptor));
            Assert.Equal(complete, id.IsComplete);
            return id.Invoke();
        }

        [Fact]
        public void ConvertersGiveTheConstructorCallForDesignerCode()
        {
            // The three-argument constructor carries every clipping setting, so the descriptor is
            // complete.
            var clip = (CynoLioClipping)Rebuilt(new CynoLioClipping("Frame", CynoLioClipOperation.Exclude, 0.5), true);
            Assert.Equal(new object[] { "Frame", CynoLioClipOperation.Exclude, 0.5 }, new object[] { clip.ShapeName, clip.Operation, clip.ScaleFactor });

            // The four-argument form (value, pointer index, colour, opacity) round-trips, and
            // ViewTag matches the original's.
            var vc = new CynoLioValueColor(30, 1, Color.Red, 0.5);
            var vc2 = (CynoLioValueColor)Rebuilt(vc, true);
            Assert.Equal(new object[] { 30.0, 1, Color.Red, 0.5, vc.ViewTag }, new object[] { vc2.Value, vc2.PointerIndex, vc2.Color, vc2.Opacity, vc2.ViewTag });

            // The value image is built empty; its properties are written after the constructor.
            Assert.IsType<CynoLioValueImage>(Rebuilt(new CynoLioValueImage(), false));
        }

        [Fact]
        public void CollectionEditorsOfferTheItemTypesOfTheirCollection()
        {
            var g = new C1RadialGauge();
            var range = new CynoLioRange();
            // Each collection's editor lists exactly the item types Add may create, in this order.
            Assert.Equal(new[] { typeof(CynoLioMarks), typeof(CynoLioLabels), typeof(CynoLioRange), typeof(CynoLioSingleMark), typeof(CynoLioSingleLabel) }, NewTypes(g, "Decorators"));
            Assert.Equal(new[] { typeof(CynoLioRectangle), typeof(CynoLioSector), typeof(CynoLioSegment), typeof(CynoLioCaption) }, NewTypes(g, "FaceShapes"));
            Assert.Equal(new[] { typeof(CynoLioPointer) }, NewTypes(g, "MorePointers"));
            Assert.Equal(new[] { typeof(CynoLioCapCircle) }, NewTypes(g.Cap, "MoreCircles"));
            Assert.Equal(new[] { typeof(CynoLioClipping) }, NewTypes(range, "Clippings"));
            Assert.Equal(new[] { typeof(CynoLioValueColor) }, NewTypes(range, "ValueColors"));
            // The gauge collection's editor is found from the collection type rather than from a
            // property, so NewTypes takes it as owner directly.
            var gauges = TypeDescriptor.GetEditor(typeof(GaugeCollection), typeof(UITypeEditor));
            Assert.Equal(new[] { typeof(C1RadialGauge), typeof(C1LinearGauge) }, NewTypes(gauges, null));
        }

        // The designer's verbs open a collection's editor through its property; Add offers NewItemTypes.
        static Type[] NewTypes(object owner, string property)
        {
            // With a property name, the editor comes from that property's descriptor; a null name
            // means owner already is the editor.
            object editor = property == null ? owner : TypeDescriptor.GetProperties(owner)[property].GetEditor(typeof(UITypeEditor));
            // NewItemTypes is protected on CollectionEditor, hence reflection with NonPublic.
            return (Type[])typeof(CollectionEditor).GetProperty("NewItemTypes", Private).GetValue(editor, null);
        }
    }
}
