/*
 * Checks the plug-in's host-facing events against the Entry stub. It covers the reported
 * properties, how a customized layout file changes codes, the message boxes for a duplicate name
 * and for messages from other plug-ins, and the status window from Startup_event to
 * Shutdown_event. Start gives each test its own working folder, so a layout file written there
 * affects only that test.
 */
using System.Windows.Forms;
using Plugininterface;
using Plugins;
using Xunit;
using static Tests.Pendant;

namespace Tests
{
    public class PluginTests
    {
        [Fact]
        public void PropertiesComeFromTheStringTableWhichIsEmpty() {
            Entry.Pluginproperties properties = new UCCNCplugin().Getproperties_event(new Entry.Pluginproperties());

            Assert.Equal(new[] { "", "", "" }, new[] { properties.author, properties.pluginname, properties.pluginversion });
        }

        [Fact]
        public void CustomizedFileChangesTheCodesOfF1AndNothingElse() {
            Entry entry = new Entry();
            UCCNCplugin plugin = Start(entry, "<btn_types><btn_type name='F1' pressedCode='500' releasedCode='501' /></btn_types>"
                + "<led_types><led_type name='F1' code='70' /></led_types>");

            // Only F1's entries are overridden; F2 keeps its default codes 102 and 51.
            Assert.Equal(new[] { 500, 501, 70, 102, 51 }, new[] { plugin.GetButtonPressedCode("F1"), plugin.GetButtonReleasedCode("F1"),
                plugin.GetLedCode("F1"), plugin.GetButtonPressedCode("F2"), plugin.GetLedCode("F2") });
            // F1 keeps its bit and the buttons after it keep theirs.
            string output = HostOutput(console => Client(plugin, new byte[] { 0xA3, 0x01, 0x01, 0, 0, 0, 0, 0xA4 }));
            // Byte 1 = 0x01 is F1's pressed bit 8, which now runs 500, while byte 2 = 0x01 still
            // runs 128.
            Assert.Equal("Callbutton 500\nCallbutton 128\n", output.Replace("\r", ""));
        }

        [Fact]
        public void DuplicateNameIsToldToTheUser() {
            // Two field types named Spindle, with different indexes and codes, raise exactly one
            // message box while the plug-in starts.
            int messages = CloseMessageBoxes(() => Start(new Entry(), "<fld_types>"
                + "<fld_type name='Spindle' index='4' code='870' isAS3='true' type='int' bitsForNumber='8' />"
                + "<fld_type name='Spindle' index='5' code='871' isAS3='true' type='int' bitsForNumber='8' /></fld_types>"));

            Assert.Equal(1, messages);
        }

        [Fact]
        public void WindowShowsTheStatesAndIsMadeAnewWhenClosed() {
            UCCNCplugin plugin = Start(new Entry());
            // The status window is only checked after Startup_event, before any dongle or client
            // has been found.
            plugin.Startup_event();
            Assert.Equal("USB not connected", plugin.MainForm.DongleLabel.Text);
            Assert.Equal("Mobile Device not connected", plugin.MainForm.ClientLabel.Text);
            Assert.False(plugin.MainForm.DebugLabel.Visible);

            plugin.GetConfigs().DongleAddress = "RF-7";
            // The dongle label takes the address from the configuration, so it must be set before
            // the status is shown.
            plugin.SetDongleStatusOnForm(true);
            plugin.SetClientStatusOnForm(true);
            Assert.Equal("USB Connected (RF-7)", plugin.MainForm.DongleLabel.Text);
            Assert.Equal("Mobile Device Connected", plugin.MainForm.ClientLabel.Text);

            plugin.MainForm.Close();
            // After the user closes the window, Showup_event must bring up a visible one again.
            plugin.Showup_event();
            Assert.True(plugin.MainForm.Visible);
            plugin.Shutdown_event();
            Assert.True(plugin.MainForm.IsDisposed);
        }

        [Fact]
        public void MessagesFromOtherPluginsAreShown() {
            UCCNCplugin plugin = Start(new Entry());
            plugin.Startup_event();
            object returned = null;

            // These three calls are expected to raise two message boxes in total.
            int messages = CloseMessageBoxes(() => {
                returned = plugin.Informplugin_event("tool changed");
                plugin.Informplugin_event(null);
                plugin.Informplugins_event("probe done");
            });

            Assert.Equal(2, messages);
            // Informplugin_event answers "tool changed" with an empty string.
            Assert.Equal("", returned);
            plugin.Shutdown_event();
        }
    }
}
