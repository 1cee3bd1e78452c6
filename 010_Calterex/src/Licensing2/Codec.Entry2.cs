/*
 * Two non-inlined static methods on Entry2 forward to initializers: ResetState calls
 * RuntimeInitializer.Initialize, and RunPending calls ResourceResolver.EnsureInitialized.
 */
namespace Licensing2
{
	using global::System.Runtime.CompilerServices;

	internal sealed partial class Codec
	{
		internal partial class Entry2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ResetState()
			{
				Diagnostics.RuntimeInitializer.Initialize();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RunPending()
			{
				global::Bootstrap.ResourceLoading.ResourceResolver.EnsureInitialized();
			}
		}
	}
}
