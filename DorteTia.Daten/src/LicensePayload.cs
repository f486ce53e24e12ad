/*
 * Bundles a license's product, version and key with its LicenseDetails; all four are settable
 * within the assembly.
 */
using System;
using System.Security.Cryptography;

internal sealed class LicensePayload
{
	private string _product;
	private string _version;
	private string _key;
	private LicenseDetails _details;

	#region Properties

	internal string Product { get; set; }

	internal string Version { get; set; }

	internal string Key { get; set; }

	internal LicenseDetails Details { get; set; }

	#endregion
}
