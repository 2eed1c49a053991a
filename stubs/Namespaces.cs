// Stand-in for the Kakera and Cross plugin namespaces, which the game imports without using anything from them.
namespace Kakera { internal static class Plugin { } }
namespace Cross { internal static class Plugin { } }
