/// <summary>
/// How a Facebook request ended.
/// </summary>
public enum TaskState {
    Success,
    Error,
    Cancel
}
