/*
 * Per-session state type for the module; it currently adds no fields.
 */
namespace Celeste.Mod.shittyhelper;

public class shittyhelperModuleSession : EverestModuleSession
{
}
