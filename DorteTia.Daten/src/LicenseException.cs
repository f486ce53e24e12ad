/*
 * Exception for license errors that carries a read-only ErrorCode string.
 */
using System;

internal sealed class LicenseException : Exception
{
	private string _errorCode;

	#region Public Properties

	public string ErrorCode { get; private set; }

	#endregion Public Properties
}
