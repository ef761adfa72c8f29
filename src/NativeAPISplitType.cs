/// <summary>
/// How a build's binary is split for the store.
/// </summary>
public enum NativeAPISplitType {
}
