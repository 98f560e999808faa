// Stand-in for NetFwTypeLib, the Windows Firewall COM interop, which cannot be had under Mono (no COM).
// NativeMethods.cs names this namespace in a using directive and calls nothing in it.
namespace NetFwTypeLib
{
}
