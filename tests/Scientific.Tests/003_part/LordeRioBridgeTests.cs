extern alias lorderiobridge;

using System;
using Xunit;
using Bridge = lorderiobridge::Module1;
using static Scientific.Tests.HostMemory;

namespace Scientific.Tests.LordeRioBridge
{
    /// <summary>
    /// 003's Module1 called as its 32-bit host does: zeroed parameter blocks, inputs at their offsets, the text
    /// pointer kept in a 4-byte slot.
    /// </summary>
    public unsafe class LordeRioBridgeTests
    {
        static void AssertRefused(Exception ex)
        {
            Assert.Equal("CalterexException", ex.GetType().Name);
            Assert.Equal(1012, Reflect.ErrorNumber(ex));
        }

        // The Calculator that ComputeVB6 creates runs the coil's licence check first: with no licence the host
        // gets the refusal, and neither the failure flag nor any result is written.
        [Fact]
        public void ComputeVB6_is_refused_without_a_licence()
        {
            byte* doubles = Block(sizeof(LordeRioParametersDouble));
            byte* integers = Block(sizeof(LordeRioParametersInteger));
            *(int*)integers = 1;                      // heater
            *(int*)(integers + 4) = 6;                // geometry
            *(double*)doubles = 1200;                 // length
            *(double*)(doubles + 112) = 5000;         // air flow
            *(double*)(doubles + 136) = -5;           // air in
            *(double*)(doubles + 184) = 60;           // fluid out
            *(double*)(doubles + 192) = 80;           // fluid in
            *(int*)(integers + 60) = *(int*)(integers + 64) = -7;   // markers in the flag, the error number and the results
            for (int offset = 248; offset < sizeof(LordeRioParametersDouble); offset += 8) *(double*)(doubles + offset) = -7;

            AssertRefused(Assert.ThrowsAny<Exception>(() => Bridge.ComputeVB6((LordeRioParametersDouble*)doubles, (LordeRioParametersInteger*)integers)));
            Assert.Equal(-7, *(int*)(integers + 60));
            Assert.Equal(-7, *(int*)(integers + 64));
            for (int offset = 248; offset < sizeof(LordeRioParametersDouble); offset += 8)
                Assert.Equal(-7.0, *(double*)(doubles + offset));
        }

        [Theory]
        [InlineData("LordeRio")]
        [InlineData("Refprop")]
        public void Version_calls_are_refused_without_a_licence(string which)
        {
            byte* version = Block(sizeof(DLLVersion));
            for (int offset = 0; offset < sizeof(DLLVersion); offset += 4) *(int*)(version + offset) = -7;
            AssertRefused(Assert.ThrowsAny<Exception>(() =>
            {
                if (which == "LordeRio") Bridge.GetLordeRioVersion2((DLLVersion*)version);
                else Bridge.GetRefpropVersion2((DLLVersion*)version);
            }));
            for (int offset = 0; offset < sizeof(DLLVersion); offset += 4)
                Assert.Equal(-7, *(int*)(version + offset));
        }

        // The copy lies in memory of the host's allocator, low enough for the host's 4-byte pointer slot.
        [Fact]
        public void ConvertToNativeString_copies_the_text_with_its_terminator()
        {
            const string text = "Coil F 25x22, 2 rows";
            sbyte* copy = Bridge.ConvertToNativeString(null, text);
            Assert.True((ulong)copy < 0x80000000UL);
            Assert.Equal(text, new string(copy));
            Assert.Equal(0, copy[text.Length]);
        }

        [Fact]
        public void DeleteChar_frees_the_text_and_zeroes_slot_672()
        {
            byte* parameters = Block(sizeof(LordeRioParameters));
            uint text = (uint)Bridge.ConvertToNativeString(null, "error 1012");
            *(uint*)(parameters + 672) = text;
            Assert.True(IsMapped(text));
            Bridge.DeleteChar((LordeRioParameters*)parameters);
            Assert.False(IsMapped(text));
            Assert.Equal(0, *(int*)(parameters + 672));
        }
    }
}
