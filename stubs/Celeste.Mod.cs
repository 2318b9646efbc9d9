// Stand-in for the game's mod loader, written from what this project calls: the module base class and
// its data slots, the log levels, and the attribute that names a map entity. Not the real loader.
using System;

namespace Celeste.Mod
{
    /// <summary>
    /// The loader creates a module, fills its slots with new objects of its three types, then calls Load.
    /// </summary>
    public abstract class EverestModule
    {
        public EverestModuleSettings _Settings;
        public EverestModuleSession _Session;
        public EverestModuleSaveData _SaveData;

        public virtual Type SettingsType => null;
        public virtual Type SessionType => null;
        public virtual Type SaveDataType => null;

        public abstract void Load();
        public abstract void Unload();
    }

    public abstract class EverestModuleSettings
    {
    }

    public abstract class EverestModuleSession
    {
    }

    public abstract class EverestModuleSaveData
    {
    }

    public enum LogLevel
    {
        Verbose,
        Info
    }

    /// <summary>
    /// Nothing here writes a log, so a level that is set has nothing to filter.
    /// </summary>
    public static class Logger
    {
        public static void SetLogLevel(string tag, LogLevel level)
        {
        }
    }
}

namespace Celeste.Mod.Entities
{
    /// <summary>
    /// The ids under which the loader builds this class from a room's data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomEntityAttribute : Attribute
    {
        public string[] IDs { get; }

        public CustomEntityAttribute(params string[] ids)
        {
            IDs = ids;
        }
    }
}
