// The project's namespaces; some scripts name them in using directives.
namespace Battlebrains
{
}

namespace Interfaces
{
}
