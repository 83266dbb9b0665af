/// <summary>
/// Declares an empty class with no fields or methods, holding no data.
/// </summary>
public class ManipulateObjectAction_Storage {
}
