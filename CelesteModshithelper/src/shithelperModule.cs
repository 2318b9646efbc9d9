using System;
using Monocle;


namespace Celeste.Mod.shithelper {
    public class shithelperModule : EverestModule {
        public static shithelperModule Instance { get; private set; }

        public override Type SettingsType => typeof(shithelperModuleSettings);
        public static shithelperModuleSettings Settings => (shithelperModuleSettings) Instance._Settings;

        public override Type SessionType => typeof(shithelperModuleSession);
        public static shithelperModuleSession Session => (shithelperModuleSession) Instance._Session;

        public override Type SaveDataType => typeof(shithelperModuleSaveData);
        public static shithelperModuleSaveData SaveData => (shithelperModuleSaveData) Instance._SaveData;

        public shithelperModule() {
            Instance = this;
#if DEBUG
            // debug builds use verbose logging
            Logger.SetLogLevel(nameof(shithelperModule), LogLevel.Verbose);
#else
            Logger.SetLogLevel(nameof(shithelperModule), LogLevel.Info);
#endif
        }

        public override void Load() {
        }

        public override void Unload() {
        }
    }



}
