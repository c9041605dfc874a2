using System;
using System.Collections.Generic;
using System.Linq;
using Plugininterface;
using Plugins;
using VirtualPendant;
using Xunit;
using static Tests.Pendant;

namespace Tests
{
    public class ItemTests
    {
        private readonly Entry entry = new Entry();

        private readonly UCCNCplugin plugin;

        private readonly Communicator communicator;

        public ItemTests() {
            plugin = Start(entry);
            communicator = Private<Communicator>(plugin, "communicator");
        }

        [Fact]
        public void FieldsWriteSignDotsAndNumberAndKeepTheOtherBits() {
            // All ones in bytes 1 to 14 show which bits a field overwrites and which it leaves
            // alone.
            for (int i = 1; i < 15; i++) {
                communicator.HostMessage[i] = 0xFF;
            }
            entry.Fields[Entry.FieldKey(true, 226)] = "0.000";
            entry.Fields[Entry.FieldKey(true, 227)] = "-12.345";
            List<PendantField> fields = Private<List<PendantField>>(plugin, "fields");

            // Worked Y: byte 5 = 0x97 holds sign 1, decimals 011 = 3 and the low nibble 9 of 12345
            // = 0x3039. Bytes 6 and 7 hold 0x03 and 0x03. Bits 64 to 67 are zero, so byte 8
            // becomes 0xF0, and byte 9 keeps 0xFF.
            fields[0].Refresh();
            fields[1].Refresh();

            // X: sign bit 12, three decimals in bits 13-15, its number ends on the byte boundary at 40.
            // Y: sign bit 40, three decimals in bits 41-43, 12345 in bits 44-67.
            Assert.Equal(new byte[] { 0xA7, 0x6F, 0, 0, 0, 0x97, 0x03, 0x03, 0xF0, 0xFF }, communicator.HostMessage.Take(10));
        }

        [Fact]
        public void SliderWithItsUpdatedBitSetsTheHostField() {
            // C2H_UPDATE frame: XPosition slider sign bit 18, decimals 19-21, number 22-41, updated bit 43.
            ulong frame = 0xA5 | 1UL << 18 | 3UL << 19 | 12345UL << 22 | 1UL << 43 | 0xA6UL << 56;

            string output = HostOutput(console => Client(plugin, BitConverter.GetBytes(frame)));

            Assert.Equal("Setfield AS3 226 -12.345\nValidatefield AS3 226\n", output.Replace("\r", ""));
        }

        [Fact]
        public void ButtonBitsRunTheirCodesAndUnsetCodesRunNothing() {
            // F1 released (bit 9), F3 pressed with the unset code (bit 12), cycle start pressed (bit 16).
            string output = HostOutput(console => Client(plugin, new byte[] { 0xA3, 0x12, 0x01, 0, 0, 0, 0, 0xA4 }));

            Assert.Equal("Callbutton 101\nCallbutton 128\n", output.Replace("\r", ""));
        }

        [Fact]
        public void LedChangeMarksTheMessageUpdated() {
            PendantLed led = Private<List<PendantLed>>(plugin, "leds")[0];
            entry.Leds[50] = true;

            // LED 50 going on sets bit 8, that is 0x01 in byte 1, and raises the updated flag.
            led.Refresh();
            Assert.True(Private<bool>(plugin, "isMessageUpdated"));
            Assert.Equal(0x01, communicator.HostMessage[1]);

            plugin.SetMessageUpdated(false);
            // The LED state has not changed since the last refresh, so the cleared flag stays
            // down.
            led.Refresh();
            Assert.False(Private<bool>(plugin, "isMessageUpdated"));
        }
    }
}
