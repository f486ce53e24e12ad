/*
 * Describes one license: product, version, program and license codes, major version, expiry as
 * ticks and as DateTime, signature and owner, plus IsExpired; setters are private, so only this
 * class assigns them.
 */
using System;
using System.Security.Cryptography;

internal sealed class LicenseDetails
{
	private string _product;
	private string _version;
	private char _licenseType;
	private byte _versionMajor;
	private char _programCode;
	private long _expiryTicks;
	private string _signature;
	private string _owner;
	private DateTime _expiry;

	#region Properties

	internal string Product { get; private set; }

	internal string Version { get; private set; }

	internal char ProgramCode { get; private set; }

	internal char LicenseType { get; private set; }

	internal byte VersionMajor { get; private set; }

	internal long ExpiryTicks { get; private set; }

	internal string Signature { get; private set; }

	internal string Owner { get; private set; }

	internal DateTime Expiry { get; private set; }

	internal bool IsExpired { get; }

	#endregion
}
