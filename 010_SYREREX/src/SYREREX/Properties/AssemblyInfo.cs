using System.Reflection;
using System.Runtime.InteropServices;
using SYREREX;

// The type library of this assembly is found by this GUID and version 1.2 (AOBase.GetRegisteredTypeLibs).
[assembly: Guid(GUIDs.AssemblyGuid)]
[assembly: AssemblyTitle("SYREREX")]
[assembly: AssemblyProduct("SYREREX")]
[assembly: AssemblyVersion("1.2.0.0")]
[assembly: AssemblyFileVersion("1.2.0.0")]
