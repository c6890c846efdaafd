// The start: plays the level from the keys named on standard input, a line at a time ("D W x10": held for 10 frames).
using System;
using System.Linq;
using UnityEngine;

Level.Load(0);
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    int frames = 1;
    // A last word xN holds the keys for N frames, and "-" names no key, so "- x5" just waits five
    // frames.
    if (words.Length > 0 && words[^1].StartsWith('x'))
    {
        frames = int.Parse(words[^1][1..]);
        words = words[..^1];
    }
    KeyCode[] keys = words.Where(w => w != "-").Select(Enum.Parse<KeyCode>).ToArray();
    for (int i = 0; i < frames; i++)
        Engine.Frame(keys);
    Vector3 at = Level.player.transform.position;
    Console.WriteLine($"t={Time.time:0.00} player ({at.x:0.00}, {at.y:0.00})");
}
