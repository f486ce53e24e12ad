/*
 * Tests the licence helper: how ArgsManager parses key=value command-line arguments, that the
 * helper program exits at once without arguments, and how LicenceKey normalises and rejects keys.
 * ArgsManager reads the process's own arguments, so Parse swaps the Mono runtime's argument list
 * for each construction and restores it afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using CommonLib.Shared;
using LicenceManager;
using Shared.Lizenz;
using Xunit;

namespace Dortetia.Tests.Licence
{
    public class LicenceTests
    {
        /// <summary>
        /// ArgsManager reads Environment.GetCommandLineArgs(); under Mono the runtime's argument
        /// list is set for the parse and restored afterwards.
        /// </summary>
        [DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        private static ArgsManager Parse(params string[] args)
        {
            string[] original = Environment.GetCommandLineArgs();
            mono_runtime_set_main_args(args.Length, args);
            try
            {
                return new ArgsManager();
            }
            finally
            {
                // Restoring in finally puts the real arguments back even if the constructor
                // throws.
                mono_runtime_set_main_args(original.Length, original);
            }
        }

        [Fact]
        public void ArgsManager_LiestDieArgumenteDesHauptprogramms()
        {
            // The first entry is the program name and is not counted. Seven entries, including the
            // trailing empty string, give a ParamCount of 6.
            ArgsManager args = Parse("flslicman.exe", "pth=/opt/dortetia/Dortetia.exe", "uln=Muster", "ufn=Max",
                "uem=max@example.org", "mod=upgrade", "");

            Assert.Equal(6, args.ParamCount);
            Assert.Equal("/opt/dortetia/Dortetia.exe", args.CallingAppPath);
            Assert.Equal(LicensingModus.Upgrade, args.Modus);
            Assert.Equal("Muster", DiagnosticInfo.UserName);
            Assert.Equal("Max", DiagnosticInfo.UserVorame);
            Assert.Equal("max@example.org", DiagnosticInfo.UserMailAddress);
        }

        [Fact]
        public void ArgsManager_LetzteWiederholungGiltUnbekanntesWirdIgnoriert()
        {
            // The later mod is expected to win and the upper-case PTH key to be ignored. Spaces
            // around an entry are trimmed, so the last pth gives /a. Six entries minus the program
            // name give 5.
            ArgsManager args = Parse("flslicman.exe", "mod=Upgrade", "mod=Protection", "pth=", "PTH=/x", "  pth=/a  ");

            Assert.Equal(5, args.ParamCount);
            Assert.Equal("/a", args.CallingAppPath);
            Assert.Equal(LicensingModus.Protection, args.Modus);
        }

        [Fact]
        public void Hilfsprogramm_OhneArgumente_EndetSofortMitNull()
        {
            // The path is quoted in case it contains spaces, and UseShellExecute is false so mono
            // is started directly rather than through the shell.
            using (Process p = Process.Start(new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "flslicman.exe") + "\"") { UseShellExecute = false }))
            {
                // WaitForExit returns false after 30 seconds, which fails the test instead of
                // leaving it hanging.
                Assert.True(p.WaitForExit(30000));
                Assert.Equal(0, p.ExitCode);
            }
        }

        [Fact]
        public void LicenceKey_ErfundenerSchluesselUndFalscheLaengeSindUngueltig()
        {
            // Dashes and the trailing space are dropped and letters are upper-cased. The first
            // three characters give the program type and the seventh, D, gives the licence type,
            // but this made-up key does not validate.
            LicenceKey erfunden = new LicenceKey("sr3ab-cdefg-hijkl-mnopq ");
            Assert.Equal("SR3ABCDEFGHIJKLMNOPQ", erfunden.Serial);
            Assert.Equal("SR3", erfunden.ProgramType);
            Assert.Equal('D', erfunden.LicenceType);
            Assert.False(erfunden.IsValid);

            // Nineteen characters instead of twenty, so the key is invalid.
            Assert.False(new LicenceKey("SR3AB-CDEFG-HIJKL-MNOP").IsValid);
        }
    }
}
