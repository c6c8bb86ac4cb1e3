// The start of the stand-in host: runs the app on the phone's stand-in and reads commands, one a
// line, from standard input, printing the screen after each.
using System;
using QualaRex.Host;

string service = null;
for (var i = 0; i < args.Length - 1; i++)
    if (args[i] == "--service")
        service = args[i + 1];

var phone = new Phone(service);
Console.Write(phone.Screen());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.TrimStart().StartsWith("#"))
        continue;
    Console.WriteLine("> " + line.Trim());
    Console.Write(phone.Do(line));
}
