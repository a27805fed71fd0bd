using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Information about this assembly is defined by the following attributes. 

[assembly: AssemblyTitle("MSGWriter")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("MSGWriter")]
[assembly: AssemblyCopyright("Copyright 2011, 2020 Contoso Ltd.")]
[assembly: AssemblyTrademark("")]

// This sets the default COM visibility of types in the assembly to invisible.
// If you need to expose a type to COM, use [ComVisible(true)] on that type.
[assembly: ComVisible(false)]

// The assembly version has following format :
//
// Major.Minor.Build.Revision
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
