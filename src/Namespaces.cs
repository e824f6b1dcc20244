// Namespaces the scripts name only in using lines; nothing in them is called.
namespace Utils
{
}

namespace TelbeRio.DataCore
{
}
