/*
 * Generic, array-backed item store with linear name lookups. It supports appending default items,
 * removing items by reference, and resetting to empty. The non-generic `ItemController` class
 * below has no members.
 */
using UnityEngine;


public abstract class ItemController<T> : MonoBehaviour where T : BaseItem, new() {	
	protected T _selectedItem;
	public T selectedItem {
		get { return _selectedItem; }
		set { _selectedItem = value; }
	}
	
	public T[] _items = new T[0];
	protected ItemController () {}
	
	protected virtual void Init () {
		_selectedItem = null;
	}
	
	public T[] itemsCopy { get { return _items.Clone () as T[]; } }
	
	public T this [string name] {
		get { return GetItem(name); }
	}
	
	public T GetItem (string name) {
		// Never matches an empty name, so `GetItem("")` is null even if some item has an empty
		// name.
		return System.Array.Find(items, (T item) => item.name == name && name != "");
	}
	
	public bool HasItem (string name) {
		// Unlike `GetItem`, this does match an empty name.
		return System.Array.Find (items, (T item) => item.name == name) != null;
	}

	public T[] items {
		get { return _items; }
		protected set { _items = value; }
	}

	/// <summary>
	/// Appends a fresh `T` built with its parameterless constructor, which the `new()` constraint
	/// requires.
	/// </summary>
	public void CreateNewItem () {
		System.Array.Resize(ref _items, items.Length+1);
		items[items.Length-1] = new T();
	}

	public void DeleteItem (T item) {
		// Removes every entry that references this item.
		items = System.Array.FindAll (items, current => current != item);
	}

	/// <summary>
	/// Also appears as a "Reset" context menu command; it empties the item array.
	/// </summary>
	[ContextMenu ("Reset")]
	protected void Reset () {
		_items = new T[0];
	}
}

public class ItemController {
}
