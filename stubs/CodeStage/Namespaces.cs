// Stand-in for the anti-cheat plug-in's Detectors and Common namespaces: src/ imports them but uses nothing from them.
namespace CodeStage.AntiCheat.Detectors
{
}

namespace CodeStage.AntiCheat.Common
{
}
