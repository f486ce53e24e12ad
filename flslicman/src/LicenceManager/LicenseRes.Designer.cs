using System.Diagnostics;

namespace LicenceManager {
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal sealed class LicenseRes {
	
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager Resources {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LicenceManager.Properties.LicenseRes", typeof(LicenseRes).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static string LicenseText1 {
			get {
				return Resources.GetString("abkuerzungIlle", resourceCulture);
			}
		}
		
		internal static string LicenseText2 {
			get {
				return Resources.GetString("AbkürzungAlten", resourceCulture);
			}
		}
		
		internal static string LicenseText3 {
			get {
				return Resources.GetString("AbkürzungDialog", resourceCulture);
			}
		}
		
		internal static string LicenseText4 {
			get {
				return Resources.GetString("AbkürzungForscherauge", resourceCulture);
			}
		}
		
		internal static string LicenseText5 {
			get {
				return Resources.GetString("AbkürzungNotaufnahme", resourceCulture);
			}
		}
		
		internal static string LicenseText6 {
			get {
				return Resources.GetString("AbkürzungNotfall", resourceCulture);
			}
		}
		
		internal static string LicenseText7 {
			get {
				return Resources.GetString("AbkürzungOffice", resourceCulture);
			}
		}
		
		internal static string LicenseText8 {
			get {
				return Resources.GetString("AbkürzungPflegechart", resourceCulture);
			}
		}
		
		internal static string STR_Fehler {
			get {
				return Resources.GetString("STR_Fehler", resourceCulture);
			}
		}
		
		internal static string STR_LicenseFehlerText {
			get {
				return Resources.GetString("STR_LicenseFehlerText", resourceCulture);
			}
		}
		
		internal static string STR_UnvollstaendigeDatenText {
			get {
				return Resources.GetString("STR_UnvollstaendigeDatenText", resourceCulture);
			}
		}
		
		internal static string STR_UnvollstaendigeDatenTitel {
			get {
				return Resources.GetString("STR_UnvollstaendigeDatenTitel", resourceCulture);
			}
		}
	}
}
