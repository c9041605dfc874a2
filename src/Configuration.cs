using System.IO;
using Plugininterface;
using Plugins;
namespace VirtualPendant
{
public partial class Configuration {
		/// <summary>
		/// Loads the pendant layout. The defaults are written first, and a customized file, if one
		/// exists, is read over them.
		/// </summary>
		private const string DefaultConfigResource = "Plugins.Config.xml";
		private const string CustomizedConfigFile = "MpgCustomizedConfig.xml";
		private const int Limit = 50;
		private const string SettingsElement = "settings";
		private const string ConstantsElement = "constants";
		private const string ConstantElement = "constant";
		private const string ReservedBytesElement = "reserved_bytes";
		private const string CommBytesElement = "comm_bytes";
		private const string BytesElement = "bytes";
		private const string TypesElement = "types";
		private const string ButtonTypesElement = "btn_types";
		private const string ButtonTypeElement = "btn_type";
		private const string LedTypesElement = "led_types";
		private const string LedTypeElement = "led_type";
		private const string FieldTypesElement = "fld_types";
		private const string FieldTypeElement = "fld_type";
		private const string SliderTypesElement = "sld_types";
		private const string SliderTypeElement = "sld_type";
		private const string TypeAttribute = "type";
		private const string NameAttribute = "name";
		private const string ValueAttribute = "value";
		private const string SizeAttribute = "size";
		private const string IndexAttribute = "index";
		private const string DirectionAttribute = "direction";
		private const string PressedCodeAttribute = "pressedCode";
		private const string ReleasedCodeAttribute = "releasedCode";
		private const string CodeAttribute = "code";
		private const string IsAS3Attribute = "isAS3";
		private const string SignedAttribute = "signed";
		private const string BitsForDotAttribute = "bitsForDot";
		private const string BitsForNumberAttribute = "bitsForNumber";
		private const string UsbVendorIdKey = "USB_VENDOR_ID";
		private const string UsbProductIdKey = "USB_PRODUCT_ID";
		private const string ConfigurableItemsKey = "CONFIGURABLE_ITEMS";
		private const string ClientToHostDirection = "client_to_host";
		private const string HostToClientDirection = "host_to_client";
		private const string DoubleType = "double";
		private const string IntType = "int";
		private const string H2CReservedFrontKey = "H2C_RESERVED_BYTES_AT_THE_FRONT";
		private const string H2CReservedBackKey = "H2C_RESERVED_BYTES_AT_THE_BACK";
		private const string C2HReservedFrontKey = "C2H_RESERVED_BYTES_AT_THE_FRONT";
		private const string C2HReservedBackKey = "C2H_RESERVED_BYTES_AT_THE_BACK";
		private const string C2HUpdateReservedFrontKey = "C2H_UPDATE_RESERVED_BYTES_AT_THE_FRONT";
		private const string C2HUpdateReservedBackKey = "C2H_UPDATE_RESERVED_BYTES_AT_THE_BACK";
		private const string H2DReservedFrontKey = "H2D_RESERVED_BYTES_AT_THE_FRONT";
		private const string H2DReservedBackKey = "H2D_RESERVED_BYTES_AT_THE_BACK";
		private const string D2HReservedFrontKey = "D2H_RESERVED_BYTES_AT_THE_FRONT";
		private const string D2HReservedBackKey = "D2H_RESERVED_BYTES_AT_THE_BACK";
		private const string RequestClientStatusKey = "H2D_REQUEST_CLIENT_STATUS";
		private const string RequestDongleAddressKey = "H2D_REQUEST_DONGLE_ADDRESS";
		private const string ClientConnectedKey = "D2H_CLIENT_CONNECTED";
		private const string ClientDisconnectedKey = "D2H_CLIENT_DISCONNECTED";
		private UCCNCplugin plugin;
		public string DeviceName;
		public string HostID;
		public int ConfigurableItems;
		public byte H2CReservedFront;
		public byte H2CReservedBack;
		public byte C2HReservedFront;
		public byte C2HReservedBack;
		public byte C2HUpdateReservedFront;
		public byte C2HUpdateReservedBack;
		public byte H2DReservedFront;
		public byte H2DReservedBack;
		public byte D2HReservedFront;
		public byte D2HReservedBack;
		public byte RequestClientStatus;
		public byte RequestDongleAddress;
		public byte ClientConnected;
		public byte ClientDisconnected;
		public int DeviceFeedbackLength;
		public int DongleStatusLength;
		public string DongleAddress;
		private int buttonCount;

		private int ledCount;

		private int fieldCount;

		private int sliderCount;

		/// <summary>
		/// The per-type offsets are initialized from the constant table before the constructor
		/// runs.
		/// </summary>
		private int buttonOffset = IntConstants.Get(4380);

		private int ledOffset = IntConstants.Get(4384);

		private int fieldOffset = IntConstants.Get(4388);

		private int sliderOffset = IntConstants.Get(4392);
		public Configuration(UCCNCplugin plugin) {
			this.plugin = plugin;
			// The default file is written on every start, before the custom file check, so the
			// defaults always exist on disk.
			WriteDefaultConfigFile(StringConstants.Get(4725));
			if (File.Exists(StringConstants.Get(4612))) {
				ReadConfigFile(StringConstants.Get(4612));
			}
			// ResetValues and the duplicate check run after both files are read, so they see the
			// final values.
			ResetValues();
			ExaminationForDupplicates();
		}
	}
}
