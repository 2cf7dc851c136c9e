using System;
using System.Collections;
using System.ComponentModel;
using Design = C1.Win.CynoLio.Design;
using System.Drawing;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a collection of child shape object.
	/// </summary>
	[Editor(typeof(C1.Win.CynoLio.Design.ShapeCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[ListBindable(false)]
	public class ShapeCollection : CollectionBase, CynoLioBaseShape.IShapeOwner
	{
		private IGaugeHelper _owner;

		internal ShapeCollection(IGaugeHelper owner)
		{
			_owner = owner;
		}

		/// <summary>
		/// The opaque flag is ignored; drawing is delegated to the host with this collection as the
		/// set of shapes.
		/// </summary>
		void IPainter.Paint(System.Drawing.Graphics g, bool opaque)
		{
			_owner.PaintCustomShapes(g, this);
		}

		/// <summary>
		/// Always false for shapes in this collection.
		/// </summary>
		bool IPainter.IsLoopingType()
		{
			return false;
		}



		/// <summary>
		/// Returns CynoLioBaseShape object at a specified index.
		/// </summary>
		public CynoLioBaseShape this[int index]
		{
			get
			{
				return (CynoLioBaseShape)this.InnerList[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Returns the CynoLioBaseShape object with the specified Name.
		/// </summary>
		/// <param name="name">The name of the CynoLioBaseShape object to retrieve.</param>
		public C1.Win.CynoLio.CynoLioBaseShape this[string name]
		{
			get
			{
				int i = this.IndexOf(name);
				if (i >= 0)
				{
					return (CynoLioBaseShape)this.InnerList[i];
				}
				return null;
			}
		}

		/// <summary>
		/// Determines whether the collection contains a specific CynoLioBaseShape object.
		/// </summary>
		public bool Contains(CynoLioBaseShape item)
		{
			return InnerList.Contains(item);
		}

		/// <summary>
		/// Determines whether the collection contains a CynoLioBaseShape object with the specified name.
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
					if (String.Equals(name, ((CynoLioBaseShape)list[j]).Name))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the index of a specific CynoLioBaseShape object.
		/// </summary>
		public int IndexOf(CynoLioBaseShape item)
		{
			return InnerList.IndexOf(item);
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
					if (String.Equals(name, ((CynoLioBaseShape)list[j]).Name))
					{
						return j;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Adds a CynoLioBaseShape object to the collection.
		/// </summary>
		/// <returns>The number of items in the collection.</returns>
		public int Add(CynoLioBaseShape item)
		{
			return List.Add(item);
		}

		/// <summary>
		/// Adds an array of CynoLioBaseShape objects to the collection.
		/// </summary>
		public void AddRange(CynoLioBaseShape[] items)
		{
			// Bypasses CollectionBase hooks by writing InnerList directly. Each item is validated,
			// linked and added here, with one host redraw after the loop.
			ArrayList list = this.InnerList;
			foreach (CynoLioBaseShape item in items)
			{
				this.OnValidate(item);
				this.SetOwner(item);
				list.Add(item);
			}
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Inserts a CynoLioBaseShape object at a specified index.
		/// </summary>
		public void Insert(int index, CynoLioBaseShape item)
		{
			List.Insert(index, item);
		}

		/// <summary>
		/// Removes a specific CynoLioBaseShape object from the collection.
		/// </summary>
		public void Remove(CynoLioBaseShape item)
		{
			List.Remove(item);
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
				// The copy keeps the shapes reachable for disposal.
				ArrayList objs = (ArrayList)this.InnerList.Clone();
				this.Clear();
				for (int i = 0; i < objs.Count; i++)
				{
					((CynoLioBaseShape)objs[i]).Dispose();
				}
			}
		}

		/// <summary>
		/// Move a shape from one index to another.
		/// </summary>
		/// <param name="fromIndex">Index of the shape.</param>
		/// <param name="toIndex">Destination index for the shape.</param>
		public void Move(int fromIndex, int toIndex)
		{
			// Reorders InnerList directly; the order in the list is the drawing z-order, and the
			// owner link is kept.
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
				CynoLioBaseShape shape = (CynoLioBaseShape)list[fromIndex];
				list.RemoveAt(fromIndex);
				list.Insert(toIndex, shape);
				// Raised after the move because no hook fires for a reorder.
				shape.OnZOrderChanged();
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
			// The old shape is detached first, so re-setting the same shape passes the owner
			// check.
			this.ResetOwner(oldValue);
			this.SetOwner(newValue);
			_owner.Invalidate(true);
		}

		/// <summary>
		/// Called during Clear operation.
		/// </summary>
		protected override void OnClear()
		{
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
			if (!(value is CynoLioBaseShape))
			{
				ThrowHelper.ThrowInvalidItemType("CynoLioBaseShape");
			}
		}

		private void ResetOwner(object item)
		{
			((CynoLioBaseShape)item).Owner = null;
		}

		private void SetOwner(object item)
		{
			CynoLioBaseShape shape = (CynoLioBaseShape)item;
			// A shape may have only one owner; adding one that is still owned elsewhere is
			// rejected.
			if (shape.Owner != null)
				ThrowHelper.ThrowItemIsAlreadyUsed("CynoLioBaseShape");
			shape.Owner = _owner;
		}
	}
}
