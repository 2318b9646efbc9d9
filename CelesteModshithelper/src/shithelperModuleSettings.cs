/*
 * The module's settings type, which adds no options of its own.
 */
namespace Celeste.Mod.shithelper {
    public class shithelperModuleSettings : EverestModuleSettings {
    }
}
