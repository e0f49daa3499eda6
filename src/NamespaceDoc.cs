// Namespaces that files of this library import but that hold no other types. Each NamespaceDoc
// class only makes its namespace exist.

namespace CalsaVel.Dao
{
    /// <summary>Data access objects.</summary>
    internal static class NamespaceDoc { }
}

namespace CalsaVel.ApplicationLog
{
    /// <summary>Application logging.</summary>
    internal static class NamespaceDoc { }
}

namespace CalsaVel.Configuration
{
    /// <summary>Application configuration.</summary>
    internal static class NamespaceDoc { }
}

namespace CalsaVel.Support.Collection
{
    /// <summary>Collection helpers; the collection classes themselves sit in CalsaVel.Support.</summary>
    internal static class NamespaceDoc { }
}

namespace CalsaVel.Support.Interface
{
    /// <summary>Support interfaces; they sit in CalsaVel.Support.</summary>
    internal static class NamespaceDoc { }
}

namespace CalsaVel.Service.Exceptions
{
    /// <summary>Service exceptions; they sit in CalsaVel.Service.</summary>
    internal static class NamespaceDoc { }
}

namespace CalsaVel.Service.Validation
{
    /// <summary>Service validation.</summary>
    internal static class NamespaceDoc { }
}
