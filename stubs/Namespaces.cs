// Empty namespaces the scripts import and never use (tweening, mod and kit libraries). Stand-ins.
namespace DG.Tweening { internal static class Unused { } }
namespace ModIO { internal static class Unused { } }
namespace roundbeargames { internal static class Unused { } }
namespace Event { internal static class Unused { } }
namespace UnityEngine.Serialization { internal static class Unused { } }
