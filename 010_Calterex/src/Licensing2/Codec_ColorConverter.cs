using ResourceLoader;
namespace Licensing2
{
	internal sealed partial class Codec
	{
		internal partial class ColorConverter
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static string DecodeSettings(bool flagA, bool flagB, bool flagC, bool flagD)
			{
				string text = null;
				if (!ModuleLoader.UnlockPayload(440))
				{
					// This variant pairs the ModeTwo source with ForwardObject; DecodeSettingsV3
					// uses the same source with ForwardPack, so the two give different
					// identifiers.
					text = (string)ForwardModeTwo(flagA, flagB, flagC, flagD);
					byte[] packed = (byte[])ForwardObject(text);
					// The packed bytes are taken before RunPending and the digest after it, so
					// moving either call across it may change the identifier.
					RunPending();
					byte[] digest = (byte[])ForwardBytes(text);
					text = "";
					// Each digest byte is written with the same format string in order, so the
					// output text stays stable for the same source data.
					for (int i = 0; i < digest.Length; i++)
					{
						text = (string)ConcatPair(text, digest[i].ToString(ModuleLoader.DecryptConfigString(31620)));
					}
					for (int j = 0; j < packed.Length; j++)
					{
						text = (string)ConcatPair(text, packed[j].ToString(ModuleLoader.DecryptConfigString(31628)));
					}
				}
				// Only the first twenty characters reach the key, so digest text, which is
				// appended before the packed text, fills them first; packed text matters only when
				// the digest text is shorter than twenty.
				text = (string)SliceText(text, 0, 20);
				// Nine slots hold five four-character groups with a separator between each pair,
				// so twenty characters become ABCD-EFGH-IJKL-MNOP-QRST when the separator is a
				// dash.
				string[] parts = new string[9];
				parts[0] = (string)SliceText(text, 0, 4);
				parts[1] = ModuleLoader.DecryptConfigString(31636);
				parts[2] = (string)SliceText(text, 4, 4);
				parts[3] = ModuleLoader.DecryptConfigString(31642);
				parts[4] = (string)SliceText(text, 8, 4);
				parts[5] = ModuleLoader.DecryptConfigString(31648);
				parts[6] = (string)SliceText(text, 12, 4);
				parts[7] = ModuleLoader.DecryptConfigString(31654);
				parts[8] = (string)SliceText(text, 16, 4);
				return (string)ConcatArray(parts);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static string DecodeSettingsAlt(bool flagA, bool flagB, bool flagC, bool flagD)
			{
				// The whole identifier comes from ForwardModeThree here, with none of the hashing,
				// slicing or grouping done by the other variants.
				return (string)ForwardModeThree(flagA, flagB, flagC, flagD);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static string DecodeSettingsLegacy(bool flagA, bool flagB, bool flagC, bool flagD)
			{
				string text = null;
				if (!ModuleLoader.UnlockPayload(444))
				{
					// The legacy variant takes its source from ForwardFlags, so its identifiers
					// never match those of the mode-based variants for the same flags.
					text = (string)ForwardFlags(flagA, flagB, flagC, flagD);
					byte[] packed = (byte[])ForwardPack(text);
					RunPending();
					byte[] digest = (byte[])ForwardBytes(text);
					text = "";
					for (int i = 0; i < digest.Length; i++)
					{
						text = (string)ConcatPair(text, digest[i].ToString(ModuleLoader.DecryptConfigString(31660)));
					}
					for (int j = 0; j < packed.Length; j++)
					{
						text = (string)ConcatPair(text, packed[j].ToString(ModuleLoader.DecryptConfigString(31668)));
					}
				}
				text = (string)SliceText(text, 0, 20);
				string[] parts = new string[9];
				parts[0] = (string)SliceText(text, 0, 4);
				parts[1] = ModuleLoader.DecryptConfigString(31676);
				parts[2] = (string)SliceText(text, 4, 4);
				parts[3] = ModuleLoader.DecryptConfigString(31682);
				parts[4] = (string)SliceText(text, 8, 4);
				parts[5] = ModuleLoader.DecryptConfigString(31688);
				parts[6] = (string)SliceText(text, 12, 4);
				parts[7] = ModuleLoader.DecryptConfigString(31694);
				parts[8] = (string)SliceText(text, 16, 4);
				return (string)ConcatArray(parts);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static string DecodeSettingsV2(bool flagA, bool flagB, bool flagC, bool flagD)
			{
				string text = null;
				if (!ModuleLoader.UnlockPayload(448))
				{
					// V2 draws on the ModeOne source with ForwardPack; the rest of the steps match
					// the other variants.
					text = (string)ForwardModeOne(flagA, flagB, flagC, flagD);
					byte[] packed = (byte[])ForwardPack(text);
					RunPending();
					byte[] digest = (byte[])ForwardBytes(text);
					text = "";
					for (int i = 0; i < digest.Length; i++)
					{
						text = (string)ConcatPair(text, digest[i].ToString(ModuleLoader.DecryptConfigString(31700)));
					}
					for (int j = 0; j < packed.Length; j++)
					{
						text = (string)ConcatPair(text, packed[j].ToString(ModuleLoader.DecryptConfigString(31708)));
					}
				}
				// Grouping reads fixed offsets up to twenty, so this cut keeps every group four
				// characters when the text has at least twenty.
				text = (string)SliceText(text, 0, 20);
				string[] parts = new string[9];
				parts[0] = (string)SliceText(text, 0, 4);
				parts[1] = ModuleLoader.DecryptConfigString(31716);
				parts[2] = (string)SliceText(text, 4, 4);
				parts[3] = ModuleLoader.DecryptConfigString(31722);
				parts[4] = (string)SliceText(text, 8, 4);
				parts[5] = ModuleLoader.DecryptConfigString(31728);
				parts[6] = (string)SliceText(text, 12, 4);
				parts[7] = ModuleLoader.DecryptConfigString(31734);
				parts[8] = (string)SliceText(text, 16, 4);
				return (string)ConcatArray(parts);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static string DecodeSettingsV3(bool flagA, bool flagB, bool flagC, bool flagD)
			{
				string text = null;
				if (!ModuleLoader.UnlockPayload(452))
				{
					text = (string)ForwardModeTwo(flagA, flagB, flagC, flagD);
					byte[] packed = (byte[])ForwardPack(text);
					RunPending();
					byte[] digest = (byte[])ForwardBytes(text);
					text = "";
					for (int i = 0; i < digest.Length; i++)
					{
						text = (string)ConcatPair(text, digest[i].ToString(ModuleLoader.DecryptConfigString(31740)));
					}
					for (int j = 0; j < packed.Length; j++)
					{
						text = (string)ConcatPair(text, packed[j].ToString(ModuleLoader.DecryptConfigString(31748)));
					}
				}
				text = (string)SliceText(text, 0, 20);
				string[] parts = new string[9];
				parts[0] = (string)SliceText(text, 0, 4);
				parts[1] = ModuleLoader.DecryptConfigString(31756);
				parts[2] = (string)SliceText(text, 4, 4);
				parts[3] = ModuleLoader.DecryptConfigString(31762);
				parts[4] = (string)SliceText(text, 8, 4);
				parts[5] = ModuleLoader.DecryptConfigString(31768);
				parts[6] = (string)SliceText(text, 12, 4);
				parts[7] = ModuleLoader.DecryptConfigString(31774);
				parts[8] = (string)SliceText(text, 16, 4);
				return (string)ConcatArray(parts);
			}
		}
	}
}
