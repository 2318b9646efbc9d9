/*
 * The module's session data type, which adds no fields of its own.
 */
namespace Celeste.Mod.shithelper {
    public class shithelperModuleSession : EverestModuleSession {
    }
}
