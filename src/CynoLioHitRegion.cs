using System;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.CynoLio
{
  /// <summary>
  /// The area an element covered when it was last painted, in the coordinates of the Graphics it
  /// was painted on. A drawing element (decorator, pointer, cap or shape) creates one after
  /// drawing, adds its outlines with <see cref="Add"/>, clips them with <see cref="IntersectMask"/>
  /// and hands the object to <see cref="GaugeContainer.HotSpotList"/>, which uses it to find the
  /// element under the mouse and to paint the hot brush over it.
  /// </summary>
  internal class CynoLioHitRegion : IDisposable
  {
    #region fields
    // The outlines are kept apart and tested one by one instead of being combined into one
    // Region: libgdiplus (Mono) empties a region made from an open path figure as soon as it is
    // combined with another region, while testing a point against it works everywhere.
    private object _element;
    private List<Region> _parts = new List<Region>();
    private List<Region> _masks = new List<Region>();
    private Region _combined;
    private static Graphics s_measureGraphics;
    private static readonly object s_measureLock = new object();
    #endregion fields

    #region constructor
    /// <summary>
    /// Creates an empty hit region for an element.
    /// </summary>
    /// <param name="element">The element that owns the region.</param>
    internal CynoLioHitRegion(object element)
    {
      _element = element;
    }
    #endregion constructor

    #region properties
    /// <summary>
    /// Gets the element that owns the region.
    /// </summary>
    internal object Element
    {
      get { return _element; }
    }

    /// <summary>
    /// Gets whether no outline was added.
    /// </summary>
    internal bool IsEmpty
    {
      get { return _parts.Count == 0; }
    }

    /// <summary>
    /// Gets the area as one region (the union of the outlines, intersected with the clips), or
    /// null while nothing was added. The region belongs to this object.
    /// </summary>
    internal Region HotSpotRegion
    {
      get
      {
        if (_parts.Count == 0) return null;
        if (_parts.Count == 1 && _masks.Count == 0) return _parts[0];
        if (_combined == null)
        {
          _combined = _parts[0].Clone();
          for (int n = 1; n < _parts.Count; n++)
            _combined.Union(_parts[n]);
          foreach (Region mask in _masks)
            _combined.Intersect(mask);
        }
        return _combined;
      }
    }
    #endregion properties

    #region methods
    /// <summary>
    /// Adds an outline to the region (union). The region is copied, so the caller may dispose it
    /// right away.
    /// </summary>
    /// <param name="region">The outline in device coordinates.</param>
    internal void Add(Region region)
    {
      _parts.Add(region.Clone());
      ReleaseCombined();
    }

    /// <summary>
    /// Keeps only the part of the region inside the clip that was in effect while the element was
    /// painted. The clip is copied and not disposed; an infinite clip changes nothing.
    /// </summary>
    /// <param name="clip">The clip, usually <see cref="Graphics.Clip"/>.</param>
    internal void IntersectMask(Region clip)
    {
      if (IsInfinite(clip)) return;
      _masks.Add(clip.Clone());
      ReleaseCombined();
    }

    /// <summary>
    /// Returns whether the point lies in the region.
    /// </summary>
    /// <param name="x">The x-coordinate of the point.</param>
    /// <param name="y">The y-coordinate of the point.</param>
    /// <param name="g">The graphics whose transform applies, or null for none.</param>
    internal bool Contains(int x, int y, Graphics g)
    {
      foreach (Region mask in _masks)
      {
        if (!IsVisible(mask, x, y, g)) return false;
      }
      foreach (Region part in _parts)
      {
        if (IsVisible(part, x, y, g)) return true;
      }
      return false;
    }

    /// <summary>
    /// Releases the region.
    /// </summary>
    public void Dispose()
    {
      ReleaseCombined();
      foreach (Region part in _parts)
        part.Dispose();
      _parts.Clear();
      foreach (Region mask in _masks)
        mask.Dispose();
      _masks.Clear();
    }

    private void ReleaseCombined()
    {
      if (_combined != null)
      {
        _combined.Dispose();
        _combined = null;
      }
    }

    private static bool IsVisible(Region region, int x, int y, Graphics g)
    {
      return g == null ? region.IsVisible(x, y) : region.IsVisible(x, y, g);
    }

    // Region.IsInfinite needs a Graphics; a 1x1 bitmap provides one.
    private static bool IsInfinite(Region region)
    {
      lock (s_measureLock)
      {
        if (s_measureGraphics == null)
          s_measureGraphics = Graphics.FromImage(new Bitmap(1, 1));
        return region.IsInfinite(s_measureGraphics);
      }
    }
    #endregion methods
  }
}
