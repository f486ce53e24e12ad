/*
 * Windows Forms dialog for entering a license key: four text boxes with labels, two buttons and a
 * picture, four private input properties, and a German error message and title for an invalid key.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Shared.Lizenz
{
	public class LicenseWindow : Form
	{
		#region Constants

		private const string ERROR_MESSAGE = "Der eingegebene Lizenzschlüssel ist nicht gültig. Geben Sie bitte einen gültigen Schlüssel ein.";
		private const string ERROR_TITLE = "Lizenz ungültig";

		#endregion

		/// <summary>
		/// syncState is readonly, so it is assigned only at construction.
		/// </summary>
		private readonly SyncState syncState;

		#region Controls

		private IContainer components;
		private Label label1;
		private GroupBox groupBox1;
		private TextBox textBox1;
		private TextBox textBox2;
		private Label label2;
		private TextBox textBox3;
		private Label label3;
		private Button button1;
		private Button button2;
		private PictureBox pictureBox1;
		private TextBox textBox4;
		private Label label4;

		#endregion

		#region Properties

		private string Eingabe1 { get; set; }

		private string Eingabe2 { get; set; }

		private string Eingabe3 { get; set; }

		private string Eingabe4 { get; set; }

		#endregion
	}
}
