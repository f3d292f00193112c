using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The program's file and protocol objects are single instances, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebCamDriver.Tests
{
    internal static class TestSetup
    {
        /// <summary>Where FileIO keeps its files during the tests: LocalApplicationData points below it.</summary>
        public static string DataRoot { get; } = Path.Combine(Path.GetTempPath(), "webcamdriver-tests-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void PointDataFolderAtTemporaryFolder()
        {
            // The folder must exist, or the runtime reports no LocalApplicationData at all.
            var dataHome = Directory.CreateDirectory(Path.Combine(DataRoot, "data")).FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        }
    }
}
