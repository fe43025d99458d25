using System;
using System.IO;
using Xunit;

namespace Suite.Tests.LonIPCompiler
{
    public class CompilerTests
    {
        [Fact]
        public void NoLipFileGivesExitCode1()
        {
            string sOut;
            Assert.Equal(1, Programs.Run("LonIPCompiler.exe", Programs.NewFolder(), out sOut));
        }
    }
}
