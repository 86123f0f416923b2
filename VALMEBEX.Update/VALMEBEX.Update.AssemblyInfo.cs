[assembly: System.Reflection.AssemblyVersion("1.0.2.6048")]
