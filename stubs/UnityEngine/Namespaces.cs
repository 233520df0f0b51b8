// Stand-in for Unity's engine (UnityEngine), part: namespaces src imports without using anything from them.
// A namespace is seen from another assembly only when it holds a type, so each holds an internal marker.
namespace UnityEngine.UI { internal static class Namespace { } }
namespace UnityEngine.EventSystems { internal static class Namespace { } }
namespace UnityEngine.PlugIn { internal static class Namespace { } }
namespace UnityEngine.SceneManagement { internal static class Namespace { } }
