// Namespaces the scripts import without using any type from them; each holds a placeholder so
// that the using directives compile.
namespace Scripts.Core.Command
{
    internal static class NamespacePlaceholder { }
}

namespace Scripts.Core.Util
{
    internal static class NamespacePlaceholder { }
}

namespace Scripts.Core.Audio
{
    internal static class NamespacePlaceholder { }
}

namespace Scripts.Core.Sound
{
    internal static class NamespacePlaceholder { }
}

namespace Scripts.Core.Message.DelegateDef
{
    internal static class NamespacePlaceholder { }
}

namespace _2048Base
{
    internal static class NamespacePlaceholder { }
}
