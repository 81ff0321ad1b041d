// Stand-in for outside plug-ins that scripts import with `using` but call nothing from: the
// namespaces FTRuntime (a Flash animation runtime) and MP.GAME, MP.NETWORK, MP.PERSISTENT. Each
// namespace only has to exist.
namespace FTRuntime
{
	internal static class Imported
	{
	}
}

namespace MP.GAME
{
	internal static class Imported
	{
	}
}

namespace MP.NETWORK
{
	internal static class Imported
	{
	}
}

namespace MP.PERSISTENT
{
	internal static class Imported
	{
	}
}
