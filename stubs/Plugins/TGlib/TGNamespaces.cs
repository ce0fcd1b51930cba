// Stand-in for the maker's library TGlib: namespaces the game imports without using any of their types.
namespace TGint
{
	// A namespace is only seen by another assembly when it holds a type.
	static class Namespace { }
}

namespace TGUnit
{
	// A namespace is only seen by another assembly when it holds a type.
	static class Namespace { }
}

namespace TGnet
{
	// A namespace is only seen by another assembly when it holds a type.
	static class Namespace { }
}

namespace TG.Network
{
	// A namespace is only seen by another assembly when it holds a type.
	static class Namespace { }
}

namespace TG.Serialization
{
	// A namespace is only seen by another assembly when it holds a type.
	static class Namespace { }
}
