using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

// Runs frames of 0.02 s in real time until Application.Quit; each line typed is applied at the
// start of the next frame.
var typed = new ConcurrentQueue<string>();
new Thread(() =>
{
    for (var line = Console.ReadLine(); line != null; line = Console.ReadLine()) typed.Enqueue(line.Trim());
}) { IsBackground = true }.Start();

Game.Start();
var clock = Stopwatch.StartNew();
for (long frames = 1; !Engine.HasQuit; frames++)
{
    while (typed.TryDequeue(out var command)) Game.Apply(command);
    Engine.Frame(Engine.FixedStep);
    var ahead = frames * 20 - clock.ElapsedMilliseconds;
    if (ahead > 0) Thread.Sleep((int)ahead);
}
