/*
 * Holds the license state behind a static Instance: license type, product, version, owner, license
 * number, expiry text and validity, readable publicly but set only inside the class.
 */
using System;
using Shared.Lizenz;

internal sealed class LicenseSession
{
	#region Fields

	static LicenseSession current;
	const string SALT = "YOUR_SALT_HERE";

	private LiMaType licenseType;

	private string productCodes;
	private string productNames;
	private string customerIds;
	private string customer;
	private string masterKey;
	private string computerKey;
	private bool containsMasterKey;

	#endregion Fields

	#region Public Properties

	public static LicenseSession Instance { get; }

	public LiMaType LicenseType { get; private set; }
	public string ProductName { get; private set; }
	public string Version { get; private set; }
	public string Owner { get; private set; }
	public string LicenseNumber { get; private set; }
	public string ExpiryText { get; private set; }
	private string MasterKey { get; set; }
	/// <summary>
	/// IsValid has a private setter, so only this class can mark the session valid.
	/// </summary>
	public bool IsValid { get; private set; }

	#endregion Public Properties
}
