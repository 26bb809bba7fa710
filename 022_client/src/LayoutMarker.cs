/// <summary>
/// Empty public class with sequential layout and only a parameterless constructor.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
public sealed class LayoutMarker {
    public LayoutMarker() {
    }
}
