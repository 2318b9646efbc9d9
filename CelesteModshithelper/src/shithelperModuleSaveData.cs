/*
 * The module's save data type, which adds no fields of its own.
 */
namespace Celeste.Mod.shithelper {
    public class shithelperModuleSaveData : EverestModuleSaveData {
    }
}
