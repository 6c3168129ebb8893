using System;
using FileLoader;

// Starts the licence runtime as the larger program does, then tries each licence file named.
StreamLoader.Start();
string code = StreamLoader.GetLabel();
Console.WriteLine("Machine code: " + code);
Console.WriteLine("Matches this machine: " + StreamLoader.IsValid(code));
foreach (string path in args)
{
	StreamLoader.LoadFile(path);
	Console.WriteLine(path + " loaded: " + StreamLoader.IsLoaded);
}
