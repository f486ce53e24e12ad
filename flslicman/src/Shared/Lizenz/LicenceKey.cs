/*
 * Holds one license key in normalized form, together with the fields and check value that
 * LicenceExtractor reads from it. All fields are computed once in the constructor. IsValid
 * recomputes the hash of Data on each access and compares it with Hash.
 */
namespace Shared.Lizenz
{
    using System;


    internal class LicenceKey
    {
        #region Eigentschaften

        #region Member-Zugriff

        internal string Serial { get; private set; }

        internal string ProgramType { get; private set; }

        internal char LicenceType { get; private set; }

        internal byte LicencedModels { get; private set; }

        internal char KeyVersion { get; private set; }

        internal long Number { get; private set; }

        internal string Data { get; private set; }

        internal string Hash { get; private set; }

        internal LicenceKey(string licenceKey)
        {
            this.Serial = LicenceExtractor.Normalize(licenceKey);

            InitInstance();
        }

        private void InitInstance()
        {
            string progType = string.Empty;
            char progLicence = (char)0;
            byte licenceModels = 0;
            char keyVersion = (char)0;
            // Defaults that remain when extraction fails because of a wrong length; for example,
            // Number stays -1 and ProgramType stays empty.
            long number = -1;

            this.Data = LicenceExtractor.ExtractLicenceDataFromKey(this.Serial,
                                                                   ref progType,
                                                                   ref progLicence,
                                                                   ref licenceModels,
                                                                   ref keyVersion,
                                                                   ref number);

            this.ProgramType = progType;
            this.LicenceType = progLicence;
            this.LicencedModels = licenceModels;
            this.KeyVersion = keyVersion;
            this.Number = number;

            this.Hash = LicenceExtractor.ExtractHashFromNormalized(this.Serial);
        }


        internal bool IsValid
        {
            get
            {
                // The length check comes first, so for a malformed key GenerateHashCode is not
                // called and Hash, which is then null, is never compared.
                return LicenceExtractor.IsKeyLengthValid(this.Serial)
                       && LicenceExtractor.GenerateHashCode(this.Data).Equals(this.Hash);
            }
        }

        #endregion

        #endregion

        public override string ToString()
        {
            // A null or empty serial is returned as an empty string.
            if (string.IsNullOrEmpty(this.Serial))
            {
                return string.Empty;
            }

            return this.Serial;
        }
    }
}
