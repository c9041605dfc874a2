using System;
using System.Drawing;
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

		private void InitializeComponent() {
			DongleLabel = new Label();
			ClientLabel = new Label();
			DebugLabel = new Label();
			SuspendLayout();
			DongleLabel.AutoSize = true;
			DongleLabel.Location = new Point(12, 12);
			DongleLabel.Name = "DongleLabel";
			ClientLabel.AutoSize = true;
			ClientLabel.Location = new Point(12, 37);
			ClientLabel.Name = "ClientLabel";
			DebugLabel.AutoSize = true;
			DebugLabel.Location = new Point(12, 62);
			DebugLabel.Name = "DebugLabel";
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(320, 90);
			Controls.Add(DongleLabel);
			Controls.Add(ClientLabel);
			Controls.Add(DebugLabel);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			Name = "StatusForm";
			ResumeLayout(false);
			PerformLayout();
		}

		private void LabelInitialization() {
			DongleLabel.Text = UsbNotConnectedText;
			ClientLabel.Text = MobileNotConnectedText;
			DebugLabel.Visible = ShowDebugMessages;
			initialized = true;
		}

		/// <summary>
		/// Called from the host's cycle and from the communicator's reading thread, so the label is
		/// changed on the window's own thread, and only when the state or the address changed.
		/// </summary>
		public void SetDongleStatus(bool status, string address) {
			if (InvokeRequired) {
				BeginInvoke(new Action<bool, string>(SetDongleStatus), status, address);
				return;
			}
			string text = !status ? UsbNotConnectedText : address == null ? UsbConnectedText : UsbConnectedText + " (" + address + ")";
			statusChanged = !initialized || status != usbStatus || !string.Equals(DongleLabel.Text, text);
			if (statusChanged) {
				usbStatus = status;
				DongleLabel.Text = text;
			}
		}

		public void SetClientStatus(bool status) {
			if (InvokeRequired) {
				BeginInvoke(new Action<bool>(SetClientStatus), status);
				return;
			}
			statusChanged = !initialized || status != mobileStatus;
			if (statusChanged) {
				mobileStatus = status;
				ClientLabel.Text = status ? MobileConnectedText : MobileNotConnectedText;
			}
		}

		public void ShowDebugMessage(string message) {
			if (!ShowDebugMessages) {
				return;
			}
			if (InvokeRequired) {
				BeginInvoke(new Action<string>(ShowDebugMessage), message);
				return;
			}
			DebugLabel.Text = message;
		}
	}
}
