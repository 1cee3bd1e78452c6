using System;
using System.IO;
using Microsoft.VisualBasic.CompilerServices;
using Xunit;

namespace Scientific.Tests.GalvoFenFront
{
    public class GalvoFenTests
    {
        [Fact]
        public void StartUp_ThenExecuteCommand_ReturnsAnswerAndCopiesRequestBack()
        {
            var front = new GalvoFen.GalvoFen();
            string request = "calc;airflow=3000";

            Assert.Equal("OK", front.StartUp(AppDomain.CurrentDomain.BaseDirectory));
            Assert.Equal("OK CALC 1 field(s)", front.ExecuteCommand(ref request));
            Assert.Equal("calc;airflow=3000;handled=1", request);
        }

        [Fact]
        public void StartUp_LateBoundWithEmptyPath_FindsEngineNextToComponent()
        {
            // Bound late as a COM client does: the calling assembly is then a framework one.
            var front = new GalvoFen.GalvoFen();
            Assert.Equal("OK", NewLateBinding.LateGet(front, null, "StartUp", new object[] { "" }, null, null, null));
        }

        [Fact]
        public void ExecuteCommand_BeforeStartUp_IsFatal()
        {
            string request = "calc";

            Assert.StartsWith("FATAL: ", new GalvoFen.GalvoFen().ExecuteCommand(ref request));
            Assert.Equal("calc", request);
        }

        [Fact]
        public void StartUp_FolderWithoutEngine_IsFatal()
        {
            string folder = Path.Combine(Path.GetTempPath(), "galvofen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Assert.StartsWith("FATAL: ", new GalvoFen.GalvoFen().StartUp(folder));
            }
            finally
            {
                Directory.Delete(folder);
            }
        }
    }
}
