/*
 * Holds a node's named entries as an ordered list of EntryRecord2 and reports changes to the
 * owning NodeBase. Entries are found by name (sRFgu) or by the pair sRFgZ and sRFgy, always by a
 * linear scan that stops at the first match. Adding goes through Claim, which binds a record to
 * this collection. Removing or replacing unbinds the old record, and each change notifies the
 * owner unless the silent flag is passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

sealed class OwnedItemCollection : INamedNodeMap, System.Collections.Generic.IEnumerable<EntryItem>
{
	/// <summary>
	/// The indexer is exposed under the name Z to other languages; like GetNamedItem, it returns
	/// null rather than throwing when the name is absent.
	/// </summary>
	[System.Runtime.CompilerServices.IndexerName("Z")]
	public EntryItem this[string name]
	{
		get
		{
			return GetNamedItem( name );
		}
	}

	private readonly System.Collections.Generic.List<EntryRecord2> _attrList;

	/// <summary>
	/// Held weakly so the collection does not keep its owner alive; once the owner is collected,
	/// notifications are dropped.
	/// </summary>
	private readonly System.WeakReference<NodeBase> _prop;

	public OwnedItemCollection( NodeBase prop )
	{
		_attrList = new System.Collections.Generic.List<EntryRecord2>();
		_prop = new System.WeakReference<NodeBase>( prop );
	}

	[System.Runtime.CompilerServices.SpecialName]
	public EntryItem yCFgZ( int index )
	{
		if ( index < 0 || index >= _attrList.Count ) {
			return null;
		}
		return _attrList[index];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int yCFgZ()
	{
		return _attrList.Count;
	}

	internal void Add( EntryRecord2 item )
	{
		_attrList.Add( item );
	}

	/// <summary>
	/// Forwards the item's sRFgZ and sRFgy to the owner, passing the old value before the new one.
	/// </summary>
	internal void NotifyOwner( EntryRecord2 item, string newValue, string oldValue )
	{
		NodeBase owner = null;
		if ( _prop.TryGetTarget( out owner ) ) {
			owner.NotifyListeners( item.sRFgZ(), item.sRFgy(), oldValue, newValue );
		}
	}

	/// <summary>
	/// Removes only the first entry whose sRFgu equals name, unbinds it from this collection, and
	/// reports its sRFgC value as the old value with null as the new one.
	/// </summary>
	internal EntryItem RemoveByName( string name, bool silent )
	{
		for ( int i = 0; i < _attrList.Count; i++ ) {
			if ( string.Equals( name, _attrList[i].sRFgu() ) ) {
				EntryRecord2 attribute = _attrList[i];
				_attrList.RemoveAt( i );
				attribute.Z( (OwnedItemCollection)null );
				if ( !silent ) {
					NotifyOwner( attribute, null, attribute.sRFgC() );
				}
				return attribute;
			}
		}
		return null;
	}

	internal EntryItem RemoveByName( string name )
	{
		return RemoveByName( name, false );
	}

	internal EntryItem RemoveByKeys( string name, string path, bool silent )
	{
		for ( int i = 0; i < _attrList.Count; i++ ) {
			if ( string.Equals( path, _attrList[i].sRFgZ() )
			  && string.Equals( name, _attrList[i].sRFgy() ) ) {
				EntryRecord2 attribute
				  = _attrList[i];
				_attrList.RemoveAt( i );
				attribute.Z( (OwnedItemCollection)null );
				if ( !silent ) {
					NotifyOwner( attribute, null, attribute.sRFgC() );
				}
				return attribute;
			}
		}
		return null;
	}

	internal EntryItem RemoveByKeys( string name, string path )
	{
		return RemoveByKeys( name, path, false );
	}

	public EntryItem GetNamedItem( string name )
	{
		for ( int i = 0; i < _attrList.Count; i++ ) {
			if ( string.Equals( name, _attrList[i].sRFgu() ) ) {
				return _attrList[i];
			}
		}
		return null;
	}

	public EntryItem GetNamedItemNS( string name, string path )
	{
		for ( int i = 0; i < _attrList.Count; i++ ) {
			if ( string.Equals( path, _attrList[i].sRFgZ() )
			  && string.Equals( name, _attrList[i].sRFgy() ) ) {
				return _attrList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Claim yields null for items that are not EntryRecord2 and for records already in this
	/// collection; in those cases nothing changes and null is returned. A name match replaces the
	/// entry in place and returns the old record; otherwise the record is appended and null is
	/// returned. Notification is never suppressed here.
	/// </summary>
	public EntryItem SetNamedItem( EntryItem item )
	{
		EntryRecord2 record = Claim( item );
		if ( record != null ) {
			string name = item.u;
			for ( int i = 0; i < _attrList.Count; i++ ) {
				if ( string.Equals( name, _attrList[i].sRFgu() ) ) {
					EntryRecord2 old = _attrList[i];
					_attrList[i] = record;
					old.Z( (OwnedItemCollection)null );
					// update the cache.
					NotifyOwner( record, record.sRFgC(), old.sRFgC() );
					return old;
				}
			}
			_attrList.Add( record );
			// update the cache.
			NotifyOwner( record, record.sRFgC(), null );
		}
		return null;
	}

	/// <summary>
	/// Works like SetNamedItem but matches on the sRFgZ and sRFgy pair, and silent suppresses both
	/// notifications.
	/// </summary>
	public EntryItem Upsert( EntryItem item, bool silent )
	{
		EntryRecord2 record = Claim( item );
		if ( record != null ) {
			string path = item.Z;
			string name = item.y;
			for ( int i = 0; i < _attrList.Count; i++ ) {
				if ( string.Equals( path, _attrList[i].sRFgZ() )
					  && string.Equals( name, _attrList[i].sRFgy() ) ) {
					EntryRecord2 old = _attrList[i];
					_attrList[i] = record;
					old.Z( (OwnedItemCollection)null );
					if ( !silent ) {
						NotifyOwner( record, record.sRFgC(), old.sRFgC() );
					}
					return old;
				}
			}
			_attrList.Add( record );
			if ( !silent ) {
				NotifyOwner( record, record.sRFgC(), null );
			}
		}
		return null;
	}

	public EntryItem SetNamedItemNS( EntryItem item )
	{
		return Upsert( item, false );
	}

	/// <summary>
	/// Unlike RemoveByName, a missing name throws DomException with PROPERTY_NOT_FOUND.
	/// </summary>
	public EntryItem RemoveNamedItem( string name )
	{
		EntryItem attribute = RemoveByName( name );
		if ( attribute == null ) {
			throw new DomException( ErrorCode2.PROPERTY_NOT_FOUND );
		}
		return attribute;
	}

	public EntryItem RemoveNamedItemNS( string name, string path )
	{
		EntryItem attribute = RemoveByKeys( name, path );
		if ( attribute == null ) {
			throw new DomException( ErrorCode2.PROPERTY_NOT_FOUND );
		}
		return attribute;
	}

	public System.Collections.Generic.IEnumerator<EntryItem> GetEnumerator()
	{
		return (System.Collections.Generic.IEnumerator<EntryItem>)_attrList.GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return (System.Collections.IEnumerator)_attrList.GetEnumerator();
	}

	/// <summary>
	/// A record owned by another collection throws PROPERTY_SET_BY_USER_CANNOT_BE_REUSED; a free
	/// record is bound to this collection before it is returned.
	/// </summary>
	private EntryRecord2 Claim( EntryItem item )
	{
		EntryRecord2 record = item as EntryRecord2;
		if ( record != null ) {
			if ( record.Z() == this ) {
				return null;
			} else if ( record.Z() != null ) {
				throw new DomException( ErrorCode2.PROPERTY_SET_BY_USER_CANNOT_BE_REUSED );
			} else {
				record.Z( this );
			}
		}
		return record;
	}
}
