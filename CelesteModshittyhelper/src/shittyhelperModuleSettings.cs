/*
 * Settings type for the module; it currently defines no options.
 */
namespace Celeste.Mod.shittyhelper;

public class shittyhelperModuleSettings : EverestModuleSettings
{
}
