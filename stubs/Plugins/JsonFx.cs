// Stand-in for the JsonFx library: the namespace alone, so that the game's unused
// `using JsonFx.Json;` compiles; nothing reaches a real service.

namespace JsonFx.Json
{
	// Placeholder: a namespace needs a type in it to exist. Nothing uses it.
	internal static class Placeholder
	{
	}
}
