/*
 * Gathers the designer services reachable through the gauge's site and gives the gauge designer
 * one place to reach them, along with shared design-time state: the selected gauge, a list of
 * items, an editing flag and the status glyph. CreateFor is the only way to build a host, and it
 * returns null unless five core services are found; the menu, serialization and event-binding
 * services are optional and summed up in HasDesignServices. GaugeStatusGlyph registers itself with
 * the host in its constructor, and only after that can SetStatusText be used. Points and
 * rectangles are moved from control space into the adorner window through the behavior service
 * before hit testing or invalidation.
 */
using C1.Win.CynoLio;
using C1.Win.CynoLio.Design;
using C1.Win.CynoLio.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Windows.Forms.VisualStyles;

internal class GaugeDesignHost
{
    private CynoLio gauge;
    private CynoLioDesigner gaugeDesigner;
    private IDesignerHost designerHost;
    private IComponentChangeService componentChangeService;
    private ISelectionService selectionService;
    private BehaviorService behaviorService;
    private DesignerActionUIService designerActionUIService;
    private IMenuCommandService menuCommandService;
    private IDesignerSerializationService serializationService;
    private IEventBindingService eventBindingService;
    private GaugeStatusGlyph statusGlyph;
    private CynoLioBase selectedGauge;
    private bool hasDesignServices;
    private bool isEditing;
    private List<CynoLioBase> items;

    /// <summary>
    /// Private so that callers go through CreateFor, which checks the required services. Any
    /// service the site lacks is stored as null here.
    /// </summary>
    private GaugeDesignHost(ISite par)
    {
        this.designerHost = (IDesignerHost)par.GetService(typeof(IDesignerHost));
        this.componentChangeService = (IComponentChangeService)par.GetService(typeof(IComponentChangeService));
        this.selectionService = (ISelectionService)par.GetService(typeof(ISelectionService));
        this.behaviorService = (BehaviorService)par.GetService(typeof(BehaviorService));
        this.designerActionUIService = (DesignerActionUIService)par.GetService(typeof(DesignerActionUIService));
        this.menuCommandService = (IMenuCommandService)par.GetService(typeof(IMenuCommandService));
        this.serializationService = (IDesignerSerializationService)par.GetService(typeof(IDesignerSerializationService));
        this.eventBindingService = (IEventBindingService)par.GetService(typeof(IEventBindingService));
        // These three services are not required by CreateFor, so callers check this flag before
        // using any of them.
        this.hasDesignServices = ((this.menuCommandService != null) && (this.serializationService != null)) && (this.eventBindingService != null);
        this.items = new List<CynoLioBase>();
    }

    /// <summary>
    /// Returns null when the gauge has no site or when any of the designer host, change, selection,
    /// behavior or designer-action services is missing. Gauge and designer are assigned only on
    /// success.
    /// </summary>
    internal static GaugeDesignHost CreateFor(CynoLio parGauge, CynoLioDesigner parGaugeDesigner)
    {
        ISite site = parGauge.Site;
        if (site != null)
        {
            var host = new GaugeDesignHost(site);
            if ((((host.DesignerHost != null) && (host.ComponentChangeService != null)) && ((host.SelectionService != null) && (host.BehaviorService != null))) && (host.DesignerActionUIService != null))
            {
                host.gauge = parGauge;
                host.gaugeDesigner = parGaugeDesigner;
                return host;
            }
        }
        return null;
    }

    internal CynoLio Gauge { get { return this.gauge; } }

    internal CynoLioDesigner GaugeDesigner { get { return this.gaugeDesigner; } }

    internal IDesignerHost DesignerHost { get { return this.designerHost; } }

    internal IComponentChangeService ComponentChangeService { get { return this.componentChangeService; } }

    internal ISelectionService SelectionService { get { return this.selectionService; } }

    internal BehaviorService BehaviorService { get { return this.behaviorService; } }

    internal DesignerActionUIService DesignerActionUIService { get { return this.designerActionUIService; } }

    internal IMenuCommandService MenuCommandService { get { return this.menuCommandService; } }

    internal IDesignerSerializationService SerializationService { get { return this.serializationService; } }

    internal IEventBindingService EventBindingService { get { return this.eventBindingService; } }

    internal bool HasDesignServices { get { return this.hasDesignServices; } }

    internal GaugeStatusGlyph StatusGlyph { get { return this.statusGlyph; } set { this.statusGlyph = value; } }

    /// <summary>
    /// The gauge's top-left corner in adorner-window coordinates; the status glyph adds it to its
    /// own gauge-relative position.
    /// </summary>
    internal System.Drawing.Point GlyphOrigin { get { return this.behaviorService.ControlToAdornerWindow(this.gauge); } }

    internal CynoLioBase SelectedGauge { get { return this.selectedGauge; } set { this.selectedGauge = value; } }

    internal List<CynoLioBase> Items { get { return this.items; } }

    internal bool IsEditing { get { return this.isEditing; } set { this.isEditing = value; } }

    internal void HideDesignerUI()
    {
        this.designerActionUIService.HideUI(gauge);
    }

    /// <summary>
    /// If the change service refuses the change with any exception, the message is
    /// shown and false is returned. The caller should then leave the gauge untouched and skip
    /// EndChange.
    /// </summary>
    internal bool BeginChange(System.ComponentModel.PropertyDescriptor parPd)
    {
        try
        {
            this.componentChangeService.OnComponentChanging(this.gauge, parPd);
        }
        catch (System.Exception exc)
        {
            this.gaugeDesigner.DisplayExceptionMessage(exc);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Closes a change opened by a successful BeginChange. Old and new values are passed as null,
    /// so listeners learn only which property changed.
    /// </summary>
    internal void EndChange(System.ComponentModel.PropertyDescriptor parPd)
    {
        this.componentChangeService.OnComponentChanged(this.gauge, parPd, null, null);
    }

    /// <summary>
    /// True when no control on the parent chain is hidden or covered by a sibling at the given
    /// adorner-window point.
    /// </summary>
    internal bool IsPointUncovered(System.Drawing.Point parP)
    {
        // The loop stops once a control has no parent, so the top-level control itself is never
        // tested for visibility or overlap.
        for (Control c = this.gauge; c.Parent != null; c = c.Parent)
        {
            if ((!c.Visible) || this.IsCoveredBySibling(c, parP))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Only siblings listed before parC in the parent's Controls collection are checked; in Windows
    /// Forms those sit above it in z-order, and the loop breaks on reaching parC itself.
    /// </summary>
    private bool IsCoveredBySibling(Control parC, System.Drawing.Point parP)
    {
        bool r = false;
        foreach (Control c in parC.Parent.Controls)
        {
            if (c == parC)
            {
                break;
            }
            if (c.Visible)
            {
                var c1P = this.behaviorService.ControlToAdornerWindow(c);
                var r1 = c.Bounds;
                r1.X = c1P.X;
                r1.Y = c1P.Y;
                // Enlarging by 2 pixels on each side makes a point just outside a sibling's edge
                // still count as covered.
                r1.Inflate(2, 2); // Except for border and shadow.

                if (r1.Contains(parP))
                {
                    r = true;
                    break;
                }
            }
        }
        return r;
    }

    /// <summary>
    /// Item bounds are in gauge coordinates. They are shifted into the adorner window and grown by
    /// 5 pixels on each side, so an item at (10,10,30,20) on a gauge at adorner point (100,50)
    /// invalidates (105,55,40,30). Empty bounds invalidate nothing.
    /// </summary>
    internal void InvalidateItem(CynoLioBase parItem)
    {
        var r = parItem.Bounds;
        if (!r.IsEmpty)
        {
            var p = this.behaviorService.ControlToAdornerWindow(this.gauge);
            r.Offset(p.X, p.Y);
            r.Inflate(5, 5);
            this.behaviorService.Invalidate(r);
        }
    }

    /// <summary>
    /// Linear scan of the items list; returns true on the first match.
    /// </summary>
    internal bool ContainsItem(CynoLioBase parItem)
    {
        bool r = false;
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.items[i] == parItem)
            {
                r = true;
                break;
            }
        }
        return r;
    }

    /// <summary>
    /// Requires StatusGlyph to be set. Repaints only when the text actually changes;
    /// GetStatusBounds remeasures first if needed, and the extra pixel each side covers the border.
    /// </summary>
    internal void SetStatusText(string parS)
    {
        if (this.statusGlyph.StatusText != parS)
        {
            this.statusGlyph.StatusText = parS;
            var r = this.statusGlyph.GetStatusBounds();
            r.Inflate(1, 1);
            this.behaviorService.Invalidate(r);
        }
    }

    /// <summary>
    /// Gives the short type name, plus the component name in brackets when it has one. For example,
    /// type C1.Win.CynoLio.CynoLio named cynoLio1 gives "CynoLio [cynoLio1]".
    /// </summary>
    internal string GetDisplayName()
    {
        string r = this.gauge.GetType().ToString();
        // LastIndexOf returns -1 for a name with no dot, so the whole name is kept.
        r = r.Substring(r.LastIndexOf('.') + 1);
        string n = this.gauge.Name;
        if (n.Length > 0)
        {
            r = string.Format("{0} [{1}]", r, n);
        }
        return r;
    }

    internal bool IsRuntimeMode()
    {
        return GaugeDesignHost.IsRuntimeModeForHost(this.designerHost);
    }

    /// <summary>
    /// Uses reflection so nothing needs a compile-time reference to EnvDTE. Returns false when the
    /// type resolver, the assembly, any of the five types or the ProjectItem service is missing.
    /// </summary>
    internal static bool IsRuntimeModeForHost(IDesignerHost parDh)
    {
        var tr = parDh.GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
        if (tr == null)
        {
            return false;
        }

        var assemblyName = new System.Reflection.AssemblyName();
        assemblyName.Name = "EnvDTE";
        var asm = tr.GetAssembly(assemblyName, false);
        if (asm == null)
        {
            return false;
        }

        var t1 = asm.GetType("EnvDTE.ProjectItem", false, false);
        var t2 = asm.GetType("EnvDTE.Project", false, false);
        var t3 = asm.GetType("EnvDTE._DTE", false, false);
        // Falls back to the DTE type when _DTE is absent or declares no members.
        if ((t3 == null) || (t3.GetTypeInfo().DeclaredMembers.Count() == 0))
        {
            t3 = asm.GetType("EnvDTE.DTE", false, false);
        }
        var t4 = asm.GetType("EnvDTE.Debugger", false, false);
        var t5 = asm.GetType("EnvDTE.dbgDebugMode", false, false);
        if ((((t1 == null) || (t2 == null)) || ((t3 == null) || (t4 == null))) || (t5 == null))
        {
            return false;
        }

        var o1 = parDh.GetService(t1);
        if (o1 == null)
        {
            return false;
        }

        // Walks ProjectItem.ContainingProject.DTE.Debugger.CurrentMode through property getters.
        // Only a mode named dbgDesignMode gives false; any other mode counts as runtime.
        var o2 = t1.GetMethod("get_ContainingProject").Invoke(o1, null);
        var o3 = t2.GetMethod("get_DTE").Invoke(o2, null);
        var o4 = t3.GetMethod("get_Debugger").Invoke(o3, null);
        var o5 = t4.GetMethod("get_CurrentMode").Invoke(o4, null);
        if (Enum.GetName(t5, o5) == "dbgDesignMode")
        {
            return false;
        }
        return true;
    }
}

/// <summary>
/// Draws the status text as a rounded box just below the gauge in the adorner window. It never
/// claims the mouse, and it remeasures only when its text differs from the gauge's cached status
/// text.
/// </summary>
internal class GaugeStatusGlyph : Glyph
{
    private GaugeDesignHost designHost;
    private System.Drawing.Rectangle statusRect;
    private System.Drawing.Rectangle bounds;
    private string statusText;
    private static readonly StringFormat statusFormat;
    private static readonly bool classicLook;

    static GaugeStatusGlyph()
    {
        statusFormat = new System.Drawing.StringFormat();
        statusFormat.LineAlignment = StringAlignment.Center;
        statusFormat.Alignment = StringAlignment.Center;
        // With visual styles turned off by the user, MeasureStatus adds extra padding around the
        // text.
        if (!VisualStyleInformation.IsEnabledByUser)
        {
            classicLook = true;
        }
    }

    /// <summary>
    /// Passing null means the glyph has no Behavior. The constructor also links itself into the
    /// host, which SetStatusText relies on.
    /// </summary>
    public GaugeStatusGlyph(GaugeDesignHost parDv) : base(null)
    {
        this.designHost = parDv;
        this.designHost.StatusGlyph = this;
    }

    public override System.Drawing.Rectangle Bounds { get { return this.bounds; } }

    /// <summary>
    /// Returning null lets mouse events pass through to whatever lies beneath.
    /// </summary>
    public override Cursor GetHitTest(System.Drawing.Point parP)
    {
        return null;
    }

    public override void Paint(PaintEventArgs parV)
    {
        // Nothing is drawn when there is no text or the gauge suppresses its status.
        if ((this.statusText == null) || this.designHost.Gauge.SuppressStatus)
        {
            return;
        }
        var g = parV.Graphics;
        // A text different from the gauge's cache means statusRect is stale, so it is measured
        // again with this paint's Graphics.
        if (this.statusText != this.designHost.Gauge.CachedStatusText)
        {
            this.MeasureStatus(g);
        }
        var r = this.statusRect;

        Brush br = new LinearGradientBrush(r, System.Drawing.Color.White, System.Drawing.Color.FromArgb(226, 227, 239), LinearGradientMode.Vertical);
        Pen p = new Pen(System.Drawing.Color.FromArgb(118, 118, 118));
        GaugeStatusGlyph.DrawRoundedRect(g, br, p, r, 2);
        br.Dispose();
        p.Dispose();

        br = new SolidBrush(System.Drawing.Color.FromArgb(67, 67, 67));
        g.DrawString(this.statusText, SystemFonts.MessageBoxFont, br, r, statusFormat);
        br.Dispose();
    }

    internal string StatusText { get { return this.statusText; } set { this.statusText = value; } }

    /// <summary>
    /// Measures with a temporary Graphics from the gauge when the cached text is stale, so the
    /// caller can invalidate the right area outside a paint pass.
    /// </summary>
    internal System.Drawing.Rectangle GetStatusBounds()
    {
        if ((this.statusText != null) && (this.statusText != this.designHost.Gauge.CachedStatusText))
        {
            using (var g = this.designHost.Gauge.CreateGraphics())
            {
                this.MeasureStatus(g);
            }
        }
        return this.bounds;
    }

    /// <summary>
    /// Example: text measuring 100 by 15 grows to 101 by 17, or to 107 by 21 in the classic look,
    /// and the fractions are dropped when cast to int. The box starts at the gauge's left edge, 2
    /// pixels below its bottom.
    /// </summary>
    private void MeasureStatus(System.Drawing.Graphics parG)
    {
        var s = parG.MeasureString(this.statusText, SystemFonts.MessageBoxFont, System.Drawing.PointF.Empty, statusFormat);
        s.Width += 1;
        s.Height += 2;
        if (GaugeStatusGlyph.classicLook)
        {
            s.Width += 6;
            s.Height += 4;
        }
        this.statusRect = new System.Drawing.Rectangle(0, this.designHost.Gauge.Height + 2, (int)s.Width, (int)s.Height);
        var p = this.designHost.GlyphOrigin;
        this.statusRect.X += p.X;
        this.statusRect.Y += p.Y;
        // Width is the larger of the new width and the previous bounds width, so bounds never
        // narrow and an invalidation still covers a longer earlier text.
        this.bounds = new System.Drawing.Rectangle(this.statusRect.X, this.statusRect.Y, Math.Max(this.statusRect.Width, this.bounds.Width), this.statusRect.Height);
        // Caching the text here makes Paint and GetStatusBounds skip measuring until the text
        // changes again.
        this.designHost.Gauge.CachedStatusText = this.statusText;
    }

    /// <summary>
    /// Builds the outline clockwise from the top-left arc; each corner arc spans twice the radius,
    /// so a radius of 2 uses 4-pixel arcs. A null brush or pen skips the fill or the outline.
    /// </summary>
    private static void DrawRoundedRect(System.Drawing.Graphics parG, Brush parBr, System.Drawing.Pen parPn, System.Drawing.Rectangle parR, int parRadius)
    {
        using (var gp = new GraphicsPath())
        {
            int dr = parRadius * 2;
            gp.AddArc(parR.Left, parR.Top, dr, dr, 180, 90); // NW.
            gp.AddLine(parR.Left + parRadius, parR.Top, parR.Right - parRadius, parR.Top);
            gp.AddArc(parR.Right - dr, parR.Top, dr, dr, 270, 90); // NE.
            gp.AddLine(parR.Right, parR.Top + parRadius, parR.Right, parR.Bottom - parRadius);
            gp.AddArc(parR.Right - dr, parR.Bottom - dr, dr, dr, 0, 90); // SE.
            gp.AddLine(parR.Right - parRadius, parR.Bottom, parR.Left + parRadius, parR.Bottom);
            gp.AddArc(parR.Left, parR.Bottom - dr, dr, dr, 90, 90); // SW.
            gp.AddLine(parR.Left, parR.Bottom - parRadius, parR.Left, parR.Top + parRadius);

            var sm1 = parG.SmoothingMode;
            parG.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            if (parBr != null)
            {
                parG.FillPath(parBr, gp);
            }
            if (parPn != null)
            {
                parG.DrawPath(parPn, gp);
            }
            // Restores the caller's smoothing mode so the antialiasing does not affect later
            // drawing on the same Graphics.
            parG.SmoothingMode = sm1;
        }
    }
}
