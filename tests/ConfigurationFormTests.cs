/*
 * Drives the configuration dialog of a freshly started plug-in. A timer in CloseMessageBoxes hands
 * the open dialog to a callback that types a pressed code for F1 and clicks apply, and it counts
 * the message boxes the dialog raises.
 */
using System.Windows.Forms;
using Plugininterface;
using Plugins;
using VirtualPendant;
using Xunit;
using static Tests.Pendant;

namespace Tests
{
    public class ConfigurationFormTests
    {
        private static void Apply(ConfigurationForm dialog, string pressedCode) {
            Private<TextBox>(dialog, "textBox1").Text = pressedCode;
            Private<Button>(dialog, "button1").PerformClick();
        }

        [Fact]
        public void InvalidCodeIsRefusedAndChangesNothing() {
            UCCNCplugin plugin = Start(new Entry());

            // Both an empty code and a negative one each raise one box, and F1 keeps its default
            // pressed code 100.
            int messages = CloseMessageBoxes(plugin.Configure_event, dialog => {
                Apply(dialog, "");
                Apply(dialog, "-5");
            });

            Assert.Equal(2, messages);
            Assert.Equal(100, plugin.GetButtonPressedCode("F1"));
        }

        [Fact]
        public void ValidCodeIsAppliedAndReadAgainAtTheNextStart() {
            UCCNCplugin plugin = Start(new Entry());

            int messages = CloseMessageBoxes(plugin.Configure_event, dialog => {
                // Unchecking this box is what makes F1's released code come back as
                // UnsetReleasedCode.
                Private<CheckBox>(dialog, "checkBox2").Checked = false;
                Apply(dialog, "640");
            });

            Assert.Equal(0, messages);
            Assert.Equal(new[] { 640, PendantButton.UnsetReleasedCode }, new[] { plugin.GetButtonPressedCode("F1"), plugin.GetButtonReleasedCode("F1") });
            // The new plug-in is not given a new folder, so it reads what the dialog saved in the
            // current working folder, while F2 keeps its default 102.
            UCCNCplugin next = new UCCNCplugin();
            next.Init_event(new Entry());
            Assert.Equal(new[] { 640, PendantButton.UnsetReleasedCode, 102 },
                new[] { next.GetButtonPressedCode("F1"), next.GetButtonReleasedCode("F1"), next.GetButtonPressedCode("F2") });
        }
    }
}
