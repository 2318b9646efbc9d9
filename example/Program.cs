// Plays the host's part, as the game and its mod loader would: loads both parts' modules, then
// builds and runs the room that the script named by the first argument describes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Celeste;
using Celeste.Mod;
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;
using Monocle;

// Loads every EverestModule subclass found in the two assemblies, maps entity ids to types, then
// reads the script line by line to build a Level and drive it. Entities are added, moved, killed
// or flagged by commands, and every "step" prints each entity's position. Modules are loaded
// before the script runs and unloaded after it ends.
Assembly[] parts = [typeof(Celeste.Mod.shittyhelper.shittyhelperModule).Assembly, typeof(Celeste.Mod.shithelper.shithelperModule).Assembly];
var types = parts.SelectMany(part => part.GetTypes()).ToList();

var modules = new List<EverestModule>();
foreach (var type in types.Where(type => type.IsSubclassOf(typeof(EverestModule))))
{
    var module = (EverestModule)Activator.CreateInstance(type);
    module._Settings = (EverestModuleSettings)Activator.CreateInstance(module.SettingsType);
    module._Session = (EverestModuleSession)Activator.CreateInstance(module.SessionType);
    module._SaveData = (EverestModuleSaveData)Activator.CreateInstance(module.SaveDataType);
    module.Load();
    modules.Add(module);
    Console.WriteLine($"loaded module {type.FullName}");
}

// The three built-in ids are set first, so a CustomEntity id equal to one of them replaces it; for
// ids shared by several types, the last in GetTypes order wins.
var registry = new Dictionary<string, Type> { ["player"] = typeof(Player), ["rotateSpinner"] = typeof(RotateSpinner), ["trackSpinner"] = typeof(TrackSpinner) };
foreach (var type in types)
    foreach (var id in type.GetCustomAttribute<CustomEntityAttribute>()?.IDs ?? [])
        registry[id] = type;

var level = new Level();
Vector2 Point(string x, string y) => new(float.Parse(x), float.Parse(y));
foreach (var line in File.ReadLines(args[0]).Select(line => line.Trim()))
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // The line is trimmed first, so indented lines starting with # are skipped too.
    if (words.Length == 0 || line.StartsWith('#'))
        continue;
    switch (words[0])
    {
        // This guarded case must precede the plain one, so an unknown id is reported instead of
        // failing the registry lookup below.
        case "entity" when !registry.ContainsKey(words[1]):
            Console.WriteLine($"no entity is registered as {words[1]}: skipped");
            break;
        case "entity":
            var data = new EntityData { Position = Point(words[2], words[3]) };
            var rest = words.Skip(4);
            // "entity x 0 0 16 8 a=1" gives a 16x8 box with rest from a=1, while "entity x 0 0
            // node=32,0" keeps rest from word four.
            if (words.Length > 5 && !words[4].Contains('='))
            {
                (data.Width, data.Height) = (int.Parse(words[4]), int.Parse(words[5]));
                rest = words.Skip(6);
            }
            var pairs = rest.Select(word => word.Split('=', 2)).ToList();
            // Nodes keep script order; every other pair becomes a string value, and a repeated key
            // makes ToDictionary throw.
            data.Nodes = pairs.Where(pair => pair[0] == "node").Select(pair => pair[1].Split(',')).Select(xy => Point(xy[0], xy[1])).ToArray();
            data.Values = pairs.Where(pair => pair[0] != "node").ToDictionary(pair => pair[0], pair => (object)pair[1]);
            // Offset is zero, so script positions are used as given; the entity wakes on the next
            // Update.
            level.Add((Entity)Activator.CreateInstance(registry[words[1]], data, Vector2.Zero));
            break;
        case "move":
            // If no Player has been added, GetEntity returns null and this throws.
            level.Tracker.GetEntity<Player>().Position = Point(words[1], words[2]);
            break;
        case "die":
            level.Tracker.GetEntity<Player>().Dead = true;
            break;
        case "flag":
            // Any word other than "on" clears the flag.
            level.Session.SetFlag(words[1], words[2] == "on");
            break;
        case "step":
            // At 1/60 s per frame, "step 60" turns a RotateSpinner half a circle; zero or less
            // runs no frame but still prints.
            for (int i = int.Parse(words[1]); i > 0; i--)
                level.Update();
            Console.WriteLine($"after {line}:");
            foreach (var entity in level.Entities)
                Console.WriteLine($"  {entity.GetType().FullName} at ({entity.Position.X:0.##}, {entity.Position.Y:0.##}) depth {entity.Depth}");
            break;
    }
}

foreach (var module in modules)
    module.Unload();
