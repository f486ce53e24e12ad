/*
 * Reads the process command line once, through a lazily created shared instance, into the calling
 * application path, the licensing mode and the parameter count. As a side effect it copies the
 * user name, first name and mail address into DiagnosticInfo. Each argument is recognised by a
 * four-character prefix such as "pth=", and the rest of the argument is its value.
 */
using Shared.Lizenz;
using System;
using CommonLib.Shared;

namespace LicenceManager
{
    internal class ArgsManager
    {
        private static ArgsManager instance;

        public static ArgsManager Instance => instance ?? (instance = new ArgsManager());

        public string CallingAppPath { get; private set; }
        public LicensingModus Modus { get; private set; }
        public int ParamCount { get; private set; }

        public ArgsManager()
        {
            // Protection is the default and stays so unless a "mod=" argument says otherwise.
            Modus = LicensingModus.Protection;
            ReadArguments();
        }

        private void ReadArguments()
        {
            string[] args = Environment.GetCommandLineArgs();
            // The first element is the executable path, so it is not counted as a parameter.
            ParamCount = args.Length - 1;
            foreach (string arg in args)
            {
                if (arg != null && arg.Length > 4)
                {
                    string argString = arg.Trim();

                    // Prefixes are matched case-sensitively, unknown prefixes are ignored, and a
                    // repeated key keeps its last value.
                    switch (argString.Substring(0, 4))
                    {
                        case "pth=":
                            CallingAppPath = GetValue(argString);
                            break;

                        case "uln=":
                            DiagnosticInfo.UserName = GetValue(argString);
                            break;

                        case "ufn=":
                            DiagnosticInfo.UserVorame = GetValue(argString);
                            break;

                        case "uem=":
                            DiagnosticInfo.UserMailAddress = GetValue(argString);
                            break;

                        case "mod=":

                            // Only "Upgrade" in any letter case selects Upgrade, so "mod=upgrade"
                            // does, while "mod=Up" falls back to Protection.
                            if (string.Compare(GetValue(argString), "Upgrade", StringComparison.OrdinalIgnoreCase) == 0)
                                Modus = LicensingModus.Upgrade;
                            else
                                Modus = LicensingModus.Protection;
                            break;
                    }
                }
            }
        }

        private string GetValue(string param)
        {
            // For example, "pth=C:\App" gives "C:\App".
            return param.Remove(0, 4);
        }
    }
}
