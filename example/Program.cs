using System;
using UnityEngine;

// dotnet run --project example [scene] [platform]: loads the scene (default "Level 1") on the
// platform (default LinuxPlayer) and reads commands from standard input until it ends.
if (args.Length > 1)
{
    if (!char.IsLetter(args[1][0]) || !Enum.TryParse(args[1], out RuntimePlatform platform))
    {
        Console.WriteLine($"Unknown platform '{args[1]}': use LinuxPlayer or Android.");
        return 1;
    }
    // PlayerController.Start reads it once, so it is set before the first scene loads.
    Application.platform = platform;
}
Console.WriteLine(Host.Start(args.Length > 0 ? args[0] : "Level 1"));
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine(Host.Run(line));
}
return 0;
