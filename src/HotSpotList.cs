using System;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.CynoLio
{
  /// <summary>
  /// The hit regions of the elements painted by a <see cref="GaugeContainer"/>, kept per painting
  /// stage. The regions of the cached background (<see cref="StageIndex.Back"/>) and foreground
  /// (<see cref="StageIndex.Fore"/>) live as long as their cache bitmaps, while those of the
  /// <see cref="StageIndex.Content"/> stage are collected again on each paint. Elements add their
  /// regions with <see cref="Add"/> while they are painted, into the stage chosen by
  /// <see cref="Store"/>.
  /// </summary>
  internal class HotSpotList
  {
    #region fields
    private GaugeContainer _owner;
    // One list per stage, indexed by StageIndex (Back, Content, Fore); Last closes the list.
    private List<CynoLioHitRegion>[] _stages;
    private StageIndex _stage = StageIndex.Last;
    private bool _backActive;
    private bool _foreActive;
    #endregion fields

    #region constructor
    /// <summary>
    /// Creates an empty list for a container.
    /// </summary>
    /// <param name="owner">The container whose elements are listed.</param>
    internal HotSpotList(GaugeContainer owner)
    {
      _owner = owner;
      _stages = new List<CynoLioHitRegion>[(int)StageIndex.Last];
      for (int n = 0; n < _stages.Length; n++)
        _stages[n] = new List<CynoLioHitRegion>();
    }
    #endregion constructor

    #region methods
    /// <summary>
    /// Adds the hit region of an element that has just been painted to the current stage. Outside
    /// painting (after <c>Store(StageIndex.Last)</c>) the region is dropped.
    /// </summary>
    /// <param name="region">The hit region; the list takes ownership of it.</param>
    internal void Add(CynoLioHitRegion region)
    {
      if (_stage == StageIndex.Last || region.IsEmpty)
      {
        region.Dispose();
        return;
      }
      _stages[(int)_stage].Add(region);
    }

    /// <summary>
    /// Selects the stage that the following <see cref="Add"/> calls store into.
    /// <see cref="StageIndex.Last"/> closes the list.
    /// </summary>
    /// <param name="stage">The stage.</param>
    internal void Store(StageIndex stage)
    {
      _stage = stage;
    }

    /// <summary>
    /// Releases the regions of a stage, when its cache bitmap is dropped or, for
    /// <see cref="StageIndex.Content"/>, at the start of each paint. A new paint also makes the
    /// cached stages inactive until their bitmaps are drawn again (<see cref="Activate"/>,
    /// <see cref="Finish"/>).
    /// </summary>
    /// <param name="stage">The stage.</param>
    internal void Restore(StageIndex stage)
    {
      ClearList(_stages[(int)stage]);
      switch (stage)
      {
        case StageIndex.Back:
          _backActive = false;
          break;
        case StageIndex.Fore:
          _foreActive = false;
          break;
        default:
          _backActive = false;
          _foreActive = false;
          break;
      }
    }

    /// <summary>
    /// Marks the regions of the background stage active, once the background cache has been drawn.
    /// </summary>
    internal void Activate()
    {
      _backActive = true;
    }

    /// <summary>
    /// Marks the regions of the foreground stage active, once the foreground cache has been drawn.
    /// </summary>
    internal void Finish()
    {
      _foreActive = true;
    }

    /// <summary>
    /// Releases the regions of all stages, so no element is found until the next paint.
    /// </summary>
    internal void Clear()
    {
      for (int n = 0; n < _stages.Length; n++)
        ClearList(_stages[n]);
      _backActive = false;
      _foreActive = false;
    }

    /// <summary>
    /// Returns the topmost element whose region contains the point: the foreground stage is
    /// searched first, then the content, then the background, and in each the element painted
    /// last first. Elements that are not enabled (hit-testable) are passed over.
    /// </summary>
    /// <param name="x">The x-coordinate, in the coordinates the container was painted in.</param>
    /// <param name="y">The y-coordinate.</param>
    /// <param name="g">The graphics whose transform applies, or null for none.</param>
    /// <returns>The element, or null if there is none at the point.</returns>
    internal IGaugeElement GetItemAt(int x, int y, Graphics g)
    {
      foreach (List<CynoLioHitRegion> list in ActiveStages())
      {
        for (int n = list.Count - 1; n >= 0; n--)
        {
          CynoLioHitRegion region = list[n];
          IGaugeElement element = region.Element as IGaugeElement;
          if (element == null || !element.IsEnabled()) continue;
          if (region.Contains(x, y, g))
            return element;
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the topmost hit region of an element, or null if the element is not listed.
    /// </summary>
    /// <param name="item">The element.</param>
    internal CynoLioHitRegion ItemAt(IGaugeElement item)
    {
      foreach (List<CynoLioHitRegion> list in ActiveStages())
      {
        for (int n = list.Count - 1; n >= 0; n--)
        {
          if (ReferenceEquals(list[n].Element, item))
            return list[n];
        }
      }
      return null;
    }

    /// <summary>
    /// Queues a state change for every listed element, for example when the control is enabled
    /// again; the container reports them after the next paint.
    /// </summary>
    internal void RefreshAll()
    {
      foreach (IGaugeElement element in GetElements(null))
        _owner.AddWaitingState(element.GetOwner(), element, true);
    }

    /// <summary>
    /// Queues a state change for every listed element of a gauge that was enabled again.
    /// </summary>
    /// <param name="gauge">The gauge.</param>
    internal void OnGaugeEnabled(CynoLioBase gauge)
    {
      foreach (IGaugeElement element in GetElements(gauge))
        _owner.AddWaitingState(element.GetOwner(), element, true);
    }

    // The stages that can be hit, topmost first.
    private IEnumerable<List<CynoLioHitRegion>> ActiveStages()
    {
      if (_foreActive)
        yield return _stages[(int)StageIndex.Fore];
      yield return _stages[(int)StageIndex.Content];
      if (_backActive)
        yield return _stages[(int)StageIndex.Back];
    }

    // The distinct elements with an owner, of one gauge or (gauge null) of all.
    private List<IGaugeElement> GetElements(CynoLioBase gauge)
    {
      List<IGaugeElement> result = new List<IGaugeElement>();
      for (int s = 0; s < _stages.Length; s++)
      {
        foreach (CynoLioHitRegion region in _stages[s])
        {
          IGaugeElement element = region.Element as IGaugeElement;
          if (element == null || result.Contains(element)) continue;
          IGaugeHelper owner = element.GetOwner();
          if (owner == null) continue;
          if (gauge != null && !ReferenceEquals(owner, gauge)) continue;
          result.Add(element);
        }
      }
      return result;
    }

    private static void ClearList(List<CynoLioHitRegion> list)
    {
      foreach (CynoLioHitRegion region in list)
        region.Dispose();
      list.Clear();
    }
    #endregion methods
  }

  /// <summary>
  /// A state change of an element that the container holds back while a repaint is pending and
  /// reports with <see cref="GaugeContainer.SendWaitingState"/>.
  /// </summary>
  internal class WaitingState
  {
    private IGaugeHelper _helper;
    private IGaugeElement _state;

    /// <summary>
    /// Creates a waiting state.
    /// </summary>
    /// <param name="helper">The owner that reports the change (the element's gauge or the container).</param>
    /// <param name="state">The element whose state changed.</param>
    internal WaitingState(IGaugeHelper helper, IGaugeElement state)
    {
      _helper = helper;
      _state = state;
    }

    /// <summary>
    /// Gets the element whose state changed.
    /// </summary>
    internal IGaugeElement State
    {
      get { return _state; }
    }

    /// <summary>
    /// Reports the change through the owner, or through the container when there is no owner.
    /// </summary>
    /// <param name="container">The container that held the change back.</param>
    internal void Set(GaugeContainer container)
    {
      IGaugeHelper helper = _helper != null ? _helper : container;
      helper.SetHotSpotHtmlItem(_state);
    }
  }
}
