using Example;

// The start: the server stand-in on loopback, the start-up scene, then one command a line.
var host = GameHost.Start();
host.Run(10);
Console.WriteLine("scene: " + host.Scene);
foreach (var line in host.Texts()) Console.WriteLine(line);
Console.WriteLine("ready (help lists the commands)");
string cmd;
while ((cmd = Console.ReadLine()) != null)
{
    if (cmd.Trim() == "quit") break;
    foreach (var line in host.Command(cmd)) Console.WriteLine(line);
}
host.Stop();
