// Stand-in for the Spine animation runtime: only its two namespaces, which the scripts import but do not use.
namespace Spine
{
	// Placeholder: a namespace exists only with a type in it.
	internal static class NamespacePlaceholder
	{
	}
}

namespace Spine.Unity
{
	// Placeholder: a namespace exists only with a type in it.
	internal static class NamespacePlaceholder
	{
	}
}
