using System.Windows.Forms;
using Plugininterface;
using Plugins;
namespace VirtualPendant
{
public partial class StatusForm : Form {
		/// <summary>
		/// Debug text stays hidden unless this constant is changed.
		/// </summary>
		private const bool ShowDebugMessages = false;
		private const string UsbConnectedText = "USB Connected";
		private const string UsbNotConnectedText = "USB not connected";
		private const string MobileConnectedText = "Mobile Device Connected";
		private const string MobileNotConnectedText = "Mobile Device not connected";
		private bool usbStatus;
		private bool mobileStatus;
		private bool statusChanged;
		private Entry uc;
		private UCCNCplugin plugin;
		private bool initialized;

		private System.ComponentModel.IContainer components = null;

		public Label DongleLabel;

		public Label ClientLabel;

		public Label DebugLabel;
		/// <summary>
		/// The plugin's UC entry is cached before the controls are built, so label setup can use
		/// it.
		/// </summary>
		public StatusForm(UCCNCplugin plugin) {
			uc = plugin.UC;
			this.plugin = plugin;
			InitializeComponent();
			LabelInitialization();
		}
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
