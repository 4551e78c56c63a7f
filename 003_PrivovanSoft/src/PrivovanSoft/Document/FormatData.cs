/*
 * Base for interned format objects, which count their users and drop out of their owning cache
 * when the count returns to zero.
 */
namespace PrivovanSoft.Document
{
	using System.Collections.Generic;

	internal abstract class FormatData
	{
		private FormatDataCache _owner;
		private int _refCount;

		public FormatDataCache Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public void AddRef()
		{
			_refCount++;
		}

		public void DeleteRef()
		{
			// The count never goes below zero, so an extra DeleteRef only repeats the zero check.
			if (_refCount > 0)
				_refCount--;
			if (_refCount == 0 && _owner != null)
			{
				// Detaching the owner after removal keeps a later DeleteRef from removing a
				// different entry that now holds the same hash.
				_owner.Remove(this);
				_owner = null;
			}
		}

		protected FormatData()
		{
			_refCount = 0;
			_owner = null;
		}
	}
}
