// Stand-in for the namespaces of outside libraries and lost helpers that src imports but takes nothing from.
namespace ExtensionMethods { }
namespace StringExtension { }
namespace SS.Common { }
namespace Reporting { }
namespace Chronos { }
namespace PathologicalGames { }
namespace UnityStandardAssets.ImageEffects { }
