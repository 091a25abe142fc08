/// <summary>
/// The way a pipe is entered: running into its side or crouching on its top.
/// </summary>
public enum IEntry {
    Horiziontal,
    Vertical
}
