// Reads one line of input a physics step, until the input ends or the game quits, and prints the
// level's state after each step. See the README for the line format.
using System;

Level level = new Level();
string line;
while (!level.quit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine(level.Step(line));
}
