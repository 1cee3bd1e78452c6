using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Licensing
{
    internal partial class RuntimeLicenseProvider : LicenseProvider
    {
        internal sealed partial class EntropyGenerator
        {
            /// <summary>
            /// Fills the buffer from the xorshift128 state (shifts 11, 8, 19), four little-endian
            /// bytes per 32-bit word. A null buffer throws on e.Length; an empty one leaves the
            /// state unchanged.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void WriteBytes(byte[] e)
            {
                // The state is worked on in locals and written back only after the whole buffer is
                // filled.
                uint x = POEOHJOLADEEIEOLGPLMGLOFBBDMDAHDJIBJ;
                uint y = AJOIKAMCNKHELBBLKJLIKILDGHGFIGLAMGMI;
                uint z = OPAIONMEEENNBIOFAKMJHCJKEFLBLODBKHKB;
                uint w = ECKNHAEGEOLJENKDHOIIAEJNAIHOJMODDGDI;
                uint t;
                int index = 0;

                // Runs only while four whole bytes still fit. For length 6 it writes bytes 0-3 and
                // stops at index 4, because 4 < 3 is false.
                while (index < e.Length - 3)
                {
                    t = x ^ (x << 11);
                    x = y;
                    y = z;
                    z = w;
                    w = w ^ (w >> 19) ^ (t ^ (t >> 8));
                    e[index++] = (byte)(w & 0xFFu);
                    e[index++] = (byte)((w & 0xFF00u) >> 8);
                    e[index++] = (byte)((w & 0xFF0000u) >> 16);
                    e[index++] = (byte)((w & 0xFF000000u) >> 24);
                }

                // A tail of 1 to 3 bytes uses a fresh word, and the unused high bytes of that word
                // are dropped. For length 6, bytes 4 and 5 take its low two bytes. For length 4
                // this block is skipped.
                if (index < e.Length)
                {
                    t = x ^ (x << 11);
                    x = y;
                    y = z;
                    z = w;
                    w = w ^ (w >> 19) ^ (t ^ (t >> 8));
                    e[index++] = (byte)(w & 0xFFu);
                    if (index < e.Length)
                    {
                        e[index++] = (byte)((w & 0xFF00u) >> 8);
                        if (index < e.Length)
                        {
                            e[index++] = (byte)((w & 0xFF0000u) >> 16);
                            if (index < e.Length)
                            {
                                e[index] = (byte)((w & 0xFF000000u) >> 24);
                            }
                        }
                    }
                }

                // The next draw, from either method, continues from here. NextBit's cached word is
                // not refreshed by this method.
                POEOHJOLADEEIEOLGPLMGLOFBBDMDAHDJIBJ = x;
                AJOIKAMCNKHELBBLKJLIKILDGHGFIGLAMGMI = y;
                OPAIONMEEENNBIOFAKMJHCJKEFLBLODBKHKB = z;
                ECKNHAEGEOLJENKDHOIIAEJNAIHOJMODDGDI = w;
            }

            /// <summary>
            /// Returns one bit of a cached 32-bit word per call. A new word is drawn only when the
            /// counter reads 32, so each word gives 32 bits: bit 0 on the refill, then bits 1 to 31
            /// on the next 31 calls.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool NextBit()
            {
                if (GNMEMBJMAGPNBILOPLHIHOIDDGFBJCPCENDI != 32)
                {
                    // The counter rises to match the shift below, reaching 32 when bit 31 is
                    // returned.
                    GNMEMBJMAGPNBILOPLHIHOIDDGFBJCPCENDI++;
                    PAAFNLCHDPOICIJKGMAODHKFGPMHBECPJCGG = PAAFNLCHDPOICIJKGMAODHKFGPMHBECPJCGG >> 1;
                    return (PAAFNLCHDPOICIJKGMAODHKFGPMHBECPJCGG & 1u) == 1u;
                }

                // This is the same step as in WriteBytes, applied to the fields directly.
                uint t = POEOHJOLADEEIEOLGPLMGLOFBBDMDAHDJIBJ ^ (POEOHJOLADEEIEOLGPLMGLOFBBDMDAHDJIBJ << 11);
                POEOHJOLADEEIEOLGPLMGLOFBBDMDAHDJIBJ = AJOIKAMCNKHELBBLKJLIKILDGHGFIGLAMGMI;
                AJOIKAMCNKHELBBLKJLIKILDGHGFIGLAMGMI = OPAIONMEEENNBIOFAKMJHCJKEFLBLODBKHKB;
                OPAIONMEEENNBIOFAKMJHCJKEFLBLODBKHKB = ECKNHAEGEOLJENKDHOIIAEJNAIHOJMODDGDI;
                ECKNHAEGEOLJENKDHOIIAEJNAIHOJMODDGDI = ECKNHAEGEOLJENKDHOIIAEJNAIHOJMODDGDI ^ (ECKNHAEGEOLJENKDHOIIAEJNAIHOJMODDGDI >> 19) ^ (t ^ (t >> 8));
                PAAFNLCHDPOICIJKGMAODHKFGPMHBECPJCGG = ECKNHAEGEOLJENKDHOIIAEJNAIHOJMODDGDI;
                // Bit 0 of the new word is returned now, so one bit counts as consumed.
                GNMEMBJMAGPNBILOPLHIHOIDDGFBJCPCENDI = 1;
                return (PAAFNLCHDPOICIJKGMAODHKFGPMHBECPJCGG & 1u) == 1u;
            }

            /// <summary>
            /// Resource loading runs before any member of this type is used.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static EntropyGenerator()
            {
                LoadRuntimeData();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeRuntime()
            {
                Bootstrap2.Bootstrapper.Initialize();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetTickCount()
            {
                return Environment.TickCount;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue()
            {
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse()
            {
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void LoadRuntimeData()
            {
                Bootstrap.ResourceLoading.ResourceResolver.EnsureInitialized();
            }
        }

        [LicenseProvider(typeof(RuntimeLicenseProvider))]
        private partial class LicenseValidator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ValidateReferencedType()
            {
                // This checks the licence of the type whose handle comes from the fixed token,
                // through LicenseManager.Validate, which throws when no valid licence is granted.
                ValidateLicense(ToType(ResolveTypeHandle(33554506)));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public LicenseValidator()
            {
                InitializeRuntime();
                ValidateInstance((object)this);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static LicenseValidator()
            {
                LoadRuntimeData();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static RuntimeTypeHandle ResolveTypeHandle(int token)
            {
                return Metadata.TypeResolver.GetTypeHandle(token);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Type ToType(RuntimeTypeHandle e)
            {
                return Type.GetTypeFromHandle(e);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ValidateLicense(Type e)
            {
                LicenseManager.Validate(e);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue()
            {
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse()
            {
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeRuntime()
            {
                Bootstrap2.Bootstrapper.Initialize();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void LoadRuntimeData()
            {
                Bootstrap.ResourceLoading.ResourceResolver.EnsureInitialized();
            }
        }

        private partial class ProviderLicense : License
        {
            private object _licensedInstance;
            private object _licenseKey;
            /// <summary>
            /// The licensed object and the key are stored only after initialization and validation
            /// succeed, so a throw there leaves no half-built licence.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ProviderLicense(object e, string k)
            {
                InitializeRuntime();
                ValidateInstance((object)this);
                _licensedInstance = e;
                // The key is held as object and cast back in LicenseKey. A null key stays null,
                // and only a string can be stored through this constructor.
                _licenseKey = k;
            }


            public override string LicenseKey
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return (string)_licenseKey;
                }
            }

            /// <summary>
            /// Nothing is released here. The license holds only references.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Dispose()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static ProviderLicense()
            {
                LoadRuntimeData();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeRuntime()
            {
                Bootstrap2.Bootstrapper.Initialize();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue()
            {
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse()
            {
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void LoadRuntimeData()
            {
                Bootstrap.ResourceLoading.ResourceResolver.EnsureInitialized();
            }
        }
    }
}
