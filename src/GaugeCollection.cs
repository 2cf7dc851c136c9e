using System;
using System.Collections;
using System.ComponentModel;
using C1.Win.CynoLio.Localization;
using Design = C1.Win.CynoLio.Design;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a collection of child gauge object.
	/// </summary>
	[Editor(typeof(C1.Win.CynoLio.Design.GaugeCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class GaugeCollection : CollectionBase
	{
		private GaugeContainer _owner;

		internal GaugeCollection(GaugeContainer owner)
		{
			_owner = owner;
		}

		internal GaugeContainer Owner
		{
			get
			{
				return _owner;
			}
		}


		/// <summary>
		/// Returns CynoLioBase object at a specified index.
		/// </summary>
		public CynoLioBase this[int index]
		{
			get
			{
				return (CynoLioBase)this.InnerList[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Returns the CynoLioBase object with the specified Name.
		/// </summary>
		/// <param name="name">The name of the CynoLioBase object to retrieve.</param>
		public C1.Win.CynoLio.CynoLioBase this[string name]
		{
			get
			{
				int i = this.IndexOf(name);
				if (i >= 0)
				{
					return (CynoLioBase)this.InnerList[i];
				}
				return null;
			}
		}

		/// <summary>
		/// Linear scan that returns the first gauge with a matching ViewTag, or null.
		/// </summary>
		internal CynoLioBase FindByViewTag(long viewTag)
		{
			foreach (CynoLioBase item in InnerList)
				if (item.ViewTag == viewTag)
					return item;
			return null;
		}

		/// <summary>
		/// Determines whether the collection contains a specific CynoLioBase object.
		/// </summary>
		public bool Contains(CynoLioBase gauge)
		{
			return InnerList.Contains(gauge);
		}

		/// <summary>
		/// Determines whether the collection contains a CynoLioBase object with the specified name.
		/// </summary>
		/// <param name="name">The name to be matched.</param>
		public bool Contains(string name)
		{
			// A null or empty name never matches.
			if (!String.IsNullOrEmpty(name))
			{
				ArrayList list = this.InnerList;
				int count = list.Count;
				for (int j = 0; j < count; j++)
				{
					if (String.Equals(name, ((CynoLioBase)list[j]).Name))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the index of a specific CynoLioBase object.
		/// </summary>
		public int IndexOf(CynoLioBase gauge)
		{
			return InnerList.IndexOf(gauge);
		}

		/// <summary>
		/// Gets the index of a object with the specified name.
		/// </summary>
		public int IndexOf(string name)
		{
			// Returns the first match only. Names are compared ordinally, and a null or empty name
			// gives -1.
			if (!String.IsNullOrEmpty(name))
			{
				ArrayList list = this.InnerList;
				int count = list.Count;
				for (int j = 0; j < count; j++)
				{
					if (String.Equals(name, ((CynoLioBase)list[j]).Name))
					{
						return j;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Adds a CynoLioBase object to the collection.
		/// </summary>
		/// <returns>The number of items in the collection.</returns>
		public int Add(CynoLioBase gauge)
		{
			return List.Add(gauge);
		}

		/// <summary>
		/// Adds an array of CynoLioBase objects to the collection.
		/// </summary>
		public void AddRange(CynoLioBase[] gauges)
		{
			// Bypasses CollectionBase hooks by writing InnerList directly. Each item is validated,
			// linked to the container, then added; there is one redraw after the loop.
			ArrayList list = this.InnerList;
			foreach (CynoLioBase gauge in gauges)
			{
				this.OnValidate(gauge);
				this.SetOwner(gauge);
				list.Add(gauge);
			}
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Inserts a CynoLioBase object at a specified index.
		/// </summary>
		public void Insert(int index, CynoLioBase gauge)
		{
			List.Insert(index, gauge);
		}

		/// <summary>
		/// Removes a specific CynoLioBase object from the collection.
		/// </summary>
		public void Remove(CynoLioBase gauge)
		{
			List.Remove(gauge);
		}

		/// <summary>
		/// Clears the collection and dispose items within.
		/// </summary>
		public void ClearAndDispose()
		{
			int n = this.Count;
			if (n > 0)
			{
				// Copied before Clear because Clear empties InnerList and OnClear detaches owners.
				// The copy keeps the gauges reachable for disposal.
				ArrayList objs = (ArrayList)this.InnerList.Clone();
				this.Clear();
				for (int i = 0; i < objs.Count; i++)
				{
					((CynoLioBase)objs[i]).Dispose();
				}
			}
		}

		/// <summary>
		/// Move a gauge from one index to another.
		/// </summary>
		/// <param name="fromIndex">Index of the gauge.</param>
		/// <param name="toIndex">Destination index for the gauge.</param>
		public void Move(int fromIndex, int toIndex)
		{
			// Reorders InnerList directly, so the remove and insert hooks do not run and the owner
			// link is kept.
			ArrayList list = this.InnerList;
			if (fromIndex < 0 || fromIndex >= list.Count)
			{
				throw new System.ArgumentOutOfRangeException("fromIndex");
			}
			else if (fromIndex != toIndex)
			{
				if (toIndex < 0 || toIndex >= list.Count)
				{
					throw new System.ArgumentOutOfRangeException("toIndex");
				}
				CynoLioBase gauge = (CynoLioBase)list[fromIndex];
				list.RemoveAt(fromIndex);
				list.Insert(toIndex, gauge);
				// Redraws the moved gauge itself, since no hook fires for a move.
				gauge.Invalidate(true);
			}
		}


		/// <summary>
		/// Call after the collection's item has been inserted.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnInsertComplete(int index, object value)
		{
			// An exception from SetOwner here makes CollectionBase undo the insert.
			this.SetOwner(value);
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Call after the collection's item has been removed.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnRemoveComplete(int index, object value)
		{
			this.ResetOwner(value);
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Call after the collection's item has been Set.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			// The old gauge is detached first, so re-setting the same gauge into its slot passes
			// the owner check.
			this.ResetOwner(oldValue);
			this.SetOwner(newValue);
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Called during Clear operation.
		/// </summary>
		protected override void OnClear()
		{
			// Runs before InnerList is emptied, so every gauge can still be detached.
			ArrayList list = this.InnerList;
			int count = list.Count;
			for (int j = 0; j < count; j++)
			{
				this.ResetOwner(list[j]);
			}
		}

		/// <summary>
		/// Called when the Clear operation is completed.
		/// </summary>
		protected override void OnClearComplete()
		{
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Clears the contents of the collection and validates newly added item.
		/// </summary>
		/// <param name="value"></param>
		protected override void OnValidate(object value)
		{
			if (!(value is CynoLioBase))
			{
				ThrowHelper.ThrowInvalidItemType("CynoLioBase");
			}
		}

		private void ResetOwner(object item)
		{
			((CynoLioBase)item).GaugeContainer = null;
		}

		private void SetOwner(object item)
		{
			CynoLioBase gauge = (CynoLioBase)item;
			// A gauge may sit in only one container; a second add throws.
			if (gauge.GaugeContainer != null)
				throw new System.ApplicationException(Strings.Common.GaugeAlreadyAdded);
			gauge.GaugeContainer = _owner;
			// At run time, a gauge that has no site is registered in the owner's container under a
			// name generated from BaseName. In design mode this step is skipped.
			if (gauge.Site == null && !_owner.IsDesignMode)
			{
				IContainer cont = _owner.Container;
				if (cont != null)
				{
					cont.Add(gauge, GaugeHelper.GetName(cont, gauge.BaseName));
				}
			}
		}
	}
}
