// The game's namespaces that scripts name in using lines only; nothing is declared in them.
namespace AbilityReferences { }

namespace Assets.Scripts.Environment.Misc.UI { }
