using UnityEngine;

/// <summary>
/// An item with a large image to look at.
/// </summary>
public interface IPreviewable
{
	Texture2D previewImage { get; }
}
