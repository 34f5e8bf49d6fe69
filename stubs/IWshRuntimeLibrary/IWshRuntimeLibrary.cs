// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary, wshom.ocx) so that
// MaschinenStoppSetup builds where Windows is not: only the members its step 3 calls to put a
// shortcut on the desktop. The objects come from COM (Activator.CreateInstance of the WshShell
// CLSID), which exists on Windows only; there the project references the real COM library instead.
namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public interface IWshShortcut
    {
        string Arguments { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        string TargetPath { get; set; }
        int WindowStyle { get; set; }
        string WorkingDirectory { get; set; }
        void Save();
    }
}
