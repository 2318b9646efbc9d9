/*
 * Declares Everest's module type for this mod. It names the settings, session and save-data types.
 * It also provides static, typed accessors that cast the base stores through Instance.
 */
using System;
using Celeste;
using Celeste.Mod;
using Monocle;

namespace Celeste.Mod.shittyhelper;

public class shittyhelperModule : EverestModule
{
    public static shittyhelperModule Instance { get; private set; }

    public override Type SettingsType => typeof(shittyhelperModuleSettings);
    /// <summary>
    /// These casts assume Everest has filled the stores using the declared types. Otherwise the
    /// cast throws.
    /// </summary>
    public static shittyhelperModuleSettings Settings => (shittyhelperModuleSettings)Instance._Settings;

    public override Type SessionType => typeof(shittyhelperModuleSession);
    public static shittyhelperModuleSession Session => (shittyhelperModuleSession)Instance._Session;

    public override Type SaveDataType => typeof(shittyhelperModuleSaveData);
    public static shittyhelperModuleSaveData SaveData => (shittyhelperModuleSaveData)Instance._SaveData;

    public shittyhelperModule()
    {
        // Set in the constructor so the static accessors can reach the module.
        Instance = this;
        // Enables verbose log output for this module's log tag.
        Logger.SetLogLevel("shittyhelperModule", LogLevel.Verbose);
    }

    public override void Load()
    {

    }

    public override void Unload()
    {

    }
}
