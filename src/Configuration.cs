using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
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
		public string UsbVendorId;
		public string UsbProductId;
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

		private readonly List<string> buttonNames = new List<string>();

		private readonly List<string> ledNames = new List<string>();

		private readonly List<string> fieldNames = new List<string>();

		private readonly List<string> sliderNames = new List<string>();
		public Configuration(UCCNCplugin plugin) {
			this.plugin = plugin;
			// The default file is written on every start, before the custom file check, so the
			// defaults always exist on disk.
			WriteDefaultConfigFile(DefaultConfigResource);
			if (File.Exists(CustomizedConfigFile)) {
				ReadConfigFile(CustomizedConfigFile);
			}
			// ResetValues and the duplicate check run after both files are read, so they see the
			// final values.
			ResetValues();
			ExaminationForDuplicates();
		}

		/// <summary>
		/// Writes the embedded default layout to a file of the same name and reads it.
		/// </summary>
		private void WriteDefaultConfigFile(string resourceName) {
			using (Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			using (FileStream file = File.Create(resourceName)) {
				resource.CopyTo(file);
			}
			ReadConfigFile(resourceName);
		}

		/// <summary>
		/// Reads the constants, bytes and items of a layout file. An item whose name an earlier file
		/// already gave keeps its bits and takes the new codes.
		/// </summary>
		private void ReadConfigFile(string fileName) {
			XElement settings = XDocument.Load(fileName).Element(SettingsElement);
			foreach (XElement constant in settings.Elements(ConstantsElement).Elements(ConstantElement)) {
				string value = (string)constant.Attribute(ValueAttribute);
				switch ((string)constant.Attribute(NameAttribute)) {
					case UsbVendorIdKey: UsbVendorId = value; break;
					case UsbProductIdKey: UsbProductId = value; break;
					case ConfigurableItemsKey: ConfigurableItems = int.Parse(value); break;
				}
			}
			foreach (XElement constant in settings.Elements(ReservedBytesElement).Elements(ConstantElement)) {
				byte value = Convert.ToByte((string)constant.Attribute(ValueAttribute), 16);
				switch ((string)constant.Attribute(NameAttribute)) {
					case H2CReservedFrontKey: H2CReservedFront = value; break;
					case H2CReservedBackKey: H2CReservedBack = value; break;
					case C2HReservedFrontKey: C2HReservedFront = value; break;
					case C2HReservedBackKey: C2HReservedBack = value; break;
					case C2HUpdateReservedFrontKey: C2HUpdateReservedFront = value; break;
					case C2HUpdateReservedBackKey: C2HUpdateReservedBack = value; break;
					case H2DReservedFrontKey: H2DReservedFront = value; break;
					case H2DReservedBackKey: H2DReservedBack = value; break;
					case D2HReservedFrontKey: D2HReservedFront = value; break;
					case D2HReservedBackKey: D2HReservedBack = value; break;
					case RequestClientStatusKey: RequestClientStatus = value; break;
					case RequestDongleAddressKey: RequestDongleAddress = value; break;
					case ClientConnectedKey: ClientConnected = value; break;
					case ClientDisconnectedKey: ClientDisconnected = value; break;
				}
			}
			foreach (XElement bytes in settings.Elements(CommBytesElement).Elements(BytesElement)) {
				string direction = (string)bytes.Attribute(DirectionAttribute);
				if (direction == ClientToHostDirection) {
					DeviceFeedbackLength = (int)bytes.Attribute(SizeAttribute);
				} else if (direction == HostToClientDirection) {
					DongleStatusLength = (int)bytes.Attribute(SizeAttribute);
				}
			}

			IEnumerable<XElement> types = settings.Elements(TypesElement);
			int knownButtons = buttonNames.Count;
			int knownLeds = ledNames.Count;
			foreach (XElement item in types.Elements(ButtonTypesElement).Elements(ButtonTypeElement)) {
				string name = (string)item.Attribute(NameAttribute);
				int? pressedCode = (int?)item.Attribute(PressedCodeAttribute);
				int? releasedCode = (int?)item.Attribute(ReleasedCodeAttribute);
				if (buttonNames.IndexOf(name, 0, knownButtons) >= 0) {
					plugin.ModifyButton(name, pressedCode ?? PendantButton.UnsetPressedCode, releasedCode ?? PendantButton.UnsetReleasedCode);
					continue;
				}
				buttonNames.Add(name);
				plugin.AddButton(new PendantButton(name, (int)item.Attribute(IndexAttribute), pressedCode ?? PendantButton.UnsetPressedCode,
					releasedCode ?? PendantButton.UnsetReleasedCode, buttonOffset, pressedCode.HasValue, releasedCode.HasValue, plugin));
				buttonOffset += (pressedCode.HasValue ? 1 : 0) + (releasedCode.HasValue ? 1 : 0);
			}
			foreach (XElement item in types.Elements(LedTypesElement).Elements(LedTypeElement)) {
				string name = (string)item.Attribute(NameAttribute);
				if (ledNames.IndexOf(name, 0, knownLeds) >= 0) {
					plugin.ModifyLed(name, (int)item.Attribute(CodeAttribute));
					continue;
				}
				ledNames.Add(name);
				plugin.AddLed(new PendantLed(name, (int)item.Attribute(IndexAttribute), (int)item.Attribute(CodeAttribute), ledOffset, plugin));
				ledOffset++;
			}

			// The fields follow the LEDs in the host message.
			fieldOffset = Math.Max(fieldOffset, ledOffset);
			foreach (XElement item in types.Elements(FieldTypesElement).Elements(FieldTypeElement)) {
				fieldNames.Add((string)item.Attribute(NameAttribute));
				plugin.AddField(new PendantField((string)item.Attribute(NameAttribute), (int)item.Attribute(IndexAttribute),
					(int)item.Attribute(CodeAttribute), (bool)item.Attribute(IsAS3Attribute), (PendantField.FieldType)ItemType(item),
					IsSigned(item), BitsForDot(item), (int)item.Attribute(BitsForNumberAttribute), fieldOffset, plugin));
				fieldOffset += ItemBits(item);
			}
			foreach (XElement item in types.Elements(SliderTypesElement).Elements(SliderTypeElement)) {
				sliderNames.Add((string)item.Attribute(NameAttribute));
				plugin.AddSlider(new PendantSlider((string)item.Attribute(NameAttribute), (int)item.Attribute(IndexAttribute),
					(int)item.Attribute(CodeAttribute), (bool)item.Attribute(IsAS3Attribute), (PendantSlider.SliderType)ItemType(item),
					IsSigned(item), BitsForDot(item), (int)item.Attribute(BitsForNumberAttribute), sliderOffset, plugin));
				sliderOffset += ItemBits(item);
			}
		}

		private static byte ItemType(XElement item) {
			string type = (string)item.Attribute(TypeAttribute);
			return (byte)(type == DoubleType ? PendantField.FieldType.Double : type == IntType ? PendantField.FieldType.Int : PendantField.FieldType.Other);
		}

		private static bool IsSigned(XElement item) {
			return (bool?)item.Attribute(SignedAttribute) ?? false;
		}

		private static int BitsForDot(XElement item) {
			return (int?)item.Attribute(BitsForDotAttribute) ?? 0;
		}

		/// <summary>
		/// The bits a field or slider takes: the sign bit, the dot bits of a double and the number bits.
		/// </summary>
		private static int ItemBits(XElement item) {
			return (IsSigned(item) ? 1 : 0) + (ItemType(item) == (byte)PendantField.FieldType.Double ? BitsForDot(item) : 0)
				+ (int)item.Attribute(BitsForNumberAttribute);
		}

		/// <summary>
		/// The sliders' updated bits follow all slider bits. The frame checks take the final front
		/// bytes, and the dongle address is unknown until the dongle gives it.
		/// </summary>
		private void ResetValues() {
			for (int i = 0; i < plugin.GetSlidersCount(); i++) {
				plugin.SetSliderUpdatedIndicationBit(i, sliderOffset + i);
			}
			PendantButton.ReservedFront = C2HReservedFront;
			PendantSlider.ReservedFront = C2HUpdateReservedFront;
			DongleAddress = null;
		}

		/// <summary>
		/// Only the first item of a name is ever found by name, so a repeated name is told to the user.
		/// </summary>
		private void ExaminationForDuplicates() {
			foreach (List<string> names in new[] { buttonNames, ledNames, fieldNames, sliderNames }) {
				foreach (string name in names.Where((name, index) => names.IndexOf(name) != index).Distinct()) {
					plugin.WarnUser("More than one pendant item of a kind is named " + name + "; only the first is used.");
				}
			}
		}

		/// <summary>
		/// Writes the configurable buttons' and LEDs' codes to the customized file, which the next
		/// start reads over the defaults.
		/// </summary>
		public void WriteCustomizedConfigFile(string namePrefix) {
			XElement buttons = new XElement(ButtonTypesElement);
			XElement leds = new XElement(LedTypesElement);
			for (int i = 1; i <= ConfigurableItems; i++) {
				string name = namePrefix + i;
				buttons.Add(new XElement(ButtonTypeElement, new XAttribute(NameAttribute, name),
					new XAttribute(PressedCodeAttribute, plugin.GetButtonPressedCode(name)),
					new XAttribute(ReleasedCodeAttribute, plugin.GetButtonReleasedCode(name))));
				leds.Add(new XElement(LedTypeElement, new XAttribute(NameAttribute, name), new XAttribute(CodeAttribute, plugin.GetLedCode(name))));
			}
			new XElement(SettingsElement, new XElement(TypesElement, buttons, leds)).Save(CustomizedConfigFile);
		}
	}
}
