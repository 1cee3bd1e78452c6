using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;
using static Scientific.Tests.HostMemory;

namespace Scientific.Tests.BelroVik
{
    /// <summary>
    /// 018's Module1 called as its 32-bit host does: zeroed blocks, inputs at their offsets, strings in 4-byte slots.
    /// </summary>
    public unsafe class BelroVikBridgeTests
    {
        /// <summary>
        /// The host is 32-bit, so each string slot holds a 4-byte pointer.
        /// </summary>
        static uint Slot(byte* block, int offset) => *(uint*)(block + offset);
        /// <summary>
        /// Widening the slot to ulong zero-extends it, so this only reads correctly if the string
        /// lies in the low 4 GB.
        /// </summary>
        static string Text(byte* block, int offset) => new string((sbyte*)(ulong)Slot(block, offset));
        static double D(byte* block, int offset) => *(double*)(block + offset);

        /// <summary>
        /// The item string slot is at offset 0 and offsets 4–7 are free, so the doubles start at 8
        /// in 8-byte steps. For example, three values land at 8, 16 and 24.
        /// </summary>
        static byte* Input(int size, string item, params double[] doubles)
        {
            byte* block = Block(size);
            Module1.CLICopy((sbyte**)block, item);
            for (int i = 0; i < doubles.Length; i++) *(double*)(block + 8 + 8 * i) = doubles[i];
            return block;
        }

        [Fact]
        public void DataBaseInfo_fills_both_string_slots_inside_the_block()
        {
            byte* info = Block(sizeof(DB_INFO) + 8);
            // Writing a known pattern past the end of DB_INFO shows whether either string is
            // stored outside the block.
            for (int i = sizeof(DB_INFO); i < sizeof(DB_INFO) + 8; i++) info[i] = 0xA5;  // guard bytes
            Assert.Equal(0, Module1.DataBaseInfo((DB_INFO*)info));
            // Offset 0 must carry the library module's version id, and offset 4 a date between
            // 2000 and now.
            Assert.Equal(typeof(ObrevelSelection.Selection).Assembly.ManifestModule.ModuleVersionId, Guid.Parse(Text(info, 0)));
            Assert.InRange(DateTime.Parse(Text(info, 4), CultureInfo.InvariantCulture), new DateTime(2000, 1, 1), DateTime.UtcNow);
            for (int i = sizeof(DB_INFO); i < sizeof(DB_INFO) + 8; i++) Assert.Equal(0xA5, info[i]);
        }

        [Fact]
        public void FanData_copies_the_item_with_its_version_and_writes_the_working_point()
        {
            // The int at offset 4, written on the next line, is the version that must be copied
            // along with the item.
            byte* input = Input(sizeof(FAN_INPUT), "FAN-250", 800, 250);
            *(int*)(input + 4) = 3;
            byte* output = Block(sizeof(FAN_OUTPUT));
            Assert.Equal(0, Module1.FanData((FAN_INPUT*)input, (FAN_OUTPUT*)output));
            Assert.Equal(800, D(output, 64));
            Assert.Equal(250, D(output, 72));
            // 800/3600 = 0.2222. Offset 88 must equal that times offset 80 over offset 112, to six
            // places.
            Assert.Equal(800 / 3600.0 * D(output, 80) / D(output, 112), D(output, 88), 6);
            Assert.Equal("IP54", Text(output, 52));
            // On success the message slot at 160 holds an empty string, not a null pointer.
            Assert.Equal("", Text(output, 160));
        }

        [Theory]
        [InlineData("FAN-999", 800, 1)]   // unknown item
        [InlineData("FAN-250", 3000, 2)]  // above the fan curve
        public void FanData_passes_the_library_error_code_through(string item, double airflow, int code)
        {
            byte* output = Block(sizeof(FAN_OUTPUT));
            Assert.Equal(code, Module1.FanData((FAN_INPUT*)Input(sizeof(FAN_INPUT), item, airflow, 250), (FAN_OUTPUT*)output));
            // On failure the message must name the item the host passed.
            Assert.Contains(item, Text(output, 160));
        }

        [Fact]
        public void EvaporatorCoilData_cools_and_dries_the_air()
        {
            byte* input = Input(sizeof(EVAPORATOR_INPUT), "DX-600", 200, 1500, 27, 50);
            *(int*)(input + 4) = -1;  // padding after the item slot, as a C host's stack leaves it
            *(double*)(input + 48) = 7; *(double*)(input + 56) = 5; *(double*)(input + 64) = 3; *(double*)(input + 72) = 45;
            byte* output = Block(sizeof(EVAPORATOR_OUTPUT));
            Assert.Equal(0, Module1.EvaporatorCoilData((EVAPORATOR_INPUT*)input, (EVAPORATOR_OUTPUT*)output));
            Assert.InRange(D(output, 24), 7, 27);
            // The sensible part alone is 1500/3600 × 1.2 × 1.006 × ΔT. The total at 48 must exceed
            // it.
            Assert.True(D(output, 48) > 1500 / 3600.0 * 1.2 * 1.006 * (27 - D(output, 24)), "latent heat adds to the sensible");
            Assert.Equal("DX-600-3R-2.5", Text(output, 96));
            Assert.Equal(0, *(int*)(output + 100));
        }

        [Fact]
        public void CoolingCoilData_balances_air_and_water()
        {
            byte* input = Input(sizeof(COIL_INPUT), "CW-600", 200, 1500, 27, 30, 30);
            *(int*)(input + 4) = -1;  // padding after the item slot, as a C host's stack leaves it
            *(double*)(input + 64) = 7; *(double*)(input + 72) = 12;
            byte* output = Block(sizeof(COIL_OUTPUT));
            Assert.Equal(0, Module1.CoolingCoilData((COIL_INPUT*)input, (COIL_OUTPUT*)output));
            double power = D(output, 80), waterFlow = D(output, 16);
            // 1 m3/h over a 5 K water rise (12 − 7) gives 1/3600 × 1000 × 4.19 × 5 = 5.82.
            Assert.Equal(power, waterFlow / 3600 * 1000 * 4.19 * 5, 6);
            Assert.Equal(D(output, 64), D(output, 72));  // dry coil: wet and dry drops agree
            Assert.Equal("Cu", Text(output, 100));
            Assert.Equal("CW-600-4R-2.1", Text(output, 128));
        }

        [Fact]
        public void CoolingCoilData_uses_the_fluid_flow_the_host_gives()
        {
            byte* input = Input(sizeof(COIL_INPUT), "CW-600", 200, 1500, 27, 30, 30);
            *(double*)(input + 64) = 7; *(double*)(input + 72) = 12; *(double*)(input + 80) = 2.5;  // water 7/12 C, 2.5 m3/h
            byte* output = Block(sizeof(COIL_OUTPUT));
            Assert.Equal(0, Module1.CoolingCoilData((COIL_INPUT*)input, (COIL_OUTPUT*)output));
            Assert.Equal(2.5, D(output, 16));
            // For example, a power of 10 gives an outlet of 7 + 36000/10475 = 10.44.
            Assert.Equal(7 + D(output, 80) * 3600 / (4.19 * 1000 * 2.5), D(output, 8), 6);  // the outlet follows that flow
        }

        [Fact]
        public void HeatRecoveryUnitWorkingPointData_fills_the_whole_block()
        {
            byte* input = Input(sizeof(HRU_INPUT), "HRU-1000", 800, 800, 150, 150, 0);
            *(int*)(input + 4) = 1;
            double[] climate = { 30, 24, -10, 21, 40, 50, 80, 30 };
            // The eight climate values fill offsets 56 to 112.
            for (int i = 0; i < climate.Length; i++) *(double*)(input + 56 + 8 * i) = climate[i];
            *(double*)(input + 120) = 30; *(double*)(input + 144) = 60; *(double*)(input + 152) = 40; *(double*)(input + 168) = 16;
            *(double*)(input + 192) = 16; *(double*)(input + 200) = 20;
            byte* output = Block(sizeof(HRU_OUTPUT));
            Assert.Equal(0, Module1.HeatRecoveryUnitWorkingPointData((HRU_INPUT*)input, (HRU_OUTPUT*)output));
            // Offset 760 is a percentage over the 31 K span from −10 to 21. For example, 70 gives
            // 11.7 at 776.
            Assert.Equal(-10 + D(output, 760) / 100 * 31, D(output, 776), 6);
            // 800/3600/0.16 = 1.3889.
            Assert.Equal(800 / 3600.0 / 0.16, D(output, 16), 6);
            Assert.Equal("592x287", Text(output, 640));
            Assert.Equal("592x287", Text(output, 680));
            Assert.Equal(1, *(int*)(output + 840));  // counterflow exchanger
            // Offset 176 must be the energetic sum of the eight band levels at 224. For example,
            // eight levels of 60 sum to 69.03.
            Assert.Equal(D(output, 176), 10 * Math.Log10(Sum(output, 224)), 6);
            Assert.Equal("CW-600-4R-2.1", Text(output, 960));
            Assert.Equal(20, D(output, 968), 6);
            Assert.Equal("", Text(output, 1004));
        }

        static double Sum(byte* output, int offset)
        {
            double sum = 0;
            // Levels are added as powers, 10^(L/10), not as plain numbers.
            for (int i = 0; i < 8; i++) sum += Math.Pow(10, D(output, offset + 8 * i) / 10);
            return sum;
        }

        [Fact]
        public void HeatRecoveryUnitNominalData_for_a_known_and_an_unknown_item()
        {
            byte* data = Block(sizeof(NOMINAL_DATA));
            Assert.Equal(0, Module1.HeatRecoveryUnitNominalData((sbyte*)Marshal.StringToHGlobalAnsi("HRU-1000"), 1, (NOMINAL_DATA*)data));
            Assert.Equal("230", Text(data, 0));
            Assert.Equal(1, *(int*)(data + 4));
            Assert.Equal(2000, D(data, 24));
            Assert.Equal("2 x 250 W", Text(data, 32));
            Assert.Equal("13 A", Text(data, 40));  // 2000 W / 230 V = 8.7 A, with 25 % margin

            byte* unknown = Block(sizeof(NOMINAL_DATA));
            // An unknown item returns 1 and leaves a message naming it at offset 56.
            Assert.Equal(1, Module1.HeatRecoveryUnitNominalData((sbyte*)Marshal.StringToHGlobalAnsi("HRU-9"), 0, (NOMINAL_DATA*)unknown));
            Assert.Contains("HRU-9", Text(unknown, 56));
        }

        [Fact]
        public void CLICopy_frees_the_previous_string_before_the_new_one()
        {
            byte* slots = Block(8);
            Module1.CLICopy((sbyte**)slots, "IP54");
            uint first = Slot(slots, 0);
            // The first copy must be freed once the slot is overwritten, otherwise every repeated
            // call leaks.
            Assert.True(IsMapped(first));
            Module1.CLICopy((sbyte**)slots, "IP55");
            Assert.False(IsMapped(first));
            Assert.Equal("IP55", Text(slots, 0));
        }

        [Fact]
        public void CLICopy_gives_an_empty_string_for_a_null_one()
        {
            byte* slots = Block(8);
            // A null input still leaves a readable pointer in the slot, so Text can dereference
            // it.
            Module1.CLICopy((sbyte**)slots, null);
            Assert.Equal("", Text(slots, 0));
        }

        // The handler that BelroVikInit adds to the domain's AssemblyResolve event is raised as the runtime raises it.
        [Fact]
        public void BelroVikInit_resolves_the_library_from_the_bridge_folder()
        {
            // The event's backing field is null when no handler is attached, which counts here as
            // an empty list.
            Delegate[] Handlers() => ((Delegate)Reflect.Get(AppDomain.CurrentDomain, "AssemblyResolve"))?.GetInvocationList() ?? new Delegate[0];
            int before = Handlers().Length;
            Module1.BelroVikInit();
            Delegate[] after = Handlers();
            // Exactly one handler is added, and it is appended last.
            Assert.Equal(before + 1, after.Length);
            var resolved = ((ResolveEventHandler)after[before])(AppDomain.CurrentDomain, new ResolveEventArgs("ObrevelSelection, Version=0.0.0.0, Culture=neutral"));
            Assert.Equal("ObrevelSelection", resolved.GetName().Name);
            Assert.Equal(Path.GetDirectoryName(typeof(Module1).Assembly.Location), Path.GetDirectoryName(resolved.Location));
        }
    }
}
