// The example: plays the host. It builds the scene, then reads one command a line from standard input (see README).
Scene.Build();
string line;
while ((line = System.Console.ReadLine()) != null)
{
    Host.Do(line);
}
