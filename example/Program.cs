using System;

// dotnet run --project example [scene]: loads the scene (default "Level 1") and reads commands
// from standard input until it ends.
Console.WriteLine(Host.Start(args.Length > 0 ? args[0] : "Level 1"));
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine(Host.Run(line));
}
