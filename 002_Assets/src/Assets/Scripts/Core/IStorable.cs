using System.Collections;

/// <summary>
/// Something whose state is saved and restored: its data is stored under its ID.
/// </summary>
public interface IStorable
{
	string storageID { get; }
	Hashtable storageData { get; set; }
	Hashtable storageDataDefaults { get; }
}
